using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题目二级类别表服务
	/// </summary>
	public class SubjectCategoryService: ServiceBase<Model.SubjectCategory>
	{
		/// <summary>
		/// 按ID查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.SubjectCategory GetModelById(string id)
		{
			// The id is a string here; null when there is no match.
			string sql = " WHERE id=@0";
			return FirstOrDefault(sql,id);
		}
	}
} 
