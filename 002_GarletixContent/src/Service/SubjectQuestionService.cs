using System;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题目题干服务
	/// </summary>
	public class SubjectQuestionService: ServiceBase<Model.SubjectQuestion>
	{
		/// <summary>
		/// 按ID查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.SubjectQuestion GetModelById(Guid id)
		{
			// Null when no row matches.
			string sql = " WHERE id=@0";
			return FirstOrDefault(sql, id);
		}
	}
} 
