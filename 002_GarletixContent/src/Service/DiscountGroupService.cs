/*
 * Pages discount groups by substring filters, deletes or loads a group by id, and lists groups
 * that are linked through DisountGroupCorrelation to enabled group discounts covering a city. When
 * the city matches nothing, the city lookup falls back to the "全国" area value.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
	public class DiscountGroupService : ServiceBase<DiscountGroup>
	{
		public Page<DiscountGroup> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
		{
			var sql = " WHERE 1=1 ";
			var sqlList = new List<object>();
			if (conditions.Count > 0)
			{
				var index = 0;
				foreach (var key in conditions)
				{
					switch (key.Key.ToLower())
					{
						default:
							if (!string.IsNullOrEmpty(key.Value))
							{
								// Every non-empty condition becomes a LIKE substring test on the
								// column named by its key. Empty values are skipped and consume no
								// parameter number.
								sql += string.Format(" AND {0} like '%'+@{1}+'%' ", key.Key, index);
								index += 1;
								sqlList.Add(key.Value);
							}
							break;
					}
				}
			}

			sql += orderby;
			return DbHelper.CurrentDb.Page<DiscountGroup>(pageIndex, pageSize, sql, sqlList.ToArray());
		}

		public bool Remove(string id)
		{
			try
			{
				// Any failure during the delete is reported as false instead of being thrown.
				Delete("where id=@0", id);
				return true;
			}
			catch
			{
				return false;
			}
		}
		public List<DiscountGroup> GetGroupDiscount(string city)
		{
			// The left join followed by the filter on b.discountId keeps only groups with at least
			// one linked discount that is enabled, flagged isGroup = 1, and has city somewhere in
			// its areas text.
			var data = Query<DiscountGroup>("select * from DiscountGroup where id in (select a.id from DiscountGroup a left join DisountGroupCorrelation b on a.id = b.groupId where b.discountId in "
				+ "(select id from discount where enabled = 1 "
				+ " and areas like '%'+@0+'%' and isGroup = 1))"
				,city);
			// An empty result reruns the same query with "全国" as the area text.
			if(data != null && data.ToList().Count()<=0)
			{
				data = Query<DiscountGroup>("select * from DiscountGroup where id in (select a.id from DiscountGroup a left join DisountGroupCorrelation b on a.id = b.groupId where b.discountId in "
				+ "(select id from discount where enabled = 1 "
				+ " and areas like '%'+@0+'%' and isGroup = 1))"
				, "全国");
			}
			return data.ToList();
		}
		public DiscountGroup GetModel(string id)
		{
			// The string id is converted with ToGuid, and the result is null when no row has that
			// id.
			var model=FirstOrDefault("where id=@0", id.ToGuid());
			return model;
		}

	}
}
