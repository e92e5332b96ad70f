/*
 * Reads and maintains Package rows, which are matched to cities by substring search in the areas
 * column. Most city lookups first run with the given city and, only when that returns nothing,
 * repeat the same query with the area value "全国", so a city without its own rows gets those rows
 * instead. The group lookups return distinct groupname and groupname2 values, filtered by
 * TargetPeople. SaveDriverPackage replaces a driver's DriverPackage links inside one transaction.
 * Paging, TOP-N, duplicate-name checks and single-package lookups complete it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Package仓储架构类----PackageService
    /// </summary>
    public class PackageService : ServiceBase<Package>
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(Package model)
        {
            Insert(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Modify(Package model)
        {
            Update(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The text follows SET, so its own WHERE part decides which rows change.
            string strSql = string.Format(@"update [Package] set {0}", strWhere);
            int rows = Execute(strSql);
            return rows > 0;
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Any exception returns false.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 分页
        /// </summary>
        public Page<Package> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";

            List<object> param = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var condition in conditions)
                {
                    // Matched lower-cased: 'city' and 'title' map to the fixed columns areas and
                    // name, and any other key is used as the column name.
                    string key = condition.Key.ToLower();
                    switch (key)
                    {
                        case "city":
                            where += string.Format(" AND areas like '%'+@{0}+'%' ", i);
                            i++;
                            param.Add(condition.Value ?? string.Empty);
                            break;
                        case "title":
                            where += string.Format(" AND name like '%'+@{0}+'%' ", i);
                            i++;
                            param.Add(condition.Value ?? string.Empty);
                            break;
                        default:
                            // Other keys are skipped when empty and use no parameter index; for
                            // example {city:"X", status:"", title:"Y"} gives areas like @0 and
                            // name like @1 with params [X, Y].
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                i++;
                                param.Add(condition.Value);
                            }
                            break;
                    }

                }
            }
            where += orderby;
            // orderby is appended raw and must include ORDER BY.
            return DbHelper.CurrentDb.Page<Package>(pageIndex, pageSize, where, param.ToArray());
        }
        /// <summary>
        /// 按条件获取前N项数据(不便于程序移植：top)
        /// </summary>
        public List<Package> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count goes straight into the SQL Server TOP; empty arguments give all rows with the
            // newest id first.
            var sql = string.Format("select top {0} * from [Package] where {1} order by {2}", count, where, orderBy);
            return Query<Package>(sql).ToList();
        }


        /// <summary>
        /// moveType 1 or 2 selects that moveHomeType, and any other value uses 0. Only packages
        /// with controlType 0 that are not already linked to orderno through OrderPackage are
        /// returned.
        /// </summary>
        public List<Package> GetCityPackageOther(string city, int moveType = 0,string orderno="")
        {
            List<Package> list = new List<Package>();
            string w = " where  areas like '%'+@0+'%' and moveHomeType=0  and controlType=0 and id not in(select packageid from OrderPackage where orderno=@1)  ";
            if (moveType == 1)
            {
                w = " where areas like '%'+@0+'%' and moveHomeType=1  and controlType=0 and id not in(select packageid from OrderPackage where orderno=@1)  ";
            }
            else if (moveType == 2)
            {
                w = " where areas like '%'+@0+'%' and moveHomeType=2  and controlType=0 and id not in(select packageid from OrderPackage where orderno=@1)  ";
            }
            // @0 is the city, matched as a substring of areas; @1 is the order number whose
            // existing packages are excluded.
            list = this.Query(w, city,orderno).ToList();
            // Only an empty city result triggers the "全国" query; any non-empty result is returned
            // as is.
            if (list.Count() == 0)
            {
                string s = " where areas like '%'+@0+'%' and moveHomeType=0  and controlType=0 and id not in(select packageid from OrderPackage where orderno=@1)";
                if (moveType == 1)
                {
                    s = " where areas like '%'+@0+'%' and moveHomeType=1  and controlType=0 and id not in(select packageid from OrderPackage where orderno=@1)";
                }
                else if (moveType == 2)
                {
                    s = " where areas like '%'+@0+'%' and moveHomeType=2  and controlType=0 and id not in(select packageid from OrderPackage where orderno=@1)";
                }
                // The fallback query matches w with the same moveType choice; only the area
                // argument changes.
                list = this.Query(s, "全国",orderno).ToList();
            }
            return list;            

        }

        /// <summary>
        /// Same city-then-"全国" fallback as GetCityPackageOther, but without the controlType filter
        /// or the order exclusion.
        /// </summary>
        public List<Package> GetCityPackage(string city,int moveType=0)
        {
            List<Package> list = new List<Package>();
            string w = " where areas like '%'+@0+'%' and moveHomeType=0  ";
            if (moveType == 1)
            {
                w = " where areas like '%'+@0+'%' and  moveHomeType=1  ";
            }
            else if (moveType == 2)
            {
                w = " where areas like '%'+@0+'%' and  moveHomeType=2  ";
            }
            list = this.Query(w, city).ToList();
            if (list.Count() == 0)
            {
                string s = " where areas like '%'+@0+'%'  and moveHomeType=0 ";
                if (moveType == 1)
                {
                    s = " where areas like '%'+@0+'%'  and moveHomeType=1 ";
                }
                else if (moveType == 2)
                {
                    s = " where areas like '%'+@0+'%' and  moveHomeType=2 ";
                }
                // For example, city "Q" with moveType 1 and no matching rows reruns moveHomeType=1
                // against "全国".
                list = this.Query(s, "全国").ToList();
            }
            return list;            

        }


        /// <summary>
        /// 根据城市获取到所有的套餐大类
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<string> GetCityPackageGroup(string city,string target)
        {

            List<string> list = new List<string>();
            // GROUP BY returns each groupname once; rows with TargetPeople 0 are included for any
            // target, together with rows equal to target.
            string w = "select groupname from Package where controltype=0 and areas like '%'+@0+'%' and  (TargetPeople=0 or TargetPeople=@1)  group by  groupname ";

            list = this.Query<string>(w, city, target).ToList();
            if (list.Count() == 0)
            {
                string s = "select groupname from Package where controltype=0 and areas like '%'+@0+'%' and (TargetPeople=0 or TargetPeople=@1)  group by  groupname ";
                // Used only when the city has no groups at all.
                list = this.Query<string>(s, "全国", target).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据城市和大类获取到小类
        /// </summary>
        /// <param name="city"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public List<string> GetCityPackageGroupMid(string city,string group,string target)
        {
            List<string> list = new List<string>();
            // Second-level names within one groupname, each returned once; the same query text is
            // reused for the fallback.
            string w = "select groupname2 from package where controltype=0    and areas like '%'+@0+'%' and groupname=@1 and  (TargetPeople=0 or TargetPeople=@2) group by  groupname2 ";
            list = this.Query<string>(w, city, group, target).ToList();
            if (list.Count() == 0)
            {
                // Falls back only when the city has no subgroup for this group.
                list = this.Query<string>(w, "全国", group, target).ToList();
            }
            return list;
        }

        /// <summary>
        /// 根据城市获取到所有的套餐小类
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<string> GetGroupMid(string city)
        {

            List<string> list = new List<string>();
            // Unlike the other group queries, this one has no "全国" fallback and no TargetPeople
            // filter.
            string w = "select groupname2 from package where controltype=0   and areas like '%'+@0+'%'   group by  groupname2";

            list = this.Query<string>(w, city).ToList();
            return list;
        }

        /// <summary>
        /// 根据大类和小类获取套餐
        /// </summary>
        /// <param name="groupname"></param>
        /// <param name="groupname2"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public List<Package> GetDriverPackageByGroup(string groupname,string groupname2,int target=0)
        {

            // Not filtered by city and sorted highest sortid first; the default target of 0
            // matches only TargetPeople 0 rows.
            string sql = " SELECT * FROM dbo.Package WHERE  controltype=0 and groupname=@0  and groupname2=@1 and (TargetPeople=0 or TargetPeople=@2) order by sortid desc";
            var list = DbHelper.CurrentDb.Query<Package>(sql, groupname,groupname2,target).ToList();
            return list;
        }


        /// <summary>
        /// 根据司机ID查询其关联的套餐
        /// </summary>
        /// <param name="driverId"></param>
        /// <returns></returns>
        public List<Package> GetDriverPackage(string driverId)
        {

            // Packages linked to the driver through DriverPackage; the list is empty when none are
            // linked.
            string sql = " SELECT * FROM dbo.Package WHERE  id IN (SELECT packageId FROM dbo.DriverPackage where driverId=@0) ";
            var list = DbHelper.CurrentDb.Query<Package>(sql, driverId).ToList();
            return list;
        }

        public List<Package> GetList()
        {
            // Every package, with no controltype or city filter.
            string sql = "SELECT * FROM dbo.Package ";
            var list = this.Query<Package>(sql).ToList();
            return list;
        }

        public Package GetPackage(string name, string city)
        {

            string where = " where name=@0 and areas like '%'+@1+'%' ";
            // Because areas is matched by substring, this returns the first package with this name
            // whose areas contains city, or null.
            Package model = this.FirstOrDefault(where, name, city);
            return model;
        }


        public Package GetPackage(Guid id)
        {

            string where = " where id=@0 ";
            // Null when no package has this id.
            Package model = this.FirstOrDefault(where, id);
            return model;
        }

        /// <summary>
        /// 查看名字是否重复
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            string sql = @"select count(*) from [Package] where name=@0";
            // Checks the name across all areas.
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return count > 0;
        }
        /// <summary>
        /// 查看名字是否重复 city
        /// </summary>
        /// <param name="title"></param>
        /// <param name="city"></param>
        /// <returns></returns>
        public bool IsRepeatTitleInSameArea(string title, string city)
        {
            string sql = @"select count(*) from [Package] where name=@0 and areas like '%'+@1+'%'";
            // A null city becomes empty, so the substring test matches any non-null areas and the
            // check then behaves like IsRepeatTitle.
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title, city ?? string.Empty);
            return count > 0;
        }
        public void SaveDriverPackage(string uuid, string ids)
        {
            try
            {
                // The delete and the inserts share one transaction, so on failure the driver keeps
                // its previous links.
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Execute("delete DriverPackage where driverId=@0", uuid);
                // ids is a comma-separated list, and each entry, duplicates included, is inserted
                // as its own DriverPackage row for this driver.
                string[] idarr = ids.Split(',');
                foreach (string id in idarr)
                {
                    var model = new DriverPackage();
                    model.DriverId = uuid.ToGuid();
                    model.PackageId = id.ToGuid();
                    DbHelper.CurrentDb.Insert(model);
                }
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch
            {
                // Any failure rolls back and is rethrown as BybExecptionExt with only a fixed
                // message, so the original exception is not passed along.
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("修改失败");
            }           
        }
    }
}
