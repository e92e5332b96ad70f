/*
 * Reads, counts, updates and inserts CustomerCenterQuestionRecord rows. Page turns a dictionary of
 * filter keys into a parameterized WHERE clause, and UpdateOperateUser marks one record as
 * handled. AddCustomerCenterRecord checks the content length first. For receive types 1 to 3 it
 * also checks that the user exists in the matching user table, then inserts a new unhandled
 * record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model.Ext;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class CustomerCenterQuestionRecordService : ServiceBase<Model.CustomerCenterQuestionRecord>
    {
        public Page<Model.CustomerCenterQuestionRecord> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";

            var args = new List<object>();

            if (conditions.Count > 0)
            {
                // pindex numbers the placeholders in the order values are added to args, so @n
                // lines up with args[n]; for example, {"end": e, "title": "abc"} gives " AND
                // createTime<=@0 AND title like '%'+@1+'%' " with args [e, "abc"].
                var pindex = 0;
                foreach (var kv in conditions)
                {
                    var k = kv.Key.ToLower();
                    switch (k)
                    {
                        // Keys are matched case-insensitively, and "star" and "end" bound
                        // createTime inclusively from below and above; they are added even when
                        // their value is empty.
                        case "star":
                            var sltime = kv.Value;
                            strWhere += $" AND createTime>=@{pindex}";
                            pindex = pindex + 1;
                            args.Add(sltime);
                            break;
                        case "end":
                            var eltime = kv.Value;
                            strWhere += $" AND createTime<=@{pindex}";
                            pindex = pindex + 1;
                            args.Add(eltime);
                            break;
                        default:
                            // Any other key becomes a contains-match on the column of that name,
                            // but only when it has a value and looks like an optionally dotted
                            // identifier; all other keys are skipped and use no placeholder.
                            if (!string.IsNullOrEmpty(kv.Value) && Regex.IsMatch(kv.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                            {

                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", kv.Key, pindex);

                                pindex = pindex + 1;

                                args.Add(kv.Value);
                            }
                            break;
                    }
                }
            }

            strWhere += orderby;

            return DbHelper.CurrentDb.Page<Model.CustomerCenterQuestionRecord>(pageIndex, pageSize, strWhere, args.ToArray());
        }

        /// <summary>
        /// 根据id查询客服问题记录
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>客服问题记录</returns>
        public Model.CustomerCenterQuestionRecord GetModel(Guid id)
        {
            string strWhere = " where Id=@0";
            return base.FirstOrDefault(strWhere, id);
        }



        public int GetCountByQuestionId(Guid id,int status)
        {
            string strWhere = " SELECT COUNT(1) FROM CustomerCenterQuestionRecord WHERE customerCenterQuestionId=@0 AND isUse=@1";
            // status is bound to isUse, so this counts the question's records that carry that
            // isUse flag.
            return base.ExecuteScalar<int>(strWhere, id, status);
        }

        public int UpdateOperateUser(Guid id, string operateName,DateTime updateTime,string reason)
        {
            // Sets status to 1 together with the operator, time and reason on the row whose id is
            // at @0, and returns what Execute reports.
            string strWhere = " update CustomerCenterQuestionRecord set operateUser=@1,updateTime=@2,reason=@3,status=1 WHERE id=@0";
            return base.Execute(strWhere, id, operateName, updateTime, reason);
        }

        /// <summary>
        /// 新增客服记录
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="questionId">问题表id</param>
        /// <param name="content">反馈内容</param>
        /// <param name="isUse">是否使用</param>
        public void AddCustomerCenterRecord(string userId,int reciveType,Guid questionId,string content,int isUse)
        {
            // Non-blank content of 300 or more characters is rejected, while null or
            // whitespace-only content passes this check.
            if (!string.IsNullOrWhiteSpace(content) && !(content.Length < 300))
            {
                throw new Common.BybExecptionExt("反馈内容不能超过300字");
            }

            Model.CustomerCenterQuestionRecord model = new Model.CustomerCenterQuestionRecord();

            // Only receive types 1, 2 and 3 check that the user exists, each in its own user
            // table; other values skip the check and go straight to the insert.
            if(reciveType==1)
            {
                Model.UserBusiness userBusiness = new UserBusinessService().GetById(userId);

                if(userBusiness == null)
                {
                    throw new Common.BybExecptionExt("司机用户不存在");
                }
            }
            else if(reciveType==2)
            {
                Model.UserShipper userShipper = new UserShipperService().GetById(userId);

                if (userShipper == null)
                {
                    throw new Common.BybExecptionExt("货主用户不存在");
                }
            }
            else if(reciveType==3)
            {
                Model.UserWorker userWorker = new UserWorkerService().GetById(userId);

                if (userWorker == null)
                {
                    throw new Common.BybExecptionExt("工人用户不存在");
                }
            }

            model.customerCenterQuestionId = questionId;
            // Guid.Parse throws FormatException when userId is not a GUID, and for types 1 to 3
            // this happens only after the user lookup has succeeded.
            model.userId =Guid.Parse(userId);
            model.content = content;
            model.reciveType = reciveType;
            // New records start unhandled with status false, and UpdateOperateUser later sets
            // status to 1.
            model.status = false;
            // Only isUse equal to 1 stores true, and every other value stores false.
            model.isUse = isUse == 1 ? true : false;
            model.createTime = DateTime.Now;
            model.updateTime = null;

            base.Insert(model);
        }
    }
}
