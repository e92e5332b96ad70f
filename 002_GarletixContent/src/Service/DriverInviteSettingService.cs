/*
 * Reads and writes driver invite setting rows through the inherited ServiceBase helpers. Page
 * builds a WHERE clause from query pairs, numbering placeholders in the same order as its
 * parameter list. The lookup by area and car type falls back to the areaId 1 row for that car type
 * when no area-specific row exists.
 */
using Garletix.Repository;
using System.Collections.Generic;
using Garletix.Common;
using Garletix.Content.Model;
using System.Text.RegularExpressions;
//司机邀请设置数据服务类
namespace Garletix.Content.Service
{
    public class DriverInviteSettingService : ServiceBase<Model.DriverInviteSetting>
	{
		
		public DriverInviteSetting GetModelById(string id)
		{
			var model = FirstOrDefault("where id=@0",id);
			return model;
		}
		public Page<Model.DriverInviteSetting> Page(int page, int pageSize, Dictionary<string, string> query, string orderby)
		{
			var sql = " WHERE 1=1";
			var param = new List<object>();
			if (query.Count > 0)
			{
				// index keeps @0, @1… aligned with positions in param, so each branch must add
				// exactly one value and bump it once. For example, {car:"3", city:"12"} gives "
				// AND carTypeId=@0 AND areaId=@1" with params ["3","12"].
				int index = 0;
				foreach (var item in query)
				{
					switch (item.Key.ToLower())
					{
						case "key":
							sql += string.Format(" AND  amount=@{0} ", index);
							index += 1;
							param.Add(item.Value);
							break;
						case "car":
							sql += string.Format(" AND  carTypeId=@{0} ", index);
							index += 1;
							param.Add(item.Value);
							break;
						case "city":
							sql += string.Format(" AND  areaId=@{0} ", index);
							index += 1;
							param.Add(item.Value);
							break;
						default:
							// Other keys are written into the SQL as column names, so only
							// identifier-shaped keys with non-empty values are used; the rest are
							// silently skipped.
							if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
							{
								sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
								index += 1;
								param.Add(item.Value);
							}
							break;
					}
				}
			}
			if (!string.IsNullOrEmpty(orderby) && Regex.IsMatch(orderby, @"^[\w\s,\.\[\]]+$"))
			{
				// Nothing is added before orderby, so the caller must supply its own leading space
				// and ORDER BY keywords.
				sql += orderby;
			}
			return DbHelper.CurrentDb.Page<Model.DriverInviteSetting>(page, pageSize, sql, param.ToArray());
		}
		/// <summary>
		/// 判定当前城市是否重复
		/// </summary>
		/// <param name="areaId"></param>
		/// <returns></returns>
		public int IsRepeat(int areaId, string carTypeId)
		{
			// A nonzero count means a row with this area and car type already exists.
			string sql = @"SELECT COUNT(*) FROM DriverInviteSetting WHERE areaId=@0 AND carTypeId=@1";
			return ExecuteScalar<int>(sql, areaId, carTypeId);
		}
		public void Add(DriverInviteSetting model)
		{
			Insert(model);
		}
        /// <summary>
        /// 根据城市id查询补助设置
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public DriverInviteSetting GetModelByAreaIdAndCarTypeId(long areaId, string carTypeId)
        {
            string sql = @"SELECT * FROM DriverInviteSetting WHERE areaId=@0 AND carTypeId=@1";
            var model = FirstOrDefault(sql, areaId, carTypeId);
            if (model == null)
            {
                //默认全国补助
                model = GetDriverInviteModel(carTypeId);
            }
            // The result can still be null when the areaId 1 row for this car type is also
            // missing.
            return model;
        }
        /// <summary>
        /// 查询全国补助设置
        /// </summary>
        /// <param name="carTypeId"></param>
        /// <returns></returns>
        public DriverInviteSetting GetDriverInviteModel(string carTypeId)
		{
            string sql = @"SELECT * FROM DriverInviteSetting WHERE areaId=1 AND carTypeId=@0";
            return FirstOrDefault(sql, carTypeId);
        }
    }
}
