/*
 * Stores, pages and updates rows of the Feedback table. AddFeedback checks the content length,
 * picks a user service by userType to confirm the user exists and is not blocked or locked, copies
 * the user's tel and name, and inserts the row. For 工人 users it also resets firstSnap and saves
 * the worker before the insert. GetFeedCount counts a user's rows from the database server's
 * current day. Edit marks one row with status 1, moving it off the status 0 it was inserted with.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content.Model;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Service
{
	public class FeedbackService : ServiceBase<Model.Feedback>
	{
		public void Add(Model.Feedback model)
		{
			Insert(model);
		}

		public void Modify(Model.Feedback model)
		{
			Update(model);
		}

		public bool UpdateFiled(string strWhere)
		{
			strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
			string sql = string.Format("update [Feedback] set {0}", strWhere);
			int i = Execute(sql);
			return i > 0;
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
		public Repository.Page<Model.Feedback> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
		{
			var strSql = " WHERE 1=1 ";
			List<object> values = new List<object>();
			if (conditions.Count > 0)
			{
				int dbParaIndex = 0;
				foreach (var c in conditions)
				{
					string key = c.Key.ToLower();
					switch (key)
					{
						case "star":
							var star = c.Value;
							strSql += string.Format(" AND createTime>=@{0}", dbParaIndex);
							dbParaIndex++;
							values.Add(star);
							break;
						case "end":
							var end = c.Value;
							strSql += string.Format(" AND createTime<=@{0}", dbParaIndex);
							dbParaIndex++;
							values.Add(end);
							break;
						default:
							if (!string.IsNullOrEmpty(c.Value))
							{
								strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", c.Key, dbParaIndex);
								dbParaIndex++;
								values.Add(c.Value);
							}
							break;
					}
				}
			}
			strSql += orderby;
			var result = DbHelper.CurrentDb.Page<Model.Feedback>(pageIndex, pageSize, strSql, values.ToArray());
			return result;
		}
		public List<Model.Feedback> GetTopList(int count, string where, string orderBy)
		{
			where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
			orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
			string sql = string.Format("select top {0} * from [Feedback] where {1} order by {2}", count, where, orderBy);
			var result = Query<Model.Feedback>(sql).ToList();
			return result;
		}

		public void AddFeedback(string userId,UserType userType,string content,List<string> pictureList,int backType=1)
		{
			// Content of 300 or more characters is rejected; null or whitespace content skips the
			// check and is stored as given.
			if (!string.IsNullOrWhiteSpace(content) && content.Length >= 300)
			{
				throw new BybExecptionExt("反馈内容不能超过300字");
			}
			//验证
			string tel = "";
			int userTypes = 0;
            string userName = "";
			// Each branch maps a UserType to the stored code: 司机 → 1, 货主 → 2, 工人 → 3. Any other
			// UserType skips the lookup, leaving tel and name empty and the code at 0.
			if (userType == UserType.货主)
			{
				UserBusiness business1 = new UserBusinessService().GetById(userId);
				if (business1 == null)
				{
					throw new BybExecptionExt("用户不存在");
				}
				else if (business1.isBlock)
				{
					throw new BybExecptionExt("账号被冻结");
				}
				tel = business1.tel;
				userTypes = 2;
				userName = business1.name;
			}
			else if(userType == UserType.司机)
            {
				UserShipper shipper1 = new UserShipperService().GetById(userId);
				if (shipper1 == null)
				{
					throw new BybExecptionExt("用户不存在");
				}
				else if (shipper1.isLock)
				{
					throw new BybExecptionExt("账号被锁定");
				}
				tel = shipper1.tel;
				userTypes = 1;
				userName = shipper1.name;
			}
			else if (userType == UserType.工人)
			{
				UserWorker worker = new UserWorkerService().GetById(userId);
				if (worker == null)
				{
					throw new BybExecptionExt("工人不存在");
				}
				else if (worker.isBlock)
				{
					throw new BybExecptionExt("账号被冻结");
				}
				tel = worker.tel;
				userTypes = 3;
				userName = worker.name;
				// This save happens before Insert, so the worker change stays even if the feedback
				// insert then fails.
				worker.firstSnap = 0;
				new UserWorkerService().Save(worker);
			}
			var model = new Model.Feedback();
			model.userTel = tel;
			model.userType = userTypes;
            model.userName = userName;
			model.content = content;
			model.status = 0;
			model.userId = userId.ToGuid();
			model.createTime = DateTime.Now;
            model.ordertypes=backType;
			// The pictures are joined with commas and appended to the model's current
			// contentPicture; a null list leaves it unchanged.
			if (pictureList != null)
			{
				model.contentPicture = model.contentPicture+ string.Join(",", pictureList);
			}
			Insert(model);
		}
		public Feedback GetModel(Guid id)
        {
			var sql = "where id=@0";
			var model = FirstOrDefault(sql, id);
			return model;
		}
		public int GetFeedCount(string businessid, int usertype)
		{

			// DATEDIFF(day, …)=0 keeps rows from the database server's current calendar day.
			// createTime is set from the application clock in AddFeedback, so the two clocks must
			// agree on the date.
			string sql = " select count(1) from feedback where  DATEDIFF(day, createTime, GETDATE())=0   and userId=@0 and usertype=@1";
			int num = this.ExecuteScalar<int>(sql, new object[] { businessid, usertype });
			return num;
		}

		/// <summary>
		/// Returns the number of rows changed, so 0 means no row has that id.
		/// </summary>
		public int Edit(Guid id)
		{
			var strSql = "update[feedback] set status = 1 where id =@0";
			int i = base.Execute(strSql, id);
			return i;
		}

	}
}
