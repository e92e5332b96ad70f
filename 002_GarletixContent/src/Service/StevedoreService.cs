/*
 * Manages rows of the [Stevedore] table through the ServiceBase helpers and DbHelper.CurrentDb. It
 * covers inserts, updates, deletes, lookups by id, name or phone, and filtered paging. Register
 * builds a new row from a phone number and credentials. UpdateBaseInfo finds the stevedore linked
 * to a business user through StevedoreCorrelationService, or registers and links one if there is
 * none. It then turns image URLs into picture ids, checks that no other type-2 row uses the
 * id-card number, and saves inside a transaction. The bond methods update bond fields keyed by
 * trade number and row id, and GetAllTels reads phone lists from two other user tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Common;
using Garletix.Content.Model;
using static Garletix.Common.DTEnum;
using Garletix.Content.Dto;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 搬运工信息Service
    /// </summary>
    public class StevedoreService : ServiceBase<Content.Model.Stevedore>
    {
        /// <summary>
        /// 添加搬运工信息
        /// </summary>
        /// <param name="model"></param>
        public void Add(Content.Model.Stevedore model)
        {
            // The model is inserted as given, with no checks and no default values filled in,
            // unlike Register.
            base.Insert(model);
        }

        /// <summary>
        /// 修改搬运工信息
        /// </summary>
        /// <param name="model"></param>
        public void Modify(Content.Model.Stevedore model)
        {
            base.Update(model);
        }

        /// <summary>
        /// The argument is placed straight after "set", so it must hold the assignment list plus
        /// any where clause. An empty value is replaced with " 1=1 ".
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = string.Format("update [Stevedore] set {0}", strWhere);
            // The result is compared with zero, so true means the statement reported at least one
            // affected row.
            var success = base.Execute(sql);
            if (success > 0)
                return true;
            return false;
        }

        /// <summary>
        /// 删除搬运工信息
        /// </summary>
        /// <param name="id"></param>
        public bool Remove(string id)
        {
            // Any exception raised by the delete is swallowed and reported as false.
            try
            {
                base.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// 分页查询搬运工信息
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<Content.Model.Stevedore> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {

            // The string begins with WHERE because the paging helper is given only this clause.
            // Parameters are numbered @0, @1 and so on in the order they are added, so i and args
            // must always advance together.
            string sql = @" WHERE 1=1 ";

            var args = new List<object>();
            // The dictionary must not be null, because Count is read on it directly.
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        // A single parameter matches either name or tel. For example, the value "
                        // Li " becomes "%Li%".
                        case "name":
                            sql += string.Format(" AND ( name like @{0} or tel like  @{0} ) ", i);
                            i++; args.Add("%" + condition.Value.Trim() + "%");
                            break;
                        // "star" and "end" bound createTime inclusively, and their values are
                        // passed on as unparsed strings. Unlike the default case, empty values are
                        // still added.
                        case "star":
                            {
                                var star = condition.Value;
                                sql += string.Format(" AND createTime>=@{0}", i);
                                i++; args.Add(star);
                                break;
                            }
                        case "end":
                            {
                                var end = condition.Value;
                                sql += string.Format(" AND createTime<=@{0}", i);
                                i++; args.Add(end);
                                break;
                            }
                        // Any other key is used directly as a column name in an equality test.
                        // Empty values are skipped, so a blank filter adds no constraint.
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sql += string.Format(" AND {0}= @{1} ", condition.Key, i);
                                i++; args.Add(condition.Value);
                            }

                            break;
                    }
                }
            }
            // orderby is appended as raw text, so the caller must include the ORDER BY keyword,
            // for example " order by createTime desc". An empty string gives no ordering.
            sql += orderby;

            var result = DbHelper.CurrentDb.Page<Content.Model.Stevedore>(pageIndex,
                pageSize,
                sql,
                args.ToArray());

            return result;
        }

        /// <summary>
        /// 获取司机列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<Content.Model.Stevedore> GetDriverList(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Same builder as Page, but restricted to type=2 rows. Here "name" also searches
            // carNo, and "city" is a substring match.
            String sql = @" WHERE 1=1 and type=2";
            var args = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var condition in conditions)
                {
                    switch (condition.Key.ToLower())
                    {
                        case "name":
                            sql += string.Format(" AND ((name like @{0} or tel like @{0}) OR (carNo like @{0}))", i);
                            i++; args.Add("%" + condition.Value.Trim() + "%");
                            break;
                        case "city":
                            sql += string.Format(" AND city like @{0}", i);
                            // Unlike "name", the city value is not trimmed, so surrounding spaces
                            // become part of the pattern.
                            i++; args.Add("%" + condition.Value + "%");
                            break;
                        case "star":
                            {
                                var star = condition.Value;
                                sql += string.Format(" AND createTime>=@{0}", i);
                                i++; args.Add(star);
                                break;
                            }
                        case "end":
                            {
                                var end = condition.Value;
                                sql += string.Format(" AND createTime<=@{0}", i);
                                i++; args.Add(end);
                                break;
                            }
                        default:
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                sql += string.Format(" AND {0}=@{1} ", condition.Key, i);
                                i++; args.Add(condition.Value);
                            }

                            break;
                    }
                }
            }
            sql += orderby;

            var result = DbHelper.CurrentDb.Page<Content.Model.Stevedore>(pageIndex,
                pageSize,
                sql,
                args.ToArray());

            return result;
        }

        /// <summary>
        /// 搬运工
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Content.Model.Stevedore> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With where and orderBy both empty and count 5, this produces "select top 5 * from
            // [Stevedore] where 1=1 order by id desc", which returns the five highest ids.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [Stevedore] where {1} order by {2}", count, where, orderBy);
            return Query<Content.Model.Stevedore>(sql).ToList();
        }

        /// <summary>
        /// 删除搬运工信息
        /// </summary>
        /// <param name="ids"></param>
        public bool Delete(string ids)
        {
            try
            {

                // Ids are split on commas and empty entries are dropped, so "a,,b" deletes a and
                // b.
                string[] list = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var id in list)
                {
                    // Remove catches its own failures and its result is ignored, so one failing id
                    // neither stops the loop nor changes the return value. A null ids makes Split
                    // throw, and that is reported as false.
                    Remove(id);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 通过搬运工Id 获取搬运工信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Content.Model.Stevedore GetById(string id)
        {
            // Returns null when no row has this id.
            return base.FirstOrDefault("SELECT * FROM [Stevedore] WHERE id=@0", id);
        }

        /// <summary>
        /// 通过搬运工账号 获取搬运工信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Content.Model.Stevedore GetByUser(string name)
        {
            // Matches the display name; if several rows share it, the first one returned wins.
            return base.FirstOrDefault("SELECT * FROM [Stevedore] WHERE name=@0", name);
        }



        /// <summary>
        /// 修改用户mobileid
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="mobileId"></param>
        public void SetMobileId(string userId, string mobileId)
        {
            try
            {
                // Any database error is replaced with a generic BybExecptionExt and the original
                // message is lost. An update that matches no row raises nothing.
                DbHelper.CurrentDb.Execute("update [Stevedore] set mobileId=@0 where id=@1", mobileId, userId);
            }
            catch
            {
                throw new BybExecptionExt("更新失败");
            }
        }


        /// <summary>
        /// 通过电话查找搬运工信息
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="userType"></param>
        /// <returns></returns>
        public Content.Model.Stevedore GetByTel(string tel, int userType)
        {
            // Phone numbers are looked up per type, so the same tel can exist once under each
            // type.
            return base.FirstOrDefault("SELECT * FROM [Stevedore] WHERE tel=@0 and type=@1", tel, userType);
        }


        /// <summary>
        /// 注册搬运工
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="pwd"></param>
        /// <param name="salt"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string Register(string tel, string pwd, string salt, UserType type, string userName = null)
        {
            // The duplicate check is per (tel, type) pair, so the same phone may register under a
            // different type.
            var temp = GetByTel(tel, (int)type);
            if (temp != null)
            {
                throw new BybExecptionExt("搬运工已注册");
            }
            var model = new Stevedore();
            model.tel = tel;
            model.salt = salt;
            model.pwd = pwd;
            model.type = (int)type;
            // The empty catch means that if tel is null, reading Length throws, name stays null
            // and registration still goes ahead.
            try
            {
                // Without a user name, the phone becomes the name. Values of 11 or more characters
                // are masked to the first 3 and last 3 characters, so "13812345678" becomes
                // "138***678". Shorter values are kept whole.
                if (string.IsNullOrEmpty(userName))
                {
                    model.name = tel;
                    if (model.name.Length >= 11)
                    {
                        model.name = model.name.Substring(0, 3) + "***" + model.name.Substring(model.name.Length - 3);
                    }
                }
                else
                {
                    model.name = userName;
                }
            }
            catch (Exception)
            {
            }


            // Sets the prompt to fill in basic details when the model has no status message and
            // its baseInfoStatus is 0.
            if ((model.baseInfoStatusMsg == null || string.IsNullOrWhiteSpace(model.baseInfoStatusMsg.Trim()))
                && model.baseInfoStatus == 0)
            {
                model.baseInfoStatusMsg = "请填写基本资料信息";
            }


            model.createTime = DateTime.Now;

            // Insert returns the new key, which is turned into a string so callers can pass it
            // straight to GetById.
            var id = base.Insert(model);

            return id.ToString();
        }

        /// <summary>
        /// 获取搬运工信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public Stevedore GetStevedoreInfo(string userid)
        {
            // Only the first correlation row is used; if the user has no correlation rows, the
            // result is null.
            var stevedCorrelationList = new StevedoreCorrelationService().GetStevedoreByUserId(userid);
            if (stevedCorrelationList != null && stevedCorrelationList.Any())
            {
                var id = stevedCorrelationList.FirstOrDefault().stevedoreId.ToString();
                return GetById(id);
            }
            return null;
        }

        /// <summary>
        /// 搬运工基本信息保存
        /// </summary>
        /// <param name="input"></param>
        /// <param name="userID"></param>
        public void UpdateBaseInfo(StevedoreBaseInfoInput input, string userID)
        {
            // The caller must be an existing business user; otherwise the request is rejected
            // before anything is read or created.
            var userInfo = AppService.UserBusinessService.GetById(userID);
            if (userInfo == null)
            {
                throw new BybExecptionExt("非法请求");
            }
            var model = new Stevedore();
            var stevedocCorrelation = new StevedoreCorrelationService().GetByUserId(userInfo.id.ToString());
            // If a link exists, that stevedore is loaded. Otherwise a stevedore is registered with
            // the user's tel, pwd and salt, then linked. Register throws if a Stevedore-type row
            // with that tel already exists without a link.
            if (stevedocCorrelation?.stevedoreId != null)
            {
                model = GetById(stevedocCorrelation.stevedoreId.ToString());
            }
            else
            {
                var stid = Register(userInfo.tel, userInfo.pwd, userInfo.salt, UserType.Stevedore);
                model = GetById(stid);
                bingStevedoreCorrelation(userInfo.id.ToString(), stid);
            }

            // A baseInfoStatus of 1 blocks resubmission, so approved details cannot be overwritten
            // here.
            if (model.baseInfoStatus == 1)
            {
                throw new BybExecptionExt("已经通过");
            }
            // This must run before the image fields are copied, so that URLs in the input are
            // already turned into picture ids.
            ValidaeDriverInfoInput(input);
            // The type is forced to 2, the value that GetDriverList, GetByWhere and
            // GetByWhereBondStatus filter on.
            model.type = 2;
            model.name = input.RealName;
            model.areaName = input.AreaName;
            model.city = input.City;
            model.idCard = input.IdCard;
            model.ImgHealthCard = input.ImgHealthCard;
            model.ImgIdCard = input.ImgIdCard;
            model.ImgIdCardInHand = input.ImgIdCardInHand;
            model.sex = (int)input.Sex;
            model.updateTime = DateTime.Now;
            // Every save resets the review state to pending with a waiting message, whatever the
            // previous status was, unless it was 1.
            model.baseInfoStatus = (int)ValidationResultEnum.PendingReview;
            model.baseInfoStatusMsg = "审核中,请耐心等待...";
            // The id-card check runs after the fields are copied, so it tests the new number
            // against every other type-2 row.
            VaildatStevedoreInfo(model);
            try
            {
                // A single Save is wrapped in a transaction. On failure it is aborted and the
                // error is rethrown with the original message appended.
                DbHelper.CurrentDb.BeginTransaction();

                DbHelper.CurrentDb.Save(model);

                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("保存搬运工认证信息失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 关联司机账号记录
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="stevedoreid"></param>
        void bingStevedoreCorrelation(string userid, string stevedoreid)
        {
            // Both ids go through ToGuid before the link row is saved.
            new StevedoreCorrelationService().Save(new Model.StevedoreCorrelation
            {
                stevedoreId = stevedoreid.ToGuid(),
                userId = userid.ToGuid()
            });
        }

        /// <summary>
        /// Only values that IsURL recognises are converted. Other values, such as an existing
        /// picture id, are left unchanged.
        /// </summary>
        void ValidaeDriverInfoInput(StevedoreBaseInfoInput input)
        {
            if (input.ImgHealthCard.IsURL())
            {
                input.ImgHealthCard = GetImgId(input.ImgHealthCard);
            }

            if (input.ImgIdCard.IsURL())
            {
                input.ImgIdCard = GetImgId(input.ImgIdCard);
            }

            if (input.ImgIdCardInHand.IsURL())
            {
                input.ImgIdCardInHand = GetImgId(input.ImgIdCardInHand);
            }
        }

        string GetImgId(string content)
        {
            var result = FormatContent(content);
            // Returns an empty string both when no path could be extracted and when no picture
            // matches the path.
            return (result == null ? "" : (new PictureService().GetPictureByPath(result)?.id.ToString())) ?? "";
        }

        /// <summary>
        /// Takes the text from "/upload" up to the last "?", or to the end if there is none. For
        /// example, ".../upload/a.jpg?v=1" gives "/upload/a.jpg".
        /// </summary>
        string FormatContent(string content)
        {
            try
            {
                int star = content.IndexOf("/upload");
                int len = content.LastIndexOf("?");
                if (len < 0) len = content.Length;
                // If "/upload" is missing, star is -1. If "?" comes before it, the length is
                // negative. Either way Substring throws, and the catch turns that into null.
                return content.Substring(star, len - star);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// 验证用户是否重复
        /// </summary>
        /// <param name="user"></param>
        void VaildatStevedoreInfo(Stevedore user)
        {
            // An empty id-card number skips the uniqueness check.
            if (!string.IsNullOrEmpty(user.idCard))
            {
                if (!GetByWhere("idCard", user.idCard, user.id))
                {
                    throw new BybExecptionExt(string.Format("已经存在身份证号为:{0} 的搬运工", user.idCard));
                }
            }
        }
        /// <summary>
        /// 通过字段查询
        /// </summary>
        /// <param name="field">字段名</param>
        /// <param name="content">字段值</param>
        /// <param name="id">id</param>
        /// <returns>不存在时返回true</returns>
        public bool GetByWhere(string field, string content, Guid id)
        {
            // Returns true when no other type-2 row, meaning one with a different id, holds this
            // value in the named column. The column name is formatted into the SQL text.
            var linq = string.Format("SELECT * FROM [Stevedore] WHERE {0} =@0 and type=2 and id !=@1", field);
            return FirstOrDefault(linq, content, id) == null ? true : false;
        }

        /// <summary>
        /// 通过字段查询
        /// </summary>
        /// <param name="field">字段名</param>
        /// <param name="content">字段值</param>
        /// <param name="id">id</param>
        /// <returns>不存在时返回true</returns>
        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            // Same test, but restricted to the row with this id. It is true when that row does not
            // already hold the value.
            var linq = string.Format("SELECT * FROM [Stevedore] WHERE {0} =@0 and type=2 and id =@1", field);
            return FirstOrDefault(linq, content, id) == null ? true : false;
        }
        /// <summary>
        /// 生成密码
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="salt"></param>
        /// <returns></returns>
        public string CreatePwd(string pwd, string salt)
        {
            // Empty input gives an empty string. Otherwise the password is DES-encrypted using the
            // row's salt.
            if (!string.IsNullOrEmpty(pwd) && pwd.Length > 0)
            {
                return DESEncrypt.Encrypt(pwd, salt);
            }
            return "";
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="pwd"></param>
        /// <param name="type"></param>
        public void ChangePwd(string tel, string pwd, int type)
        {
            // Precondition: a row with this tel and type exists. The existing salt is kept and
            // only pwd is replaced.
            var model = GetByTel(tel, type);
            model.pwd = CreatePwd(pwd, model.salt);
            Save(model);
        }


        /// <summary>
        /// An unknown id is ignored without error.
        /// </summary>
        public void Lock(string id, bool islock)
        {
            var model = GetById(id);
            if (model == null)
                return;

            model.isLock = islock;
            Save(model);
        }

        /// <summary>
        /// 搬运工领取优惠券
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="discountId"></param>
        public void GainDiscount(string userId, string discountId, string city)
        {
            new UserDiscountService().GainDiscount(userId, discountId, city, false);
        }

        object dataLock = new object();

        /// <summary>
        /// 依据父司机id获取子司机
        /// </summary>
        /// <param name="driverId"></param>
        /// <returns></returns>
        public List<Stevedore> GetSubUserList(string driverId)
        {
            // Returns the rows whose parentId is the given driver; the driver's own row is not
            // included.
            string where = " where parentId=@0";
            var list = Query<Stevedore>(where, driverId).ToList();
            return list;
        }

        /// <summary>
        /// 城市获取搬运工列表
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<Stevedore> GetUserListByCity(string city)
        {
            List<Stevedore> stevedoreList = new List<Stevedore>();
            if (!string.IsNullOrEmpty(city))
            {
                // Each comma-separated city is queried separately and empty segments are skipped.
                // Results are concatenated, so a row matching two cities appears twice.
                for (int i = 0, j = city.Split(',').Count(); i < j; i++)
                {
                    var index = city.Split(',')[i];
                    if (!string.IsNullOrEmpty(index))
                    {
                        // A row matches if the city in either its UserPoint or its DriverPoint
                        // record contains the segment.
                        var linq = "SELECT M.*,U.city,D.city FROM [UserPoint] AS U RIGHT JOIN [Stevedore] AS M ON U.userId =M.id  LEFT JOIN[DriverPoint] AS D ON D.userId = M.id WHERE D.city LIKE @0 OR U.city LIKE @0";
                        var list1 = Query<Stevedore>(linq, "%" + index + "%").ToList();
                        stevedoreList.AddRange(list1);
                    }
                }
            }
            return stevedoreList;
        }

        /// <summary>
        /// 车辆列表
        /// </summary>
        /// <param name="driverId"></param>
        /// <returns></returns>
        public List<Stevedore> GetCarList(string driverId)
        {
            // Unlike GetSubUserList, this also includes the driver's own row.
            string where = " where parentId=@0 or id=@0";
            var list = Query<Stevedore>(where, driverId).ToList();
            return list;
        }

        /// <summary>
        /// 设置保证金状态
        /// </summary>
        /// <param name="bondStatus"></param>
        /// <param name="bondStatusMsg"></param>
        /// <param name="bondTradeNo"></param>
        /// <param name="bondPayType"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool SetBondStatus(int bondStatus, string bondStatusMsg, string bondTradeNo, int bondPayType, string userId)
        {
            // Both the trade number and the id are required. The update runs only if this row does
            // not already hold that trade number, so a repeat call with the same number returns
            // false.
            if (!string.IsNullOrEmpty(bondTradeNo) && !string.IsNullOrEmpty(userId))
            {
                if (GetByWhereBondStatus("bondTradeNo", bondTradeNo, userId.ToGuid()))
                {
                    return DbHelper.CurrentDb.Execute("update [Stevedore] set bondStatus=@0,bondStatusMsg=@1,bondTradeNo=@2,bondPayType=@3 where id=@4", bondStatus, bondStatusMsg, bondTradeNo, bondPayType, userId) > 0 ? true : false;
                }
            }
            return false;
        }

        /// <summary>
        /// 检验提取所需保证金
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="bondTradeNo"></param>
        /// <returns></returns>
        public bool ValidaePostAccountInfo(string userId, string bondTradeNo)
        {
            var exists = GetByWhereBondStatus("bondTradeNo", bondTradeNo, userId.ToGuid());
            // True when there is no BargainLog entry for this user and trade number, or when the
            // stevedore row does not hold that trade number.
            return (DbHelper.CurrentDb.ExecuteScalar<int>("SELECT COUNT(*) FROM [BargainLog] WHERE userid =@0 AND bargainNo =@1", userId, bondTradeNo) == 0 || exists) ? true : false;
        }

        /// <summary>
        /// 修改工程师保证金状态
        /// </summary>
        /// <param name="bondStatus"></param>
        /// <param name="userId"></param>
        public void SetBondStatus(int bondStatus, string userId)
        {
            // Writes a fixed status message and returns nothing, so the caller cannot tell whether
            // a row matched.
            DbHelper.CurrentDb.Execute("update [Stevedore] set bondStatus=@0,bondStatusMsg='申请提取保证金' where id=@1", bondStatus, userId);
        }

        /// <summary>
        /// 获取所有手机号
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllTels(int userType)
        {
            try
            {
                // Type 1 reads from userShipper and type 2 from userBusiness, both limited to
                // unlocked rows and with duplicates removed. Any other type, or any error, returns
                // null.
                if (userType == 1)
                {
                    var sq2l = (@"select tel from [userShipper] where  isLock=0 ");
                    var list = DbHelper.CurrentDb.Query<string>(sq2l, userType).ToList();
                    return list.Distinct().ToList();
                }
                else if (userType == 2)
                {
                    var sq21l = (@"select tel from [userBusiness] where isLock=0 ");
                    var list = DbHelper.CurrentDb.Query<string>(sq21l).ToList();
                    return list.Distinct().ToList();
                }
            }
            catch { }
            return null;
        }
    }
}
