/*
 * Appends processing-flow entries for a question and lists a question's entries with the most
 * recently updated first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题目处理流程表服务
	/// </summary>
	public class QuestionProcessFlowService: ServiceBase<Model.QuestionProcessFlow>
	{
		/// <summary>
		/// 添加
		/// </summary>
		/// <returns></returns>
		public void Add(Model.QuestionProcessFlow model)
		{
			Insert(model);
		}

		/// <summary>
		/// 根据题目Id获取记录
		/// </summary>
		/// <param name="questionId"></param>
		/// <returns></returns>
		public List<Model.QuestionProcessFlow> GetListByNo(Guid questionId)
		{
			// All entries for the question are returned, and the list is empty when there are
			// none.
			string sql = "SELECT * FROM QuestionProcessFlow WHERE questionId=@0 order by updateTime desc";
			return Query<Model.QuestionProcessFlow>(sql, questionId).ToList();
		}
	}
} 
