/*
 * Manages Endorser accounts: CRUD and paging, login by password or SMS code, registration with a
 * salted DES-encrypted password, locking, location updates and an income ranking. Login and both
 * register methods finish by asking AppService.LoginTokenService for a token for the user id, so
 * callers get a session token rather than the entity. Registration builds the entity and draws a
 * uniqcode with Utils.Number2(5). It inserts only if that code is unused, then tries to attach
 * discounts through UserDiscountService, ignoring failures there. Page recognises a few special
 * filter keys and falls back to LIKE matching for any other key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class EndorserService : ServiceBase<Endorser>
    {
        public void Add(Endorser model)
        {
            Insert(model);
        }

        public void Modify(Endorser model)
        {
            Update(model);
        }
        /// <summary>
        /// 根据条件批量更新数据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
             string strSql = string.Format("update [ActiveUser] set {0}", strWhere);
            int sessionid = Execute(strSql);

            return sessionid > 0;
        }

        public bool Remove(string id)
        {
            try
            {
                // The two-argument call cannot bind to this class's one-argument Delete(string
                // ids), so it goes to the base conditional delete.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Page<Endorser> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var where = " WHERE 1=1 ";
            var parms = new List<Object>();

            if (conditions.Count > 0)
            {
                var index = 0;
                foreach (var entity in conditions)
                {
                    // Keys are matched case-insensitively. Each branch that adds a clause advances
                    // index, keeping placeholder numbers aligned with the parms list.
                    switch(entity.Key.ToLower())
                    {
                        case "location":
                            if (!string.IsNullOrEmpty(entity.Value))
                            {
                                where += string.Format(" AND {0} in(3,@{1})", entity.Key, index);
                                index++;
                                parms.Add(entity.Value);
                            }
                            break;
                        case "keywords":
                            if (!string.IsNullOrEmpty(entity.Value))
                            {
                                where += string.Format(" AND (name like '%'+@{0}+'%' or tel like '%'+@{0}+'%' or uniqcode like '%'+@{0}+'%')", index);
                                index++;
                                parms.Add(entity.Value);
                            }
                            break;
                        case "isendorser":
                            if (!string.IsNullOrEmpty(entity.Value))
                            {
                                where += String.Format(" AND professionId=@{0}", index);
                                index++;
                                parms.Add(entity.Value);
                            }
                            break;
                        //判断绑定时间大于哪个时间
                        case "star":
                            string star = entity.Value;
                            if (!string.IsNullOrEmpty(star))
                            {
                                where += string.Format(" AND createTime>=@{0}", index);
                                index++;
                                parms.Add(star);
                            }
                            break; 
                        //判断绑定时间小于哪个时间
                        case "end":
                            string end = entity.Value;
                            if (!string.IsNullOrEmpty(end))
                            {
                                where += string.Format(" AND createTime<=@{0}", index);
                                index++;
                                parms.Add(end);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(entity.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", entity.Key, index);
                                index++;
                                parms.Add(entity.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<Endorser>(pageIndex, pageSize, where, parms.ToArray());
        }

        public List<Endorser> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [Endorser] where {1} order by {2}", count, where, orderBy);
            return Query(sql).ToList();
        }
        public List<Endorser> GetAppAd(string city)
        {
            // Selects endorsers with status 2 whose areas text contains city anywhere.
            string sql = " where status=2 and areas like '%'+@0+'%' ";
            var result = Query(sql, city);
            return result.ToList();
        }
        /// <summary>
        /// 根据id获取实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Endorser GetModel(Guid id)
        {
            var model = FirstOrDefault("where id=@0", id);
            return model;
        }
        public Endorser GetModelByUserId(Guid userid)
        {
            Endorser model = FirstOrDefault("where id=@0", userid);
            return model;
        }

        public bool IsExistCode(String code)
        {
            var model = FirstOrDefault("where uniqcode=@0", code);
            return model != null;
        }
        public string CreatePwd(string pwd,string salt)
        {
            // A null or empty pwd gives an empty string instead of an encrypted value.
            if (!string.IsNullOrEmpty(pwd) && pwd.Length > 0)
            {
                return DESEncrypt.Encrypt(pwd, salt);
            }
            return "";
        }
        //使用手机验证码或密码登录
        public string Login(string tel, string pwd, string code, DTEnum.UserType type)
        {
            // Logs only in dev mode, and the password and code are masked in the message.
            if (ConfigService.IsDev) WxPayAPI.Log.Debug(this.GetType().ToString(), string.Format("login parameter:\r\n tel:{0},pwd:***,code:***,type:{1}", tel, type), "");

            // At least one of password or code is required; if both are supplied, both are
            // checked.
            if (string.IsNullOrEmpty(pwd) && string.IsNullOrEmpty(code))
            {
                throw new BybExecptionExt("请输入密码或者验证码");
            }
            if (!string.IsNullOrEmpty(code))
            {
                // Its result is ignored, so only an exception thrown from it can stop the login.
                AppService.SmsService.CheckCodeIn(tel, code, DTEnum.SendType.Reg);
            }
            var user = GetByTel(tel);
            if (user == null)
            {
                throw new BybExecptionExt("用户不存在");
            }
            // With only a code supplied, the password comparison is skipped entirely.
            if (!string.IsNullOrEmpty(pwd))
            {
                // The input is encrypted with the user's stored salt and compared with the stored
                // pwd, so the salt must match the one used at registration.
                if (user.pwd != DESEncrypt.Encrypt(pwd, user.salt))
                {
                    throw new BybExecptionExt("密码错误");
                }
            }
            // The lock is checked after the credentials, so a wrong password on a locked account
            // reports the password error first.
            if (user.isLock)
            {
                throw new BybExecptionExt("您的账号已被禁用！");
            }
            // A token is created for this user id, and only its token string is returned.
            Garletix.Content.Model.LoginToken token = AppService.LoginTokenService.AddToken(user.id.ToString(), 1);
            return token.token;
        }
        public string Register(string tel, string pwd, List<EndorserConentInfo> EndorserInfoList,string userName = null)
        {
            var earticle = GetByTel(tel);
            // A phone number that is already registered is rejected before any entity is built.
            if (earticle != null)
            {
                throw new BybExecptionExt("用户已注册");
            }
            try
            {
                earticle = new Endorser();
                // A 6-character code from Utils.GetCheckCode serves as the password salt and is
                // stored on the row.
                var valid = Utils.GetCheckCode(6);
                earticle.tel = tel;
                earticle.salt = valid;
                earticle.pwd = CreatePwd(pwd, valid);
                if (string.IsNullOrEmpty(userName))
                {
                    earticle.name = tel;
                    // A name taken from a number of 11 or more characters keeps only its first and
                    // last three characters: 12345678901 becomes 123***901. Shorter numbers are
                    // stored unchanged.
                    if (earticle.name.Length >= 11)
                    {
                        earticle.name = earticle.name.Substring(0, 3) + "***" + earticle.name.Substring(earticle.name.Length - 3);
                    }
                }else
                {
                    earticle.name = userName;
                }
                if (EndorserInfoList != null && EndorserInfoList.Any())
                {
                    foreach (var item in EndorserInfoList)
                    {
                        // Each item overwrites professionId, so only the last entry's Id remains.
                        earticle.professionId = item.Id.ToGuid();
                    }
                }
                
                earticle.uniqcode = Utils.Number2(5);
                earticle.createTime = DateTime.Now;
            }
            catch
            {
                throw;
            }
            // If the drawn uniqcode already exists, nothing is inserted and null is returned, with
            // no second attempt.
            if (!IsExistCode(earticle.uniqcode))
            {
                var id = Insert(earticle);
                try
                {
                    // A failure to attach discounts is swallowed so that registration still
                    // returns a token.
                    new UserDiscountService().SetDiscountToUser(tel,id.ToString().ToGuid());
                }catch
                { }
                Garletix.Content.Model.LoginToken token = AppService.LoginTokenService.AddToken(id.ToString(), 1);
                return token.token;
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike Register, an existing phone number issues a fresh token for that user instead of
        /// throwing, and the whole LoginToken is returned.
        /// </summary>
        public Garletix.Content.Model.LoginToken Registers(string tel, string pwd, List<EndorserConentInfo> EndorserInfoList, string userName = null)
        {
            var earticle = GetByTel(tel);
            if (earticle != null)
            {
                Garletix.Content.Model.LoginToken tokens=AppService.LoginTokenService.AddToken(earticle.id.ToString(), 1);
                return tokens;
            }
            try
            {
                earticle = new Endorser();
                var valid = Utils.GetCheckCode(6);
                earticle.tel = tel;
                earticle.salt = valid;
                earticle.pwd = CreatePwd(pwd, valid);
                if (string.IsNullOrEmpty(userName))
                {
                    earticle.name = tel;
                    if (earticle.name.Length >= 11)
                    {
                        earticle.name = earticle.name.Substring(0, 3) + "***" + earticle.name.Substring(earticle.name.Length - 3);
                    }
                }
                else
                {
                    earticle.name = userName;
                }
                if (EndorserInfoList != null && EndorserInfoList.Any())
                {
                    foreach (var item in EndorserInfoList)
                    {
                        earticle.professionId = item.Id.ToGuid();
                    }
                }

                earticle.uniqcode = Utils.Number2(5);
                earticle.createTime = DateTime.Now;
            }
            catch
            {
                throw;
            }
            if (!IsExistCode(earticle.uniqcode))
            {
                var id = Insert(earticle);
                try
                {
                    new UserDiscountService().SetDiscountToUser(tel, id.ToString().ToGuid());
                }
                catch
                { }
                Garletix.Content.Model.LoginToken token = AppService.LoginTokenService.AddToken(id.ToString(), 1);
                return token;
            }
            else
                return null;
        }

        public Endorser GetByTel(string tel)
        {
            // Returns null when no endorser has this tel; if several do, FirstOrDefault takes the
            // first one.
            return FirstOrDefault("SELECT * FROM [Endorser] WHERE tel=@0", tel);
        }
        public void Lock(string id ,bool islock)
        {
            var model = GetModel(id.ToGuid());
            // An unknown id returns silently without raising an error.
            if (model == null)
            {
                return;
            }
            model.isLock = islock;
            Save(model);
        }
        public Page<Endorser> GetTopIncomeList(int categary, int pageIndex, int pageSize,DateTime? customStart=null, DateTime? customEnd = null)
        {
            var rst = new Page<Endorser>();
            // Only categary 2 is handled; any other value returns an empty Page.
            switch(categary)
            {
                case 2://总收入排名前几位
                    var conditions = new Dictionary<string, string>();
                    // This goes through Page's default branch, so it becomes islock like '%0%',
                    // not an equality test.
                    conditions.Add("islock", "0");
                    rst = Page(pageIndex, pageSize, conditions, "ORDER BY totalAmount DESC");
                    break;
                default:
                    break;
            }
            return rst;
        }
        /// <summary>
        /// 修改代言人地理位置
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public void UpdatePoint(string userId,decimal lng,decimal lat,string city)
        {
            if (string.IsNullOrEmpty(city))
            { 
                // A missing city is stored as the literal text null on both the endorser and the
                // point row.
                city = "null"; 
            }
            var upoint =new UserPointService().FirstOrDefault(" where userId=@0 ", userId);
            var user = GetModel(userId.ToGuid());
            // The throw comes before any write, so nothing changes for an unknown endorser.
            if (user == null)
            {
                throw new BybExecptionExt("代言人不存在");
            }
            user.city = city;
           
           
            // The first location for a user creates a UserPoint with status 1. Later calls
            // overwrite coordinates, time and city but leave status as it was.
            if (upoint == null)
            {
                upoint = new UserPoint();
            
                upoint.lng = lng;
                upoint.lat = lat;
                upoint.userId = userId.ToGuid();
                upoint.updateTime = DateTime.Now;
                upoint.city = city;
                upoint.status = 1;
                Insert(upoint);
            }
            else
            {
                upoint.lng = lng;
                upoint.lat = lat; 
                upoint.updateTime = DateTime.Now;
                upoint.city = city;
                Update(upoint);
            }
            // The endorser's city is saved after the point row, so a failure here leaves the point
            // already updated.
            Save(user);
        }
        public bool Delete(string ids)
        {
            try
            {
                // Ids are comma-separated with empty pieces dropped, so "a,,b" removes a and b. A
                // null ids throws inside the try and returns false.
                var idArray = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in idArray)
                {
                    // Remove catches its own errors, so a failed id does not stop the loop or
                    // change the true result.
                    Remove(item);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 后台修改代言人验证
        /// 
        /// 商品交接的
        /// 返佣的
        /// </summary>
        /// <param name="uniqcode"></param>
        /// <returns></returns>
        public bool ValidateEndorser(string uniqcode,string tel)
        {
            var endorser = GetByTel(tel); 
            // True only when an endorser with this tel exists and its uniqcode equals the given
            // code exactly. A missing endorser falls through ?? to false.
            if (endorser?.uniqcode.Equals(uniqcode)??false)
            {
                return true; 
            }
            return false;
            
        }
    }
}
