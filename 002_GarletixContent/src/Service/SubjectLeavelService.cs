using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题目类型表服务
	/// </summary>
	public class SubjectLeavelService: ServiceBase<Model.SubjectLeavel>
	{
		/// <summary>
		/// 按ID查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.SubjectLeavel GetModelById(string id)
		{
			// Null when no row matches.
			string sql = " WHERE id=@0";
			return FirstOrDefault(sql, id);
		}
	}
} 
