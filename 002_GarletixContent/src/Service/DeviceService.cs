/*
 * Provides data access for Device records: the same CRUD, filtered paging and top-N helpers as the
 * sibling services, plus lookups by id, user and device id. Lookups by user or device id return
 * the row with the latest updatetime. AddDevices registers a device only when no matching row
 * exists. It matches on system type, app version, app type and user, and also on system version
 * unless the system type is "1". A match has its UpdateTime refreshed and is saved instead of a
 * new row being inserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Dto;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class DeviceService : ServiceBase<Garletix.Content.Dto.Device>
    {
        public void Add(Garletix.Content.Dto.Device model)
        {
            Insert(model);
        }

        public void Modify(Garletix.Content.Dto.Device model)
        {
            Update(model);
        }
        /// <summary>
        /// 根据id获取实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Device GetModel(Guid id)
        {
            // Returns null when no row has this id.
            var model = FirstOrDefault("where id=@0", id);
            return model;
        }
        /// <summary>
        /// 根据条件批量更新数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string strSql = string.Format("update [Device] set {0}", strWhere);
            int sessionid = Execute(strSql);

            return sessionid > 0;
        }

        public bool Remove(string id)
        {
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Page<Device> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var where = " WHERE 1=1 ";
            var parms = new List<Object>();

            if (conditions.Count > 0)
            {
                var index = 0;
                foreach (var entity in conditions)
                {
                    // Only the default branch exists, so every non-empty value becomes a substring
                    // LIKE match on the column named by its key.
                    switch (entity.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(entity.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", entity.Key, index);
                                index++;
                                parms.Add(entity.Value);
                            }
                            break;

                    }
                }
            }
            where += orderby;
            // orderby is appended as given and must include ORDER BY itself.
            return DbHelper.CurrentDb.Page<Device>(pageIndex, pageSize, where, parms.ToArray());
        }

        public List<Device> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [Device] where {1} order by {2}", count, where, orderBy);
            return Query(sql).ToList();
        }
        public Device GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [Device] WHERE id=@0", id);
        }
        public Device GetByUserid(string userid)
        {
            // TOP 1 with updatetime DESC picks the most recently updated row when a user has
            // several devices; null when there is none.
            return FirstOrDefault("SELECT TOP 1 * FROM [Device] WHERE userid=@0 order by updatetime DESC", userid);
        }
        public Device GetByDevicesid(string deviceid)
        {
            return FirstOrDefault("SELECT TOP 1 * FROM [Device] WHERE deviceid=@0 order by updatetime DESC", deviceid);
        }
        public void AddDevices(Device model)
        {
            var count = 0;
            // DevicesSysType must not be null, since Equals is called on it. For type "1",
            // DevicesSysVersion plays no part in matching, so a system version change still finds
            // the same row; other types also need the version to match.
            if (model.DevicesSysType.Equals("1"))
            {
                List<Device> devh = DbHelper.CurrentDb.Query<Device>("WHERE devicesSysType=@0 AND appVersion=@1 AND appType=@2 AND userid=@3", model.DevicesSysType, model.AppVersion, model.AppType, model.UserId).ToList();
                count = devh.Count();
                // Only the first matching row gets its UpdateTime refreshed; any further
                // duplicates are left unchanged.
                if (devh != null && devh.Any())
                {
                    Device dh = devh.FirstOrDefault();
                    dh.UpdateTime = DateTime.Now;
                    Save(dh);
                }
            }
            else 
            {
                List<Device> devh = DbHelper.CurrentDb.Query<Device>("WHERE devicesSysType=@0 AND devicesSysVersion=@1 AND appVersion=@2 AND appType=@3 AND userid=@4", model.DevicesSysType, model.DevicesSysVersion, model.AppVersion, model.AppType, model.UserId).ToList();
                count = devh.Count();
                if (devh != null && devh.Any())
                {
                    Device dh = devh.FirstOrDefault();
                    dh.UpdateTime = DateTime.Now;
                    Save(dh);
                }
            }
            // count is the number of matches from whichever branch ran. Zero means a new device,
            // which gets the current time as text in Flag3 before being inserted.
            if (count == 0)
            {
                model.Flag3 = DateTime.Now.ToString();
                Insert(model);
            }
        }
    }
}
