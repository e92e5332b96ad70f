/*
 * Records client-side log entries for a user's device and pages through stored entries with filter
 * conditions. AddDeviceLogInfo looks up the user's device, joins several input fields into
 * dash-separated strings, and saves one new record. Any exception is swallowed and reported as
 * false. GetDeviceLogInfoList builds a WHERE clause from the condition dictionary, numbering
 * positional parameters @0, @1 and so on in step with the values it adds. It then appends the
 * caller's order text and passes both to the shared database pager.
 */
using Garletix.Content.Dto;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service
{
    public class DeviceLogInfoService: ServiceBase<Garletix.Content.Model.DeviceLogInfo>
    {
		public bool AddDeviceLogInfo(UpdateClientLogInfoInput model,string userId)
		{
			try
			{
				// The device is null when the user has none, and deviceid then falls back to
				// Guid.Empty. Guid.Parse throws on a malformed userId, which the catch turns into
				// false.
				var device= new DeviceService().GetByUserid(userId);
				// Both composite strings join their fields with "—". When DevicesSysType is "1"
				// the last detail segment is left empty, so type "1", version "12" and app "3.0"
				// give "1—12—3.0—".
				var info = new Garletix.Content.Model.DeviceLogInfo()
				{
					content = model.Content + "—" + model.PackageName + "—" + model.IsRoot + "—" + model.vername,
                    userid = Guid.Parse(userId),
					leavel = model.Type,
					createTime = DateTime.Now,
					remorks = model.Msg,
                    deviceid= device==null?Guid.Empty:device.Id,
                    deviceDetailInfo = model.DevicesSysType + "—" + model.DevicesSysVersion + "—" + model.AppVersion + "—" + (model.DevicesSysType == "1" ? "" : model.Flag)
                };
				// The record is saved through a new service instance rather than this one.
				new DeviceLogInfoService().Save(info);
				return true;
			}
			catch (Exception)
			{

				return false;
			}

		}
        /// <summary>
        /// 查询设备日志信息
        /// </summary>
        public Page<Garletix.Content.Model.DeviceLogInfo> GetDeviceLogInfoList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
		{
			// "1=1" lets every filter start with " AND", whatever order the conditions arrive in.
			var sql = " WHERE 1=1 ";
			var sqlList = new List<object>();
			if (conditions.Count > 0)
			{
				// index advances only when a value is added, so @n always refers to position n in
				// sqlList. For example, userid followed by leavel gives @0 and @1, and a skipped
				// empty default value uses no number.
				var index = 0;
				foreach (var key in conditions)
				{
					switch (key.Key.ToLower())
					{
						case "userid":
							// userid is matched as a substring of the stored value, not by
							// equality.
							sql += string.Format(" AND userid like '%'+@{0}+'%'", index);
							index += 1;
							sqlList.Add(key.Value.Trim());
							break;
						case "leavel":
							sql += string.Format(" AND leavel=@{0}", index);
							index += 1;
							sqlList.Add(key.Value.Trim());
							break;
						case "star":
							// The star and end bounds are passed as untrimmed strings, and the
							// database converts them for the comparison with createTime.
							var star = key.Value;
							sql += string.Format(" AND createTime>=@{0}", index);
							index += 1;
							sqlList.Add(star);
							break;
						case "end":
							var end = key.Value;
							sql += string.Format(" AND createTime<=@{0}", index);
							index += 1;
							sqlList.Add(end);
							break;
						default:
							if (!string.IsNullOrEmpty(key.Value))
							{
								sql += string.Format(" AND {0}=@{1} ", key.Key, index);
								index += 1;
								sqlList.Add(key.Value);
							}
							break;
					}
				}
			}

			// orderby is appended exactly as given, so the caller supplies the whole clause with
			// its leading space, or an empty string for no ordering.
			sql += orderby;
			return DbHelper.CurrentDb.Page<Garletix.Content.Model.DeviceLogInfo>(pageIndex, pageSize, sql, sqlList.ToArray());
		}
	}
}
