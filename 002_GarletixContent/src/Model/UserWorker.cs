/*
 * Holds a worker's full profile in one flat row: identity and credential strings, image paths,
 * work and audit states, balances, order and rating statistics, and optional links to third-party
 * accounts and a company. Every member is an auto-property with no logic, so keeping related
 * fields consistent rests with whoever writes them.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    [Serializable]
    [TableNameAttribute("UserWorker")]
    [PrimaryKeyAttribute("Id")]
    public class UserWorker
    {
        public int buyVipCount { get; set; }
        public int expireDays { get; set; }
        public System.Guid id { get; set; }
        public string name { get; set; }
        public string tel { get; set; }
        /// <summary>
        /// pwd, withdrawPwd and salt are plain strings; nothing in this class derives one from
        /// another or checks them.
        /// </summary>
        public string pwd { get; set; }
        public string withdrawPwd { get; set; }
        public string salt { get; set; }
        public string avatar { get; set; }
        public int floatStatus { get; set; }
        public string areaName { get; set; }
        public string city { get; set; }
        public int workStatus { get; set; }
        public decimal trainScore { get; set; }
        public int acceptOrderType { get; set; }
        public int sex { get; set; }
        /// <summary>
        /// Several states pair an int code with a message string, such as status with statusMsg,
        /// bondStatus with bondStatusMsg and trainStatus with trainStatusMsg. The class does not
        /// keep either half of a pair in step with the other.
        /// </summary>
        public int status { get; set; }
        public int baseInfoStatus { get; set; }
        public int clothesStatus { get; set; }
        public int bondStatus { get; set; }
        public int firstSnap { get; set; }
        public int trainStatus { get; set; }
        public string baseInfoStatusMsg { get; set; }
        public string bondStatusMsg { get; set; }
        public string trainStatusMsg { get; set; }
        public string statusMsg { get; set; }
        /// <summary>
        /// bondTradeNo and bondPayType mirror SettledTradeNo and SettledPayType further down, and
        /// each pair is set on its own.
        /// </summary>
        public string bondTradeNo { get; set; }
        public int bondPayType { get; set; }
        public System.DateTime createTime { get; set; }
        public string idCard { get; set; }
        public string imgIdCard1 { get; set; }
        public string imgIdCard2 { get; set; }
        public string imgIdCardBack { get; set; }
        public string imgIdCardBackInHand { get; set; }
        public string imgBaoxian { get; set; }
        public string mobileId { get; set; }
        /// <summary>
        /// The three balance fields and the three amount fields are independent setters, so the
        /// total value is not forced to equal the on value plus the off value.
        /// </summary>
        public decimal totalBalance { get; set; }
        public decimal onBalance { get; set; }
        public decimal offBalance { get; set; }
        public decimal totalAmount { get; set; }
        public decimal onAmount { get; set; }
        public decimal offAmount { get; set; }
        /// <summary>
        /// updateTime, schoolTime, birthDay and HeartWorkTime are nullable and can be null, while
        /// createTime defaults to DateTime.MinValue if never set.
        /// </summary>
        public Nullable<System.DateTime> updateTime { get; set; }
        public bool isBlock { get; set; }
        public string uniqCode { get; set; }
        /// <summary>
        /// The third-party ids are nullable Guids, so null means there is no link, a case distinct
        /// from Guid.Empty.
        /// </summary>
        public Nullable<System.Guid> thirdPartyIdWx { get; set; }
        public Nullable<System.Guid> thirdPartyIdZfb { get; set; }
        public int auditFaildType { get; set; }
        public int hasAnswerWj { get; set; }
        public string ImgIdCardInHand { get; set; }
        public string ImgHealthCard { get; set; }
        public int trainStatusWorker { get; set; }
        public string trainStatusWorkerMsg { get; set; }
        public int userLevel { get; set; }
        public bool isVIPUser { get; set; }
        public int isCompany { get; set; }
        public int isForever { get; set; }
        public int isCanWithdraw { get; set; }
        public int canSnap { get; set; }
        public int isSafe { get; set; }
        /// <summary>
        /// CompanyId is nullable and stands apart from the int isCompany flag above; neither is
        /// checked against the other.
        /// </summary>
        public Nullable<System.Guid> CompanyId { get; set; }
        public Nullable<System.DateTime> HeartWorkTime { get; set; }
        public int workerType { get; set; }
        public int FreeSnapCount { get; set; }
        public int SuggestCount { get; set; }
        public int ViolationCount { get; set; }
        public int TsCount { get; set; }
        public int SettledStatus { get; set; }
        public int WorkerQuality { get; set; }
        public string SettledStatusMsg { get; set; }
        public string SettledTradeNo { get; set; }
        public int SettledPayType { get; set; }
        public Nullable<System.DateTime> schoolTime { get; set; }
        /// <summary>
        /// Scores and rates such as serviceScore, snapRate and completeRate are decimals with no
        /// range enforced here.
        /// </summary>
        public decimal serviceScore { get; set; }
        public decimal monthSalary { get; set; }
        public decimal monthFiveStarRate { get; set; }
        public int monthOrderCount { get; set; }
        public int totalOrderCount { get; set; }
        public decimal yearServiceScore { get; set; }
        public decimal yearSalary { get; set; }
        public decimal yearFiveStarRate { get; set; }
        public decimal snapRate { get; set; }
        public Nullable<System.DateTime> birthDay { get; set; }
        public string openid_wx { get; set; }
        public int totalSnapCount { get; set; }
        public decimal completeRate { get; set; }
        public string Ip { get; set; }
        public decimal monthcompleteRate { get; set; }
        public string FaceImg { get; set; }
        /// <summary>
        /// DepositStatus and DepositBalance are nullable, so arithmetic or comparisons on them need
        /// a null check or a default first.
        /// </summary>
        public Nullable<int> DepositStatus { get; set; }
        public Nullable<decimal> DepositBalance { get; set; }
        public string DepositStatusMsg { get; set; }
    }
}
