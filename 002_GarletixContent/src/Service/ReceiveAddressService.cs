/*
 * Manages delivery addresses keyed by businessId and user type, where IsChoose=1 marks the
 * preferred address. AddAddress and updateAddress validate the address text and clear IsChoose on
 * the user's rows when the new or edited row is to be preferred, then insert or save it.
 * SetFirstAddress moves the preference to a chosen row. GetChooseByUserId returns the preferred
 * row, or falls back to any row of the user. Other methods list, fetch, delete, count by orderno
 * and page rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ReceiveAddressService : ServiceBase<ReceiveAddress>
    {
        public List<ReceiveAddress> GetAddressList(string userId, int userType)
        {
            // All addresses of one user and type, oldest first.
            string query = " where businessId=@0 and usertype=@1 order by createtime asc ";
            var list = Query(query, userId, userType);
            return list.ToList();
        }
        public void AddAddress(string userId, DTEnum.UserType userType, string receiveName, string detailAddr, string receiveTel,string areaname, int isChoose,string addrCode)
        {
            if (string.IsNullOrWhiteSpace(detailAddr))
            {
                throw new BybExecptionExt("地址不能为空");
            }
            var tel = receiveTel;
            // type is 2 for customers and 3 for workers, and the lookup below only confirms that
            // the user exists. Any other userType keeps 2 with no lookup.
            int type = 2;
            var name = receiveName;
            if (userType == DTEnum.UserType.customer)
            {
                UserBusiness user = new UserBusinessService().GetById(userId);
                if (user == null)
                {
                    throw new BybExecptionExt("用户不存在");
                }
                type = 2;
            }
            else if (userType == DTEnum.UserType.worker)
            {
                UserWorker worker = new UserWorkerService().GetById(userId);
                if (worker == null)
                {
                    throw new BybExecptionExt("工人不存在");
                }
                type = 3;
            }
            if (isChoose == 1)
            {
                // Clearing runs before the insert so the new row ends up preferred. This update
                // matches businessId alone, whatever usertype a row has.
                DbHelper.CurrentDb.Execute("update [ReceiveAddress] set IsChoose=0  where  businessId=@0", userId);
            }
            ReceiveAddress address = new ReceiveAddress();
            address.ReceiveTel = tel;
            address.UserType = type;
            address.ReceiveName = name;
            address.DetailAddr = detailAddr;
            address.Areaname = areaname;
            address.BusinessId = userId.ToGuid();
            address.CreateTime = DateTime.Now;
            address.IsChoose = isChoose;
            address.AddrCode = addrCode;
            Insert(address);
        }
        public void SetFirstAddress(string userid,string AddrId,int usertype)
        {
            // Order matters: the first update clears every other row of this user and type, and
            // the second marks the chosen id. Example: with rows A (chosen) and B, calling with B
            // clears A and then marks B.
            DbHelper.CurrentDb.Execute("update [ReceiveAddress] set IsChoose=0  where id!=@0 and businessId=@1 and usertype=@2",AddrId,userid,usertype);
            DbHelper.CurrentDb.Execute("update [ReceiveAddress] set IsChoose=1  where id=@0", AddrId);
        }
        public void DelAddress(string AddrId)
        {
            // Deletes the row with this id; an id that matches nothing deletes no rows.
            DbHelper.CurrentDb.Execute("delete from [ReceiveAddress]  where id=@0", AddrId);
        }
        /// <summary>
        /// Loads the stored row by addrId and overwrites its fields, including CreateTime with the
        /// current time, before Save; UserType keeps its stored value.
        /// </summary>
        public void updateAddress(string userId, DTEnum.UserType userType, string receiveName, string detailAddr, string receiveTel, string areaname,string addrId,int ischoose, string addrCode)
        {
            if (string.IsNullOrWhiteSpace(detailAddr))
            {
                throw new BybExecptionExt("地址不能为空");
            }
            var tel = receiveTel;
            var name = receiveName;
            if (ischoose == 1)
            {
                // Clearing happens first so the edited row, saved with IsChoose=1, is left as the
                // user's preferred one.
                DbHelper.CurrentDb.Execute("update [ReceiveAddress] set IsChoose=0  where  businessId=@0", userId);
            }
            ReceiveAddress address = GetModel(addrId.ToGuid());
            address.ReceiveTel = tel;
            address.ReceiveName = name;
            address.DetailAddr = detailAddr;
            address.Areaname = areaname;
            address.BusinessId = userId.ToGuid();
            address.CreateTime = DateTime.Now;
            address.IsChoose = ischoose;
            address.AddrCode = addrCode;
            Save(address);
        }
        public ReceiveAddress GetModel(Guid id)
        {
            ReceiveAddress model = FirstOrDefault("where id=@0", id);
            return model;
        }
        public ReceiveAddress GetModelByOrderno(string orderno)
        {
            ReceiveAddress model = FirstOrDefault("where orderno=@0", orderno);
            return model;
        }
        public ReceiveAddress GetModelByUserId(string userid,int usertype)
        {
            ReceiveAddress model = FirstOrDefault("where businessId=@0 and usertype=@1", userid, usertype);
            return model;
        }
        /// <summary>
        /// Prefers the row with isChoose=1. If none is marked, it falls back to the first row of
        /// this user and type, and it returns null only when the user has no address at all.
        /// </summary>
        public ReceiveAddress GetChooseByUserId(string userid, int usertype)
        {
            ReceiveAddress model = FirstOrDefault("where businessId=@0 and usertype=@1 and isChoose=1", userid, usertype);
            if (model == null)
            {
                model = FirstOrDefault("where businessId=@0 and usertype=@1", userid, usertype);
            }
            return model;
        }

        /// <summary>
        /// True when at least one ReceiveAddress row has this orderno.
        /// </summary>
        public bool IsRepeat(string orderno)
        {
            string sql = "select count(*) from [ReceiveAddress] where orderno=@0";
            int num = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return num > 0;
        }
        public Page<ReceiveAddress> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND (receivename like '%'+@{0}+'%' OR detailaddr like '%'+@{0}+'%' OR receivetel like '%'+@{0}+'%')", count);
                                count++;
                                parms.Add(item.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, count);
                                count++;
                                parms.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            // orderby is appended verbatim, so it must hold the full ORDER BY text or be empty.
            sql += orderby;
            return DbHelper.CurrentDb.Page<ReceiveAddress>(pageIndex, pageSize, sql, parms.ToArray());
        }
    }
}
