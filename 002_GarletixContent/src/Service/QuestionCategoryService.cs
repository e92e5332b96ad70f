using System;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题库类别表服务
	/// </summary>
	public class QuestionCategoryService: ServiceBase<Model.QuestionCategory>
	{
		/// <summary>
		///  按ID查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.QuestionCategory GetModelById(Guid id)
		{
			// Null when no row has this id.
			string sql = "SELECT * FROM QuestionCategory WHERE id=@0";
			return FirstOrDefault(sql,id);
		}
	}
} 
