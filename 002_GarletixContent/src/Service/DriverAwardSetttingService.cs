/*
 * Maintains subsidy settings keyed by area and car type. It supports paged listing, a duplicate
 * check, a status change applied to every row, and a lookup that falls back to area 1 when a city
 * has no setting of its own. In the listing, known keys map to exact matches and other keys to
 * LIKE tests. Column names and order text must pass IsSafeSql's character check before they are
 * used.
 */
using Garletix.Repository;
using System.Collections.Generic;
using Garletix.Content.Model;


namespace Garletix.Content.Service
{
	public class DriverAwardSetttingService : ServiceBase<DriverAwardSettting>
	{
		public Page<DriverAwardSettting> GetDriverAwardSettingList(int page, int pageSize, Dictionary<string, string> query, string orderby)
		{
			var sql = " WHERE 1=1";
			var param = new List<object>();
			if (query.Count > 0)
			{
				int index = 0;
				foreach (var item in query)
				{
					switch (item.Key.ToLower())
					{
						case "key":
							// The "key" filter compares awardAmount exactly, with no substring
							// match.
							sql += string.Format(" AND  awardAmount=@{0} ",index);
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
							// A key is used only if it consists of letters, digits, underscores or
							// dots. Otherwise the condition is dropped without consuming a
							// parameter number.
							if (!string.IsNullOrEmpty(item.Value) && IsSafeSql(item.Key, "."))
							{
								sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
								index += 1;
								param.Add(item.Value);
							}
							break;
					}
				}
			}
			// Order text may also contain spaces, tabs, commas and square brackets. " ORDER BY
			// createTime DESC" passes, while text with parentheses or quotes is dropped and the
			// page comes back unordered.
			if (!string.IsNullOrEmpty(orderby) && IsSafeSql(orderby, " \t,.[]"))
				sql += orderby;
			return DbHelper.CurrentDb.Page<DriverAwardSettting>(page, pageSize, sql, param.ToArray());
		}
		private static bool IsSafeSql(string text, string extra)
		{
			foreach (var c in text)
			{
				// char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII. An
				// empty string passes, because the loop never runs.
				if (!char.IsLetterOrDigit(c) && c != '_' && extra.IndexOf(c) < 0)
					return false;
			}
			return true;
		}
		public void Add(DriverAwardSettting model)
		{
			Insert(model);
		}
		/// <summary>
		/// 判定当前城市是否重复
		/// </summary>
		/// <param name="areaId"></param>
		/// <returns></returns>
		public int IsRepeat(int areaId,string carTypeId)
		{
			string sql = @"SELECT COUNT(*) FROM DriverAwardSettting WHERE areaId=@0 AND carTypeId=@1";
			// A count above zero means a setting already exists for this area and car type pair.
			return ExecuteScalar<int>(sql,areaId, carTypeId);
		}
		public int Edit(int status)
		{
			// There is no WHERE clause, so every settings row receives the new status. The return
			// value is the number of rows changed.
			string sql = @"UPDATE DriverAwardSettting SET status=@0";
			return Execute(sql,status);
		}
        /// <summary>
        /// 根据城市id查询补助设置
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public DriverAwardSettting GetModelByAreaIdAndCarTypeId(string areaId,System.Guid carTypeId)
		{
            string sql = @"SELECT * FROM DriverAwardSettting WHERE areaId=@0 AND carTypeId=@1";
            // The exact area and car type pair is tried first, and the result is null only if the
            // area 1 fallback also finds nothing.
            var model= FirstOrDefault(sql, areaId, carTypeId);
            if (model == null) {
                //默认全国补助
                model= FirstOrDefault("SELECT * FROM DriverAwardSettting WHERE areaId=1 AND carTypeId=@0",carTypeId);
			}
			return model;
		}
	}
}
