/*
 * Pages CustomerCenterQuestion rows and lists them by receive type. Both list queries number rows
 * within each questionType using ROW_NUMBER. They also apply a contains-match on reciveType using
 * the same argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class CustomerCenterQuestionService : ServiceBase<Model.CustomerCenterQuestion>
    {
        public Page<Model.CustomerCenterQuestion> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";

            var args = new List<object>();

            // The page adds no filter beyond 1=1, and orderby, appended verbatim, sets the order.
            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.CustomerCenterQuestion>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        /// <summary>
        /// 根据id查询客服问题
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>客服问题</returns>
        public Model.CustomerCenterQuestion GetModel(Guid id)
        {
            string strWhere = " where Id=@0";
            return base.FirstOrDefault(strWhere, id);
        }

        public List<Model.CustomerCenterQuestion> GetListByReciveType(string reciveType)
        {
            // The inner query keeps rows whose reciveType equals the argument, numId=1 then leaves
            // one row per questionType, and TOP 5 caps the result; with seven question types, for
            // example, five rows come back.
            string strWhere = " SELECT TOP 5 * FROM (SELECT *, ROW_NUMBER() OVER(partition by questionType Order BY questionType DESC) numId FROM CustomerCenterQuestion where reciveType=@0) CustomerCenterQuestionNumber WHERE CustomerCenterQuestionNumber.numId=1 AND CustomerCenterQuestionNumber.reciveType like '%'+@0+'%' ";

            List<Model.CustomerCenterQuestion> list = base.Query<Model.CustomerCenterQuestion>(strWhere,reciveType).ToList();

            return list;
        }

        public List<Model.CustomerCenterQuestion> GetListByQuestionTypeAndReciveType(string reciveType)
        {
            // No numId filter or TOP limit applies here, so every row whose reciveType contains
            // the argument is returned, sorted by questionType descending.
            string strWhere = " SELECT * FROM (SELECT *, ROW_NUMBER() OVER(partition by questionType Order BY questionType DESC) numId FROM CustomerCenterQuestion) CustomerCenterQuestionNumber WHERE CustomerCenterQuestionNumber.reciveType like '%'+@0+'%' ORDER BY CustomerCenterQuestionNumber.questionType DESC ";

            List<Model.CustomerCenterQuestion> list = base.Query<Model.CustomerCenterQuestion>(strWhere, reciveType).ToList();

            return list;
        }
    }
}
