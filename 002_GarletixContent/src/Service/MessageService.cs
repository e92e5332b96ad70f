using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Common;
using static Garletix.Common.DTEnums;
using Garletix.Common.Redis;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class MessageService : ServiceBase<Message>
    {
        #region Add,Modify,GetModel,Remove,Page
        /// <summary>
        /// 添加
        /// </summary>
        public void Add(Message model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改，不修改关键字段，比如创建时间
        /// </summary>
        /// <param name="model"></param>
        public void Modify(Message model)
        {
            Update(model);
        }

        /// <summary>
        /// 查询实体
        /// </summary>
        /// <returns></returns>
        public Message GetModel(Guid id)
        {
            return FirstOrDefault("where id=@0", id);
        }

        /// <summary>
        /// 更新多个字段
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = "update [Message] set {0}";
            int result = Execute(string.Format(sql, strWhere));
            return result > 0;
        }

        /// <summary>
        /// 删除多条记录
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<Message> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var where = " WHERE 1=1 ";
            List<object> conditionslist = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var item in conditions)
                {
                    var key = item.Key.ToLower();
                    switch (key)
                    {
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                conditionslist.Add(item.Value);
                            }
                            break;
                    }

                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<Message>(pageIndex, pageSize, where, conditionslist.ToArray());
        }


        /// <summary>
        /// / 根据条件查询前几条
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Message> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sql = string.Format("select top {0} * from [Message] where {1} order by {2}", count, where, orderBy);
            return Query<Message>(sql).ToList();
        }

        #endregion

        #region  按类型查询消息

        /// <summary>
        /// 按类型查询消息
        /// </summary>
        /// <param name="messagetype"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<Message> getMessagebyType(string messagetype, string userid)
        {
            var where = " WHERE 1=1 ";
            List<object> args = new List<object>();

            if (!string.IsNullOrEmpty(messagetype))
            {
                where += string.Format(" AND messagetype=@{0} ", args.Count);
                args.Add(messagetype);
            }

            if (!string.IsNullOrEmpty(userid))
            {
                where += string.Format(" AND userid=@{0} ", args.Count);
                args.Add(userid);
            }

            where += " order by createtime desc";
            return DbHelper.CurrentDb.Fetch<Message>(where, args.ToArray());
        }

        /// <summary>
        /// 获取所有消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="getType">1、司机端 2、货主端 3、工人端</param>
        /// <returns></returns>
        public Page<Message> GetMessageList(string userId, int pageIndex, int pageSize, int getType)
        {
            var cUser = new UserBusinessService().GetById(userId);
            var where = " where ((messageType=1 " +
                " and createTime>=@2 " +
                " and (citys like '%'+@3+'%' or citys like '%全国%'  or citys is null))" +
                " or (messageType=4 and userid= @0)" +
                " or topMsg=1) and (getType=@1 or getType=3) "+
                " order by topMsg desc,createTime desc";
            return Page(pageIndex, pageSize, where, userId, getType, cUser == null ? DateTime.Now : cUser.createTime, cUser == null ? "未知" : cUser.city);
        }
        /// <summary>
        /// 获取工人端未读系统消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="getType"></param>
        /// <returns></returns>
        public Page<Message> GetWorkerNotReadSystemOrOrderMessageList(string userId, int pageIndex, int pageSize, int getType)
        {
            var cUser = new UserWorkerService().GetById(userId);
            var sql_ = "select top 2 * from (select (select max(1) from MessageRead mr where mr.MessageId=ms.id and mr.userId=@userid) isRead,* from Message ms where userid=@userid and messageType in (1,2,4) and  topMsg=0 ) tb where isRead is null order by createTime desc";
            var data = DbHelper.CurrentDb.Query<Message>(sql_, new { userid = userId }).ToList();
            return new Page<Message>()
            {
                Items = data
            };
        }
        /// <summary>
        /// 2024/6/23	 获取工人端系统消息列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="getType"></param>
        /// <returns></returns>
        public Page<Message> GetWorkerMessageList(string userId, int pageIndex, int pageSize, int getType)
        {
            var cUser = new UserWorkerService().GetById(userId);
            var where = " where (messageType=1 or (messageType=2 and userid= @0)) " +
                " and (getType=@1 or getType=3) " +
                " order by topMsg desc,createTime desc";
            return Page(pageIndex, pageSize, where, userId, getType, cUser == null ? DateTime.Now : cUser.createTime, cUser == null ? "未知" : cUser.city);
        }

        /// <summary>
        /// 2024/6/23	 获取工人端的置顶消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="getType"></param>
        /// <returns></returns>
        public List<Message> GetWorkerTopTwoMessageList(string userId, int getType)
        {
            var sql = "select top 2 * from Message where topMsg=1 and (userId=@1 or userId is null) and (getType=@0 or getType=3) order by createTime desc";
            return DbHelper.CurrentDb.Query<Message>(sql, getType, userId).ToList();
        }
        public List<Message> GetWorkerTopOneMessageList(string userId, int getType)
        {
            var sql = "select top 1 * from Message where topMsg=1 and (getType=@0 or getType=3) and userId=@1 order by createTime desc";
            return DbHelper.CurrentDb.Query<Message>(sql, getType, userId).ToList();
        }

        /// <summary>
        /// 获取消息分类列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="getType"></param> 
        /// <param name="categary">1：审核公告 2:平台公告 3:订单消息 4:合作推广</param> 
        /// <returns></returns>
        public Page<Message> GetOrderMessageList(string userId, int pageIndex, int pageSize, int getType, int categary)
        {
            StringBuilder sbWhere = new StringBuilder();
            var cUser = new UserBusinessService().GetById(userId);
            var userTime = cUser == null ? DateTime.Now : cUser.createTime;
            if (getType == 1)
            {
                var sUser = new UserShipperService().GetById(userId);
                userTime = sUser == null ? DateTime.Now : sUser.createTime;
            }

            if (categary.Equals(2))
            {
                sbWhere.Append("select * from [Message] where (getType=@0 or getType=3) ");
                sbWhere.Append("and ((messageType =1 and createTime>=@2) or (messageType=4 and userid= @1)) ");
                sbWhere.Append("and (citys like '%'+@3+'%' or citys like '%全国%' or citys is null) ");
            }
            else if (categary.Equals(3))
            {
                sbWhere.Append("select * from [Message] where userId=@1 and (getType=@0 or getType=3) ");
                sbWhere.Append("and messageType =2 ");
            }

            var city = cUser?.city;
            if (string.IsNullOrEmpty(cUser?.city))
            {
                city = "全国";
            }
            sbWhere.Append(" order by createTime desc");
            return Page(pageIndex, pageSize, sbWhere.ToString(), getType, userId,userTime, city);
        }

        /// <summary>
        /// 获取用户消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="getType"></param>
        /// <param name="categary">1或空:全部 2：平台消息 3：公司消息</param>
        /// 消息类型0:APP首页公告;1:全部;2:个人;3:APP弹窗;4:活动弹窗;5:https链接
        /// <returns></returns>
        public Page<Message> GetOrderWorkerMessageList(string userId, int pageIndex, int pageSize, int getType, int categary)
        {
            StringBuilder sbWhere = new StringBuilder();
            var cUser = new UserWorkerService().GetById(userId);
            if (categary.Equals(2))
            {
                sbWhere.Append("select * from [Message] where (getType=@0 or getType=3) ");
                sbWhere.Append("and ((messageType =1 and createTime>=@2) or (messageType=4 and userid= @1)) ");
                sbWhere.Append("and (citys like '%'+@3+'%' or citys like '%全国%' or citys is null) ");
            }
            else if (categary.Equals(3))
            {
                sbWhere.Append("select * from [Message] where userId=@1 and messageType=2 ");
            }

            var city = cUser?.city;
            if (string.IsNullOrEmpty(cUser?.city))
            {
                city = "全国";
            }
            sbWhere.Append(" order by createTime desc");
            var msgPage = Page(pageIndex, pageSize, sbWhere.ToString(), getType, userId, cUser == null ?DateTime.Now: cUser.createTime, city);
            return msgPage;

        }


        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public bool DeleteMessageListByContent(string content)
        {
            var affectRows = Execute("DELETE [Message] WHERE CONTENT=@0", content);
            return affectRows > 0 ? true : false;
        }

        /// <summary>
        /// 获取未读消息数量
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="client">1:司机 2:货业 3:网点 4:工人</param>
        /// <param name="Categary">1:官方消息 2:公告 3订单消息</param>
        /// <returns></returns>
        public int GetMessageHasNoRead(string userId, int client,int Categary = 0)
        {
            var sql = "select * from [Message] where (userId=@0 or (messageType=1 and createTime>=(select createTime from [UserShipper] where id =@0))) and (getType=@1 or getType=3) ";
            if(client == 2)
            {
                sql = "select * from [Message] where (userId=@0 or (messageType=1 and createTime>=(select createTime from [UserBusiness] where id =@0))) and (getType=@1 or getType=3) ";
            }
            else if (client == 4)
            {
                sql = "select * from [Message] where (userId=@0 or (messageType=1 and createTime>=(select createTime from [UserWorker] where id =@0))) and (getType=@1 or getType=3) ";
            }

            var sqlMsgRead = "select MessageId from [MessageRead] where userId=@0 ";

            var msgReads = DbHelper.CurrentDb.Query<MessageRead>(sqlMsgRead, userId).ToList();
            var msgIds = msgReads.Select(m => m.MessageId);
            if (Categary.Equals(1))
            {
                var stents = new OfficialEventsSettingService().GetListByLocation(client);
                return stents.Where(s => !msgIds.Contains(s.id)).Count();
            }
            var msgs = RedisHelper.Get<List<Message>>("Message:" + userId);
            if (msgs == null || msgs.Count <= 0)
            {
                msgs = DbHelper.CurrentDb.Query<Message>(sql, userId, client).ToList();
                RedisHelper.Set("Message:" + userId, msgs, TimeSpan.FromSeconds(10));
            }
            return msgs.Where(s => !msgIds.Contains(s.id)).Count();

        }


        /// <summary>
        /// 获取消息是否已经已读
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public bool GetMsgIsRead(string userId, Guid messageId)
        {
            var sql = " select top 1 1 from [MessageRead] where userId=@0 and messageId=@1 ";
            var result = DbHelper.CurrentDb.ExecuteScalar<int>(sql, userId, messageId);

            return result > 0;
        }



        /// <summary>
        /// 消息删除
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="messageId"></param>
        public void RemoveMessage(string userId, Guid messageId)
        {
            MessageRemove model = new MessageRemove();
            model.MessageId = messageId;
            model.userId = StringExt.ToGuid(userId);
            model.createTime = DateTime.Now;

            DbHelper.CurrentDb.Insert(model);
        }


        /// <summary>
        /// 消息已读
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="messageId"></param>
        public void ReadMessage(string userId, Guid messageId)
        {
            MessageRead model = new MessageRead();
            model.MessageId = messageId;
            model.userId = StringExt.ToGuid(userId);
            model.createTime = DateTime.Now;

            DbHelper.CurrentDb.Insert(model);
        }

        /// <summary>
        /// 添加消息并推送
        /// </summary>
        /// <param name="input"></param>
        /// <param name="audioUrl"></param>
        public void AddMsg(AddMsgInput input, string audioUrl = "")
        {
            try
            {
                Message model = new Message();

                string msgGetType = "";
                string mobileId = "";
                if (input.MsgGetType == Common.DTEnum.MsgGetType.Business || (input.MsgGetType == Common.DTEnum.MsgGetType.All))
                {
                    if (input.OrderTypes == 3)
                    {
                        var userWoker = new UserWorkerService().GetById(input.UserId.ToString());
                        if (userWoker == null)
                        {
                            throw new BybExecptionExt("用户不存在");
                        }
                        msgGetType = "3";
                        mobileId = userWoker.mobileId;
                    }
                    else
                    {
                        var userBus = new UserBusinessService().GetById(input.UserId.ToString());
                        if (userBus == null)
                        {
                            throw new BybExecptionExt("用户不存在");
                        }
                        msgGetType = "2";
                        mobileId = userBus.mobileId;
                    }
                }
                else if (input.MsgGetType == Common.DTEnum.MsgGetType.Driver || (input.MsgGetType == Common.DTEnum.MsgGetType.Worker))
                {
                    var userSh = new UserShipperService().GetById(input.UserId.ToString());
                    if (userSh == null)
                    {
                        throw new BybExecptionExt("用户不存在");
                    }
                    msgGetType = "1";
                    mobileId = userSh.mobileId;
                }
                else
                {
                    throw new BybExecptionExt("用户不能为空");
                }


                model.title = input.Title;
                model.content = input.Content;
                model.userId = input.UserId;
                model.createTime = DateTime.Now;
                model.getType = (int)input.MsgGetType;
                model.sendType = (int)input.SendType;
                model.messageType = (int)input.MessageType;
                model.link = input.Link;
                DbHelper.CurrentDb.Insert(model);


                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("type", model.messageType.ToString());
                parameters.Add("orderNo", input.OrderNo);
                if (!string.IsNullOrWhiteSpace(audioUrl))
                {
                    parameters.Add("audioUrl", audioUrl);
                }
                if (input.OrderStatus > -1)
                {
                    parameters.Add("orderStatus", input.OrderStatus.ToString());
                }
                parameters.Add("content", input.Title);
                parameters.Add("orderTypes", input.OrderTypes.ToString());
                parameters.Add("controlCode", input.ControlCode.ToString());

                bool isProd = true;
                long invalid = 120;
                //开发环境默认使用测试环境，不发送正式Jpush消息
                if (ConfigService.IsDev)
                {
                    isProd = false;
                }

                switch (input.SendType)
                {
                    case Common.DTEnum.MsgSendType.Single:
                        Jpush.PusnMessageToOne(mobileId, input.Title, msgGetType, parameters, invalid, isProd);
                        break;
                    case Common.DTEnum.MsgSendType.All:
                        break;
                    case Common.DTEnum.MsgSendType.More:
                        Jpush.PusnMessageToOne(mobileId, input.Title, msgGetType, parameters, invalid, isProd);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 获取未读消息数量(不开放接口,仅限于接口内部使用)
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="userType">用户类型</param>
        /// <param name="categoryType">消息类别，1或空：全部 2：平台消息 3：公司消息</param>
        /// <returns></returns>
        public int GetUserNotReadCount(string userId, UserTypeEnum userType, int categoryType = 0)
        {
            var unreadCount = 0;
            if (categoryType == 3)
            {
                if (userType == UserTypeEnum.SHIPPER)
                {
                    #region 司机
                    var sqlStr = @"
SELECT 
    COUNT(m.id) - COUNT(mr.messageId) 
FROM [Message] m
LEFT JOIN MessageRead mr ON m.id = mr.messageId 
    AND mr.userid = @userId
WHERE 
    m.userId = @userId
    AND (m.getType=1 or m.getType=3) and m.messageType =2";
                    unreadCount = DbHelper.CurrentDb.ExecuteScalar<int>(sqlStr, new
                    {
                        userId,
                    });
                    #endregion
                }
                else if (userType == UserTypeEnum.WORKER)
                {
                    #region 工人
                    var sqlStr = @"
SELECT 
    COUNT(m.id) - COUNT(mr.messageId) as unreadCount
FROM [Message] m
LEFT JOIN MessageRead mr ON m.id = mr.messageId 
    AND mr.userid = @userId
WHERE 
    m.userId = @userId 
    AND m.messageType = 2";
                    unreadCount = DbHelper.CurrentDb.ExecuteScalar<int>(sqlStr, new { userId });
                    #endregion
                }
            }
            else if (categoryType == 2)
            {
                #region 平台消息
                if (userType == UserTypeEnum.SHIPPER)
                {
                    var user = new UserShipperService().GetById(userId);
                    var sql = @"
SELECT 
    COUNT(*) - COUNT(MessageRead.messageId)
FROM [Message] 
LEFT JOIN MessageRead ON [Message].id = MessageRead.messageId 
    AND MessageRead.userid = @userId
WHERE 
    ([Message].getType = 1 OR [Message].getType = 3)
    AND (
        ([Message].messageType = 1 AND [Message].createTime >= @time)
        OR ([Message].messageType = 4 AND [Message].userid = @userId)
    )
    AND ([Message].citys LIKE concat('%',@userCity,'%') OR [Message].citys LIKE '%全国%' OR [Message].citys IS NULL)";

                    unreadCount = DbHelper.CurrentDb.ExecuteScalar<int>(sql, new
                    {
                        time = user.createTime,
                        userId = user.id,
                        userCity = string.IsNullOrWhiteSpace(user.city) ? "全国" : user.city,
                    });

                }
                else if (userType == UserTypeEnum.WORKER)
                {
                    var user = new UserWorkerService().GetById(userId);
                    var sql = @"
SELECT 
    COUNT(*) - COUNT(MessageRead.messageId)
FROM [Message] 
LEFT JOIN MessageRead ON [Message].id = MessageRead.messageId 
    AND MessageRead.userid = @userId
WHERE 
    ([Message].getType = 4 OR [Message].getType = 3)
    AND (
        ([Message].messageType = 1 AND [Message].createTime >= @time)
        OR ([Message].messageType = 4 AND [Message].userid = @userId)
    )
    AND ([Message].citys LIKE concat('%',@userCity,'%') OR [Message].citys LIKE '%全国%' OR [Message].citys IS NULL)";

                    unreadCount = DbHelper.CurrentDb.ExecuteScalar<int>(sql, new
                    {
                        time = user.createTime,
                        userId = user.id,
                        userCity = string.IsNullOrWhiteSpace(user.city) ? "全国" : user.city,
                    });

                }
                #endregion
            }



            return unreadCount;
        }
        #endregion
    }
}
