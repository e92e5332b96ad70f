/*
 * Reads, adds and deletes CustomerCenterUnsolvedCorrelation rows, which point to a question
 * through customerCenterQuestionId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// CustomerCenterUnsolvedCorrelationService apply 自动注释
    /// </summary>
    public class CustomerCenterUnsolvedCorrelationService : ServiceBase<CustomerCenterUnsolvedCorrelation>
    {
        /// <summary>
        /// Despite its name, GetListById filters on customerCenterQuestionId, returning every
        /// correlation of one question, not a row by its own Id.
        /// </summary>
        public List<CustomerCenterUnsolvedCorrelation> GetListById(Guid id)
        {
            string where = " WHERE 1=1 AND customerCenterQuestionId=@0 ";
            var list = this.Query(where, id).ToList();
            return list;
        }

        public CustomerCenterUnsolvedCorrelation GetModel(Guid id)
        {
            string strSql = " where Id=@0";
            return this.FirstOrDefault(strSql, id);
        }

        /// <summary>
        /// Deletes all correlation rows of one question in a single statement, leaving the question
        /// row untouched, and returns the value reported by Execute.
        /// </summary>
        public int DeleteByQuestionId(Guid id)
        {
            string strSql = "DELETE FROM CustomerCenterUnsolvedCorrelation WHERE customerCenterQuestionId=@0";
            return this.Execute(strSql, id);
        }

        public void Add(CustomerCenterUnsolvedCorrelation model)
        { 
            Insert(model);
        }
    }
}
