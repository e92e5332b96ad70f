using System;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
	/// <summary>
	/// 题目一级类别表服务
	/// </summary>
	public class SubjectAreaSettingService: ServiceBase<Model.SubjectAreaSetting>
	{
		/// <summary>
		/// 按ID查找
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.SubjectAreaSetting GetModelById(Guid id)
		{
			// Null when there is no match.
			string sql = " WHERE id=@0";
			return FirstOrDefault(sql, id);
		}

		/// <summary>
		/// 按地区查找
		/// </summary>
		/// <param name="areaid"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public Model.SubjectAreaSetting GetModelByAreaId(string areaid,Guid id)
		{
			// The Guid parameter is compared with carTypeId, not with id.
			string sql = " WHERE areaId=@0 AND carTypeId=@1";
			return FirstOrDefault(sql,areaid,id);
		}

        /// <summary>
		/// 按地区和车型统计数量
		/// </summary>
		/// <param name="areaId"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		public int GetCountByAreaIdAndCarTypeId(string areaId,Guid id)
        {
			// Count of settings for the area and car type pair; 0 when there are none.
			string sql = "SELECT COUNT(1) FROM SubjectAreaSetting WHERE areaId=@0 AND carTypeId=@1";
			return ExecuteScalar<int>(sql, areaId, id);
		}

		public int DeleteByAreaIdAndCarId(string areaId,Guid carId)
        {
			// Removes every row for the pair and returns how many were deleted.
			string sql = "DELETE FROM SubjectAreaSetting WHERE areaId=@0 AND carTypeId=@1";
			return Execute(sql,areaId,carId);
        }

		/// <summary>
		/// 新增分类
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public void Add(Model.SubjectAreaSetting model)
		{
			// Inserts with no duplicate check; GetCountByAreaIdAndCarTypeId can be used to test
			// first.
			Insert(model);
		}
	}
} 
