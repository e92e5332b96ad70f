using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题目答案表服务
	/// </summary>
	public class SubjetAnswerdService: ServiceBase<Model.SubjetAnswerd>
	{
		/// <summary>
		/// 按ID查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.SubjetAnswerd GetModelById(Guid id)
		{
			// Matches on the column questiontId and returns only the first answer of the question.
			string sql = " WHERE questiontId=@0";
			return FirstOrDefault(sql, id);
		}

        public int DeleteByQuestionId(Guid id)
        {
			// Removes all answers for the question.
			string sql = "DELETE FROM SubjetAnswerd WHERE questiontId=@0";
			return Execute(sql,id);
		}
		/// <summary>
		/// 按Id查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public List<Model.SubjetAnswerd> GetListById(Guid id)
		{
			// Standard answers only (isStandard=1); empty list if there are none.
			string sql = " WHERE questiontId=@0 AND isStandard=1";
			return Query<Model.SubjetAnswerd>(sql, id).ToList();
		}

		/// <summary>
		/// 按Id查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public List<Model.SubjetAnswerd> GetListByQuestionId(Guid id)
		{
			// All answers for the question, standard or not.
			string sql = " WHERE questiontId=@0";
			return Query<Model.SubjetAnswerd>(sql, id).ToList();
		}

		/// <summary>
		///添加
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public void Add(Model.SubjetAnswerd model)
		{
			Insert(model);
		}
	}
} 
