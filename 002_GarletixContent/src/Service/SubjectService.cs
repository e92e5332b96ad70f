using System;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题目详细信息服务
	/// </summary>
	public class SubjectService: ServiceBase<Model.Subject>
	{
		/// <summary>
		/// 按ID查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.Subject GetModelById(Guid id)
		{
			// Despite the name, this looks up by questionId and returns the first matching detail.
			string sql = " WHERE questionId=@0";
			return FirstOrDefault(sql, id);
		}

		/// <summary>
		/// 添加
		/// </summary>
		/// <param name="model"></param>
		public void Add(Model.Subject model)
		{
			Insert(model);
		}

		/// <summary>
		/// Deletes every detail row for the question.
		/// </summary>
		public int DeleteByQuestionId(Guid id)
        {
			string sql = "DELETE FROM Subject WHERE questionId=@0";
			return Execute(sql,id);
        }
	}
} 
