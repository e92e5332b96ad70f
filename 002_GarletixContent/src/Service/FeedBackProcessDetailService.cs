/*
 * Adds follow-up entries for a feedback record and lists them. Add inserts through the base
 * service, and GetListById returns every entry whose feedbackId equals the given id, most recent
 * updateTime first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    #region
    /// <summary> 
    /// 司机投诉反馈跟进详情表 封装类。
    /// </summary>
    public class FeedBackProcessDetailService : ServiceBase<FeedBackProcessDetail>
    {
        /// <summary>
        /// 新增后台添加跟进
        /// </summary>
        /// <param name="model"></param>
        public void Add(FeedBackProcessDetail model)
        {
            Insert(model);
        }

        /// <summary>
        /// 获取跟进列表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<FeedBackProcessDetail> GetListById(Guid id)
        {
            // The id is matched against feedbackId, the parent feedback record, not against a
            // detail row's own id.
            string sql = string.Format(@"WHERE feedbackId=@0 ORDER BY updateTime DESC");
            return this.Query(sql, id).ToList();
        }
    }

    #endregion
}
