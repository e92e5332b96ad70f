/*
 * Serves driving school content items for an admin page, practice lists and study lists, and
 * records per-user reads. The admin page builds a WHERE clause from a filter map using numbered
 * parameters. Study queries treat type above 3 as study content and can hide items a user has read
 * enough times. The "next item" queries step down a list ordered by descending sortid, and the
 * study count is cached in Redis for five minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Common;
using Garletix.Common.Redis;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class DriverSchoolSettingService : ServiceBase<DriverSchoolSetting>
    {
		#region 增删改查
		public Page<DriverSchoolSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
		{
			string condition = " WHERE 1=1 ";
			List<object> parameter = new List<object>();
			if (conditions.Count > 0)
			{
				// k is the next placeholder index and rises only when a value is added to
				// parameter, so each @k matches its slot in the array.
				int k = 0;
				foreach (var item in conditions)
				{
					switch (item.Key.ToLower())
					{
						case "keyword":
						    if (!string.IsNullOrEmpty(item.Value))
						    {
						        // One placeholder serves both title and contents. For example,
						        // filters {keyword:"abc", city:"x"} produce " AND (title like
						        // '%'+@0+'%' OR contents like '%'+@0+'%' ) AND city like
						        // '%'+@1+'%' " with parameters ["abc","x"].
						        condition += string.Format(" AND (title like '%'+@{0}+'%' OR contents like '%'+@{0}+'%' )",
						            k);
						        k++;
						        parameter.Add(item.Value);
						    }

						    break;
						case "type":
						    if (!string.IsNullOrEmpty(item.Value))
						    {
						        condition += string.Format(" AND {0} = ''+@{1}+''", item.Key, k);
						        k++;
						        parameter.Add(item.Value);
						    }

						    break;
						default:
						    // The key is written straight into the SQL. Only keys shaped like
						    // column names (letters, digits, underscore, dot, not starting with a
						    // digit) are used, and empty values are skipped.
						    if (!string.IsNullOrEmpty(item.Value) && IsColumnName(item.Key))
						    {
						        condition += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, k);
						        k++;
						        parameter.Add(item.Value);
						    }

						    break;
					}
				  
				}
			}
			if (IsOrderByClause(orderby))
			{
				condition += orderby;
			}
			
			return DbHelper.CurrentDb.Page<DriverSchoolSetting>(pageIndex, pageSize, condition, parameter.ToArray());
		}

		private static bool IsColumnName(string name)
		{
			return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_.]*$");
		}

		private static bool IsOrderByClause(string orderby)
		{
			return string.IsNullOrWhiteSpace(orderby) || Regex.IsMatch(orderby,
				@"^\s*order\s+by\s+[A-Za-z_\[][A-Za-z0-9_.\[\]]*(\s+(asc|desc))?(\s*,\s*[A-Za-z_\[][A-Za-z0-9_.\[\]]*(\s+(asc|desc))?)*\s*$",
				RegexOptions.IgnoreCase);
		}

		public DriverSchoolSetting GetModel(System.Guid id)
		{
			var model = base.FirstOrDefault("where id=@0", id);
			return model;
		}

		public bool IsRepeatTitle(string title)
		{
			var sql = "select count(1) from DriverSchoolSetting where title=@0";
			int result = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
			return result > 0;
		}

		public List<DriverSchoolSetting> GetListAll()
		{
			string sql = " SELECT * FROM DriverSchoolSetting order by createtime desc";
			return this.Query<DriverSchoolSetting>(sql).ToList();
		}
		
		#endregion

		#region 练习
		public List<DriverSchoolSetting> GetListAllByType(int type,int location)
		{
		    string sql = " SELECT * FROM DriverSchoolSetting where location=@0 and type=@1 order by sortid desc";
		    // location binds to @0 and type to @1, following the SQL order rather than the
		    // method's parameter order.
		    return this.Query<DriverSchoolSetting>(sql,location,type).ToList();
		}
	    #endregion

		#region 学习
		public List<DriverSchoolSetting> GetListAllExceptOldStudy()
		{
		    string sql = " SELECT * FROM DriverSchoolSetting where type>3 order by createtime desc";
		    return this.Query<DriverSchoolSetting>(sql).ToList();
		}

	    public int GetCountExceptOldStudy()
	    {
		    //先缓存中获取复合条件的数量
	        var key = "GetCountExceptOldStudy:3";
            // A missing or blank cached string triggers the count query, and the result is stored
            // as text for five minutes. The count returned can therefore lag behind added or
            // deleted items by up to that long.
            var dataNum = RedisHelper.Get(key);
            if (string.IsNullOrWhiteSpace(dataNum))
            {
                //将数量插入到缓存中，保存5分钟
                string sql = "select count(1) from DriverSchoolSetting where type>3";
                dataNum = DbHelper.CurrentDb.ExecuteScalar<int>(sql).ToString();
                RedisHelper.Set(key, dataNum, TimeSpan.FromMinutes(5));
            }
            return int.Parse(dataNum);
        }

		public List<DriverSchoolSetting> GetListAllStudy(int type,int location)
		{
		    string sql = " SELECT * FROM DriverSchoolSetting where location=@0 and  type>3 order by sortid desc";
		    return this.Query<DriverSchoolSetting>(sql, location, type).ToList();
		}

		public List<DriverSchoolSetting> GetListNoStudy(int type, int location, string uuid,int studycount)
		{
		    // Leaves out items for which this user has a read record with studycount at or above
		    // the given threshold. @2 binds studycount and @3 binds uuid.
		    string sql = " SELECT * FROM DriverSchoolSetting where location=@0 and type>3 and id not in(select studyid from DriverSchoolSettingread where studycount>=@2 and  userid=@3) order by sortid desc";
		    return this.Query<DriverSchoolSetting>(sql, location, type,studycount, uuid).ToList();
		}

	    public void ReadMessage(Guid userId,Guid studyId,int count)
	    {
	        DriverSchoolSettingRead driverSchool = new DriverSchoolSettingRead();
	        driverSchool.StudyId = studyId;
	        driverSchool.userId = userId;
	        driverSchool.StudyCount = count;
	        driverSchool.createTime = DateTime.Now;
	        // Each call inserts a new read row without looking for an earlier one.
	        DbHelper.CurrentDb.Insert(driverSchool);
	    }

		//当前滑动到的列表item的最顶部的数据，分页查询
		public DriverSchoolSetting GetFirstModelByType(int type, int location, string studyid)
		{
		    // Returns the item right after the given one in descending sortid order: the highest
		    // sortid below that item's, within the same location and type. With sortids 30, 20 and
		    // 10, starting at 20 gives 10. An unknown id makes the subquery null, so nothing is
		    // returned.
		    string sql = " SELECT top 1 * FROM DriverSchoolSetting  where location=@0 and type=@1  and sortid<(SELECT top 1 sortid FROM DriverSchoolSetting where  id=@2)  order by sortid desc";
		    return FirstOrDefault(sql, location, type, studyid);
		}

		//当前滑动到的列表item的最顶部的数据，分页查询
		public DriverSchoolSetting GetFirstModelByType2( int location, string studyid)
        {
		    // Steps the same way as GetFirstModelByType, but across all study types above 3.
		    string sql = " SELECT top 1 * FROM DriverSchoolSetting  where location=@0 and type>3  and sortid<(SELECT top 1 sortid FROM DriverSchoolSetting where  id=@1)  order by sortid desc";
		    return FirstOrDefault(sql, location, studyid);
		}
        #endregion

		//获取最新创建的一条消息
		public DriverSchoolSetting GetFirstModel()
		{
			string sql = " SELECT top 1 * FROM DriverSchoolSetting order by createtime desc";
			return FirstOrDefault(sql);
		}

		public int DeleteById(Guid id)
		{
			var sql = "delete from DriverSchoolSetting where id=@0";
			return this.Execute(sql, id);
		}

        public void Add(DriverSchoolSetting model)
        {
            this.Insert(model);

        }
	}
}
