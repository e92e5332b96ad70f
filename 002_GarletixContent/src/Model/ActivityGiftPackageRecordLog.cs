using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Garletix.Common;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    #region 表模型


    /// <summary>
    /// Log row tying one user to one gift package setting. The TableName and PrimaryKey attributes
    /// bind the class to a table and its key column, so the strings must match the database
    /// exactly. Because the class is [Serializable], binary serialization stores the auto-property
    /// backing fields, whose names follow the property names. Renaming a property therefore breaks
    /// any copy serialized earlier.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivityGiftPackageRecordLog")]
    [PrimaryKeyAttribute("Id")]
    public class ActivityGiftPackageRecordLog
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// ActivityGiftPackageSettingId
        /// </summary>
        public Guid activityGiftPackageSettingId { set; get; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// createTime is a non-nullable DateTime, so an instance that never sets it carries
        /// DateTime.MinValue. If the column is SQL datetime, that value is below its range and a
        /// write through SqlClient fails.
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
    }
    /// <summary>
    /// Gift package definition. activityCorrelationSettingId holds a Guid link to another setting.
    /// areas and intervalDays are kept as raw values, with no parsing or bounds checked here.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivityGiftPackageSetting")]
    [PrimaryKeyAttribute("Id")]
    public class ActivityGiftPackageSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// name
        /// </summary>
        public string name { set; get; }
        /// <summary>
        /// code
        /// </summary>
        public string code { set; get; }
        /// <summary>
        /// ActivityCorrelationSettingId
        /// </summary>
        public Guid activityCorrelationSettingId { set; get; }
        /// <summary>
        /// areas
        /// </summary>
        public string areas { set; get; }
        /// <summary>
        /// intervalDays
        /// </summary>
        public int intervalDays { set; get; }
        /// <summary>
        /// createTime has no default beyond DateTime.MinValue; callers must assign it before the
        /// row is written.
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
    }
    /// <summary>
    /// Exchange amount option belonging to one exchange setting through activityExchangeSettingId.
    /// amount is decimal, so money values keep exact cents.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivityExchangeAmountSetting")]
    [PrimaryKeyAttribute("Id")]
    public class ActivityExchangeAmountSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// amount
        /// </summary>
        public decimal amount { set; get; }
        /// <summary>
        /// ActivityExchangeSettingId
        /// </summary>
        public Guid activityExchangeSettingId { set; get; }
        /// <summary>
        /// isMarkWx
        /// </summary>
        public bool isMarkWx { set; get; }
        /// <summary>
        /// createTime
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
    }
    /// <summary>
    /// Spend-and-discount threshold tied to one gift package. Nothing here checks that
    /// discountAmount is below totalAmount. Any such rule has to be kept by the code that fills the
    /// row.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivityManJianSetting")]
    [PrimaryKeyAttribute("Id")]
    public class ActivityManJianSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// discountAmount
        /// </summary>
        public decimal discountAmount { set; get; }
        /// <summary>
        /// totalAmount
        /// </summary>
        public decimal totalAmount { set; get; }
        /// <summary>
        /// updateTime
        /// </summary>
        public System.DateTime updateTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Unlike its neighbours, this link property starts with a capital letter, and the matching
        /// column is bound by this exact name. Changing its case changes the serialized field name
        /// too.
        /// </summary>
        public Guid ActivityGiftPackageSettingId { get; set; }
    }
    /// <summary>
    /// Row recording that a user took part in a share activity.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivityShareCorrelation")]
    [PrimaryKeyAttribute("Id")]
    public class ActivityShareCorrelation
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// Links to the share activity. It is a non-nullable Guid, so an unset link is Guid.Empty
        /// rather than null.
        /// </summary>
        public Guid ActivityShareId { get; set; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// Set explicitly; the default DateTime.MinValue is not a meaningful time.
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
    }
    /// <summary>
    /// Prize amount option within a sweepstakes setting. count is a plain int with no lower bound,
    /// so zero or negative values are not rejected here.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivitySweepstakesAmountSetting")]
    [PrimaryKeyAttribute("Id")]
    public class ActivitySweepstakesAmountSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// amount
        /// </summary>
        public decimal amount { set; get; }
        /// <summary>
        /// activitySweepstakesSettingId
        /// </summary>
        public Guid ActivitySweepstakesSettingId { set; get; }
        /// <summary>
        /// isMarkWx
        /// </summary>
        public bool isMarkWx { set; get; }
        /// <summary>
        /// createTime
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// count
        /// </summary>
        public int count { set; get; }
    }
    /// <summary>
    /// Weight of one item inside a sweepstakes.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivitySweepstakesDetailSettings")]
    [PrimaryKeyAttribute("Id")]
    public class ActivitySweepstakesDetailSettings
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// The sweepstakes this detail row belongs to.
        /// </summary>
        public Guid activitySweepstakesSettingsId { get; set; }
        /// <summary>
        /// The item being weighted. Any uniqueness of the settings-and-item pair is not enforced by
        /// this class.
        /// </summary>
        public Guid activitySweepstakesSettingsItemId { get; set; }
        /// <summary>
        /// ratio is decimal, and nothing here constrains its range or requires the ratios of one
        /// sweepstakes to add up to a total.
        /// </summary>
        public decimal ratio { get; set; }
        public string remorks { get; set; }
    }
    /// <summary>
    /// Discount prize for a sweepstakes, with a cap in maxDiscountAmount.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivitySweepstakesDiscuntSetting")]
    [PrimaryKeyAttribute("Id")]
    public class ActivitySweepstakesDiscuntSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// discount
        /// </summary>
        public decimal discount { set; get; }
        /// <summary>
        /// maxDiscountAmount
        /// </summary>
        public decimal maxDiscountAmount { set; get; }
        /// <summary>
        /// A Guid reference typed as a Guid even though the name reads like a type code. It is kept
        /// under this exact name because it binds to its column.
        /// </summary>
        public Guid cartype { get; set; }
        /// <summary>
        /// Plain int count with no bound enforced here.
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// Nullable start of the validity window. null leaves this end of the window open in
        /// storage, and readers must handle it.
        /// </summary>
        public DateTime? startTime { get; set; }
        /// <summary>
        /// Nullable end of the window. No check here keeps endTime after startTime.
        /// </summary>
        public DateTime? endTime { get; set; }
        /// <summary>
        /// updateTime
        /// </summary>
        public System.DateTime updateTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Owning sweepstakes setting, with a capitalised name like the other link properties.
        /// </summary>
        public Guid ActivitySweepstakesSettingId { get; set; }
    }
    /// <summary>
    /// Spend-and-discount prize for a sweepstakes, with the same fields as the gift package variant
    /// plus a count.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivitySweepstakesManJianSetting")]
    [PrimaryKeyAttribute("Id")]
    public class ActivitySweepstakesManJianSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// discountAmount
        /// </summary>
        public decimal discountAmount { set; get; }
        /// <summary>
        /// totalAmount
        /// </summary>
        public decimal totalAmount { set; get; }
        /// <summary>
        /// updateTime
        /// </summary>
        public System.DateTime updateTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Owning sweepstakes setting. A non-nullable Guid, so Guid.Empty stands for unset.
        /// </summary>
        public Guid ActivitySweepstakesSettingId { get; set; }
        /// <summary>
        /// count
        /// </summary>
        public int count { set; get; }
    }
    /// <summary>
    /// Material prize for a sweepstakes.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivitySweepstakesMaterialSetting")]
    [PrimaryKeyAttribute("Id")]
    public class ActivitySweepstakesMaterialSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// name
        /// </summary>
        public string name { set; get; }
        /// <summary>
        /// code
        /// </summary>
        public string code { set; get; }
        /// <summary>
        /// count and maxCount are independent ints. Nothing here keeps count at or below maxCount.
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// Upper limit paired with count, enforced only by callers, if at all.
        /// </summary>
        public int maxCount { get; set; }
        /// <summary>
        /// intervalDays is stored as an int with no unit conversion.
        /// </summary>
        public int intervalDays { get; set; }
        /// <summary>
        /// ActivitySweepstakesSettingId
        /// </summary>
        public Guid ActivitySweepstakesSettingId { set; get; }
        /// <summary>
        /// createTime
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
    }
    /// <summary>
    /// Log of a user's sweepstakes entry and whether it was exchanged.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivitySweepstakesRecordLog")]
    [PrimaryKeyAttribute("Id")]
    public class ActivitySweepstakesRecordLog
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// The sweepstakes the entry belongs to.
        /// </summary>
        public Guid ActivitySweepstakesId { get; set; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// Time the entry was logged. It is set separately from exchageTime.
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Non-nullable, so an entry that is not yet exchanged still holds a DateTime value,
        /// DateTime.MinValue by default. Read it together with isExchange rather than on its own.
        /// </summary>
        public DateTime exchageTime { get; set; }
        /// <summary>
        /// Exchange flag. Defaults to false on a new instance.
        /// </summary>
        public bool isExchange { get; set; }
    }
    /// <summary>
    /// Sweepstakes definition.
    /// </summary>
    [Serializable]
    [TableNameAttribute("ActivitySweepstakesSettings")]
    [PrimaryKeyAttribute("Id")]
    public class ActivitySweepstakesSettings
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// name
        /// </summary>
        public string name { set; get; }
        /// <summary>
        /// code
        /// </summary>
        public string code { set; get; }
        /// <summary>
        /// Link stored as a raw string, with no format checked here.
        /// </summary>
        public string link { get; set; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// intervalDays is a plain int, so zero and negative values pass through unchanged.
        /// </summary>
        public int intervalDays { get; set; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Creation time, assigned by the caller.
        /// </summary>
        public System.DateTime createTime { get; set; }
    }
    /// <summary>
    /// Score snapshot used when ranking a grab of an order. The total score and each component
    /// score are stored side by side. This class does not derive score from the components, so the
    /// two can drift apart if only one side is updated.
    /// </summary>
    [Serializable]
    [TableNameAttribute("SnapOrderTbl")]
    [PrimaryKeyAttribute("Id")]
    public class SnapOrderTbl
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// OrderNo
        /// </summary>
        public string orderNo { set; get; }
        /// <summary>
        /// usertype
        /// </summary>
        public int usertype { set; get; }
        /// <summary>
        /// BusinessId
        /// </summary>
        public Guid businessId { set; get; }
        /// <summary>
        /// Distance
        /// </summary>
        public decimal distance { set; get; }
        /// <summary>
        /// NotSnapDays
        /// </summary>
        public decimal notSnapDays { set; get; }
        /// <summary>
        /// CpOrderNum
        /// </summary>
        public int cpOrderNum { set; get; }
        /// <summary>
        /// 取消订单数量
        /// </summary>
        public int cancelOrderNum { set; get; }
        /// <summary>
        /// Integer quality value, unlike the decimal score fields.
        /// </summary>
        public int driverQuality { get; set; }
        /// <summary>
        /// Score
        /// </summary>
        public decimal score { set; get; }
        /// <summary>
        /// Remark
        /// </summary>
        public string remark { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// Longitude kept as decimal. The column precision limits how many places survive a round
        /// trip.
        /// </summary>
        public decimal snapLng { get; set; }
        /// <summary>
        /// Latitude, with the same precision note as snapLng.
        /// </summary>
        public decimal snapLat { get; set; }
        /// <summary>
        /// 活跃分数
        /// </summary>
        public decimal huoyueScore { get; set; }
        /// <summary>
        /// 里程分数
        /// </summary>
        public decimal distanceScore { get; set; }
        /// <summary>
        /// 完成分数
        /// </summary>
        public decimal finishScore { get; set; }
        /// <summary>
        /// 5星分数
        /// </summary>
        public decimal fiveStarScore { get; set; }
        /// <summary>
        /// 衣着分数
        /// </summary>
        public decimal clothesScore { get; set; }
        /// <summary>
        /// 价值观分数
        /// </summary>
        public decimal friendScore { get; set; }
        /// <summary>
        /// 安全分数
        /// </summary>
        public decimal safeScore { get; set; }
        /// <summary>
        /// 学习分数
        /// </summary>
        public decimal studyScore { get; set; }
        /// <summary>
        /// VIP分数
        /// </summary>
        public decimal vipScore { get; set; }
        /// <summary>
        /// 有货分数
        /// </summary>
        public decimal yhScore { get; set; }
        /// <summary>
        /// Component score without a comment in the surrounding code. Like the others, it is not
        /// folded into score here.
        /// </summary>
        public decimal recommendScore { get; set; }
    }
    /// <summary>
    /// Floor price row. Note the PascalCase property names, unlike most records in this file.
    /// </summary>
    [Serializable]
    [TableNameAttribute("Floortbl")]
    [PrimaryKeyAttribute("Id")]
    public class Floortbl
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid Id { set; get; }
        /// <summary>
        /// FloorIntro
        /// </summary>
        public string FloorIntro { set; get; }
        /// <summary>
        /// FloorNum
        /// </summary>
        public int FloorNum { set; get; }
        /// <summary>
        /// FloorPrice
        /// </summary>
        public decimal FloorPrice { set; get; }
        /// <summary>
        /// Remark
        /// </summary>
        public string Remark { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime CreateTime { get; set; }
    }
    /// <summary>
    /// App download tracking row.
    /// </summary>
    [Serializable]
    [TableNameAttribute("DownloadRecord")]
    [PrimaryKeyAttribute("Id")]
    public class DownloadRecord
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid Id { set; get; }
        /// <summary>
        /// AppId
        /// </summary>
        public string AppId { set; get; }
        /// <summary>
        /// Idfa
        /// </summary>
        public string Idfa { set; get; }
        /// <summary>
        /// Source
        /// </summary>
        public string Source { set; get; }
        /// <summary>
        /// Keywords
        /// </summary>
        public string Keywords { set; get; }
        /// <summary>
        /// Usertype
        /// </summary>
        public int Usertype { set; get; }
        /// <summary>
        /// Client
        /// </summary>
        public int Client { set; get; }
        /// <summary>
        /// Remark
        /// </summary>
        public string Remark { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime CreateTime { get; set; }
    }
    /// <summary>
    /// Bulk order record. finishTime, payTime, serviceTime and the other nullable times are null
    /// until the event happens. The non-nullable times default to DateTime.MinValue if left unset.
    /// </summary>
    [Serializable]
    [TableNameAttribute("LargeOrder")]
    [PrimaryKeyAttribute("Id")]
    public class LargeOrder
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// OrderNo
        /// </summary>
        public string orderNo { set; get; }
        /// <summary>
        /// TotalDistance
        /// </summary>
        public decimal totalDistance { set; get; }
        /// <summary>
        /// BusinessDistance
        /// </summary>
        public decimal businessDistance { set; get; }
        /// <summary>
        /// TotalAmount
        /// </summary>
        public decimal totalAmount { set; get; }
        /// <summary>
        /// PayAmount
        /// </summary>
        public decimal payAmount { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// FinishTime
        /// </summary>
        public Nullable<System.DateTime> finishTime { get; set; }
        /// <summary>
        /// PayState
        /// </summary>
        public int isPay { set; get; }
        /// <summary>
        /// BookType
        /// </summary>
        public int bookType { set; get; }
        /// <summary>
        /// BookTime
        /// </summary>
        public System.DateTime bookTime { get; set; }
        /// <summary>
        /// AreaName
        /// </summary>
        public string areaName { set; get; }
        /// <summary>
        /// ShipperName
        /// </summary>
        public string shipperName { set; get; }
        /// <summary>
        /// BusinessName
        /// </summary>
        public string businessName { set; get; }
        /// <summary>
        /// Remark
        /// </summary>
        public string remark { set; get; }
        /// <summary>
        /// StartAddress
        /// </summary>
        public string startAddress { set; get; }
        /// <summary>
        /// ShipperTel
        /// </summary>
        public string shipperTel { set; get; }
        /// <summary>
        /// BusinessTel
        /// </summary>
        public string businessTel { set; get; }

        /// <summary>
        /// IsInvoice
        /// </summary>
        public bool isInvoice { set; get; }
        /// <summary>
        /// Order position as decimal longitude.
        /// </summary>
        public decimal lng { get; set; }
        /// <summary>
        /// Order position as decimal latitude.
        /// </summary>
        public decimal lat { get; set; }
        /// <summary>
        /// PayType
        /// </summary>
        public int payType { set; get; }
        /// <summary>
        /// TransNo
        /// </summary>
        public string transNo { set; get; }
        /// <summary>
        /// payTime
        /// </summary>
        public Nullable<System.DateTime> payTime { get; set; }
        /// <summary>
        /// cancelStatus, TerminalType and OrderTypes are plain ints whose codes are not defined in
        /// this file.
        /// </summary>
        public int cancelStatus { get; set; }
        /// <summary>
        /// Capitalised name, bound to its column as spelled.
        /// </summary>
        public int TerminalType { get; set; }
        /// <summary>
        /// Free-text note kept with the status fields.
        /// </summary>
        public string changeStatusNote { get; set; }
        /// <summary>
        /// Null until the order is grabbed.
        /// </summary>
        public Nullable<System.DateTime> SnapOrderTime { get; set; }
        /// <summary>
        /// Free text, and may be null.
        /// </summary>
        public string CancelRemarks { get; set; }
        /// <summary>
        /// Nullable departure time.
        /// </summary>
        public Nullable<System.DateTime> departureTime { get; set; }
        /// <summary>
        /// Int order type code. Its values are not listed here.
        /// </summary>
        public int OrderTypes { get; set; }
        /// <summary>
        /// The address list is marked [Ignore], so it is set apart from the column properties.
        /// Because the class is [Serializable], the list still travels with binary-serialized
        /// copies.
        /// </summary>
        [Ignore]
        public List<OrderItem> Addresses { get; set; }
        /// <summary>
        /// 是否需要人工报价
        /// </summary>
        public int needManual { get; set; }
        /// <summary>
        /// 当前搬运工数量
        /// </summary>
        public int CanServicesPeopleCount { get; set; }
        /// <summary>
        /// 人工报价价格
        /// </summary>
        public decimal manualPrice { get; set; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 运费
        /// </summary>
        public decimal freight { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string carNo { get; set; }
        /// <summary>
        /// 服务时间
        /// </summary>
        public Nullable<System.DateTime> serviceTime { get; set; }
        /// <summary>
        /// 服务完成时间
        /// </summary>
        public Nullable<System.DateTime> serviceCompletedTime { get; set; }
        /// <summary>
        /// 当前订单服务车辆数
        /// </summary>
        public int CarCount { get; set; }
    }
    /// <summary>
    /// Record of a delivery to a worker, with recipient, size and item details.
    /// </summary>
    [Serializable]
    [TableNameAttribute("GongfuRecord")]
    [PrimaryKeyAttribute("Id")]
    public class GongfuRecord
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid Id { set; get; }
        /// <summary>
        /// UserType
        /// </summary>
        public int UserType { set; get; }
        /// <summary>
        /// BusinessId
        /// </summary>
        public Guid BusinessId { set; get; }
        /// <summary>
        /// ReceiveName
        /// </summary>
        public string ReceiveName { set; get; }
        /// <summary>
        /// DetailAddr
        /// </summary>
        public string DetailAddr { set; get; }
        /// <summary>
        /// OrderNo
        /// </summary>
        public string OrderNo { set; get; }
        /// <summary>
        /// ReceiveTel
        /// </summary>
        public string ReceiveTel { set; get; }
        /// <summary>
        /// DressSize
        /// </summary>
        public string DressSize { set; get; }
        /// <summary>
        /// Remark
        /// </summary>
        public string Remark { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime CreateTime { get; set; }
        /// <summary>
        /// Item fields added in lower camel case, unlike the PascalCase fields above.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Int count with no bound enforced here.
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// SKU stored as a string.
        /// </summary>
        public string sku { get; set; }
        /// <summary>
        /// Int type code, not defined in this file.
        /// </summary>
        public int getType { get; set; }
    }


    /// <summary>
    /// Payment log for a worker membership purchase.
    /// </summary>
    [Serializable]
    [TableNameAttribute("WorkerVIPAccountLog")]
    [PrimaryKeyAttribute("Id")]
    public class WorkerVIPAccountLog
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// amount
        /// </summary>
        public decimal amount { set; get; }
        /// <summary>
        /// orderTradeNo
        /// </summary>
        public string orderTradeNo { set; get; }
        /// <summary>
        /// userVIPSettingCorrelationId
        /// </summary>
        public Guid userVIPSettingCorrelationId { set; get; }
        /// <summary>
        /// type
        /// </summary>
        public int type { set; get; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// city
        /// </summary>
        public string city { set; get; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Must be assigned by the caller.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// Int pay type code.
        /// </summary>
        public int payType { get; set; }
        /// <summary>
        /// Invoice flag. Defaults to false.
        /// </summary>
        public bool isInvoice { get; set; }
    }
    /// <summary>
    /// Membership package definition.
    /// </summary>
    [Serializable]
    [TableNameAttribute("WorkerVIPGroupSetting")]
    [PrimaryKeyAttribute("Id")]
    public class WorkerVIPGroupSetting
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// name
        /// </summary>
        public string name { set; get; }
        /// <summary>
        /// uniqCodeId
        /// </summary>
        public Guid? uniqCodeId { set; get; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Creation time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// amount and discountAmount are independent decimals. No rule here links one to the other.
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// Discount kept next to amount.
        /// </summary>
        public decimal discountAmount { get; set; }
        /// <summary>
        /// Length of service in whole days, as an int. Contrast
        /// WorkerVIPSettingCorrelation.serviceDays, which is a decimal.
        /// </summary>
        public int serviceDay { get; set; }
        /// <summary>
        /// recommendType, isShowPackageDetail and userGroup are int codes with no values defined in
        /// this file.
        /// </summary>
        public int recommendType { get; set; }
        /// <summary>
        /// Image reference as a string.
        /// </summary>
        public string introPic { get; set; }
        /// <summary>
        /// Free-text package detail.
        /// </summary>
        public string packageDetail { get; set; }
        /// <summary>
        /// Int flag.
        /// </summary>
        public int isShowPackageDetail { get; set; }
        /// <summary>
        /// Free-text remark.
        /// </summary>
        public string addOrderRemark { get; set; }
        /// <summary>
        /// Int group code.
        /// </summary>
        public int userGroup { get; set; }
    }
    /// <summary>
    /// Links a membership package to a worker type and an area.
    /// </summary>
    [Serializable]
    [TableNameAttribute("WorkerVIPGroupSettingCorrelation")]
    [PrimaryKeyAttribute("Id")]
    public class WorkerVIPGroupSettingCorrelation
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// userVIPGroupSettingId
        /// </summary>
        public Guid userVIPGroupSettingId { set; get; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Worker type link, as a non-nullable Guid.
        /// </summary>
        public Guid workerTypeId { get; set; }
        /// <summary>
        /// Area stored as a string, not a Guid, so joins against Guid area keys need a conversion.
        /// </summary>
        public string areaId { get; set; }
    }
    /// <summary>
    /// A user's active membership period.
    /// </summary>
    [Serializable]
    [TableNameAttribute("WorkerVIPSettingCorrelation")]
    [PrimaryKeyAttribute("Id")]
    public class WorkerVIPSettingCorrelation
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// userVIPGroupSettingId
        /// </summary>
        public Guid userVIPGroupSettingId { set; get; }
        /// <summary>
        /// startTime
        /// </summary>
        public DateTime startTime { set; get; }
        /// <summary>
        /// endTime
        /// </summary>
        public DateTime endTime { set; get; }
        /// <summary>
        /// serviceDays
        /// </summary>
        public decimal serviceDays { set; get; }
        /// <summary>
        /// Creation time, separate from the period bounds.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// Amount paid, stored with the period. Nothing here ties it to the package amount.
        /// </summary>
        public decimal amount { get; set; }
    }
    /// <summary>
    /// 搬运工师傅搬运数量排行榜
    /// </summary>
    [Serializable]
    [TableNameAttribute("WorkerRanking")]
    [PrimaryKeyAttribute("Id")]
    public class WorkerRanking
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// Ranked worker.
        /// </summary>
        public Guid WorkerId { get; set; }
        /// <summary>
        /// Name copied into the row, so later renames are not reflected in it.
        /// </summary>
        public string WorkerName { get; set; }
        /// <summary>
        /// Finished order count for the period.
        /// </summary>
        public int finishOrderCount { get; set; }
        /// <summary>
        /// Five-star order count. Nothing here checks that it stays at or below finishOrderCount.
        /// </summary>
        public int fiveStarOrderCount { get; set; }
        /// <summary>
        /// Earnings for the period, as a decimal.
        /// </summary>
        public decimal orderSalary { get; set; }
        /// <summary>
        /// The period is split across yearDate, monthDate, dayDate and season as separate ints, so
        /// readers must pick the fields that match the ranking granularity.
        /// </summary>
        public int yearDate { get; set; }
        /// <summary>
        /// Month part of the period.
        /// </summary>
        public int monthDate { get; set; }
        /// <summary>
        /// Day part of the period.
        /// </summary>
        public int dayDate { get; set; }
        /// <summary>
        /// Area name as free text.
        /// </summary>
        public string areaName { get; set; }
        /// <summary>
        /// Season as an int.
        /// </summary>
        public int season { get; set; }
        /// <summary>
        /// Insert time of the ranking row.
        /// </summary>
        public DateTime insertTime { get; set; }
        /// <summary>
        /// Free-text remark.
        /// </summary>
        public string remorks { get; set; }
    }
    /// <summary>
    /// Tab_PartnerOrder
    /// </summary>
    [Serializable]
    [TableNameAttribute("PartnerOrder")]
    [PrimaryKeyAttribute("Id")]
    public class PartnerOrder
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// OrderNo
        /// </summary>
        public string orderNo { set; get; }
        /// <summary>
        /// PayAmount
        /// </summary>
        public decimal payAmount { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// AreaName
        /// </summary>
        public string areaName { set; get; }

        /// <summary>
        /// PartnerName
        /// </summary>
        public string partnerName { set; get; }
        /// <summary>
        /// OrderTypes
        /// 7:常规订单
        /// </summary>
        public int OrderTypes { set; get; }
        /// <summary>
        /// IsWorkerOrder
        /// </summary>
        public int isWorkerOrder { set; get; }
        /// <summary>
        /// Parent partner who earns parentBonus. SumBonus is stored, not computed from parentBonus
        /// and grandpaBonus here, so the three values can disagree.
        /// </summary>
        public Guid ParentId { set; get; }
        /// <summary>
        /// GrandpaId
        /// </summary>
        public Guid GrandpaId { set; get; }
        /// <summary>
        /// SumBonus
        /// </summary>
        public decimal SumBonus { set; get; }
        /// <summary>
        /// parentBonus
        /// </summary>
        public decimal parentBonus { set; get; }
        /// <summary>
        /// grandpaBonus
        /// </summary>
        public decimal grandpaBonus { set; get; }
        /// <summary>
        /// PartnerId
        /// </summary>
        public Guid partnerId { set; get; }
    }
    /// <summary>
    /// Partner account. Passwords, salt, balances and bank details are all plain string or decimal
    /// properties. Because the class is [Serializable], all of them are included in any
    /// binary-serialized copy.
    /// </summary>
    [Serializable]
    [TableNameAttribute("UserPartner")]
    [PrimaryKeyAttribute("Id")]
    public class UserPartner
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// name
        /// </summary>
        public string name { set; get; }
        /// <summary>
        /// tel
        /// </summary>
        public string tel { set; get; }
        /// <summary>
        /// pwd
        /// </summary>
        public string pwd { set; get; }
        /// <summary>
        /// Stored alongside pwd and payPwd as a separate string.
        /// </summary>
        public string withdrawPwd { get; set; }
        /// <summary>
        /// salt
        /// </summary>
        public string salt { set; get; }
        /// <summary>
        /// avatar
        /// </summary>
        public string avatar { set; get; }
        /// <summary>
        /// areaName
        /// </summary>
        public string areaName { set; get; }
        /// <summary>
        /// city
        /// </summary>
        public string city { set; get; }
        /// <summary>
        /// sex
        /// </summary>
        public int sex { set; get; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// Account creation time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// Non-nullable, so a partner without an invite time still carries DateTime.MinValue.
        /// </summary>
        public DateTime serviceInviteTime { get; set; }
        /// <summary>
        /// isOldUser
        /// </summary>
        public int isOldUser { set; get; }
        /// <summary>
        /// mobileId
        /// </summary>
        public string mobileId { set; get; }
        /// <summary>
        /// 锁定
        /// </summary>
        public bool isLock { set; get; }
        /// <summary>
        /// totalBalance
        /// </summary>
        public decimal totalBalance { set; get; }
        /// <summary>
        /// onBalance
        /// </summary>
        public decimal onBalance { set; get; }
        /// <summary>
        /// orderAmount
        /// </summary>
        public decimal orderAmount { set; get; }
        /// <summary>
        /// Child partner list, marked [Ignore] and kept apart from the column properties. It refers
        /// to the same type, so serializing a partner also serializes its children recursively.
        /// </summary>
        [Ignore]
        public List<UserPartner> sunList { set; get; }
        /// <summary>
        /// orderCount
        /// </summary>
        public int orderCount { set; get; }
        /// <summary>
        /// childUserCount
        /// </summary>
        public int childUserCount { set; get; }
        /// <summary>
        /// UpdateTime
        /// </summary>
        public Nullable<System.DateTime> updateTime { get; set; }
        /// <summary>
        /// Int level code.
        /// </summary>
        public int userLevel { get; set; }
        /// <summary>
        /// Nullable Guid. null means no link is stored.
        /// </summary>
        public Guid? openid_wx { get; set; }
        /// <summary>
        /// Nullable Guid, with the same meaning of null.
        /// </summary>
        public Guid? openid_zfb { get; set; }
        /// <summary>
        /// payPwd
        /// </summary>
        public string payPwd { set; get; }
        /// <summary>
        /// bankName
        /// </summary>
        public string bankName { set; get; }
        /// <summary>
        /// bankNo
        /// </summary>
        public string bankNo { set; get; }
        /// <summary>
        /// Free-text manager field.
        /// </summary>
        public string managerUser { get; set; }
        /// <summary>
        /// Free-text market area.
        /// </summary>
        public string marketArea { get; set; }
        /// <summary>
        /// Non-nullable Guid, so a partner with no parent holds Guid.Empty.
        /// </summary>
        public Guid firstParent { get; set; }
        /// <summary>
        /// Second-level parent. Guid.Empty when absent.
        /// </summary>
        public Guid secondParent { get; set; }
        /// <summary>
        /// Int channel flag.
        /// </summary>
        public int channelUser { get; set; }
    }

    /// <summary>
    /// Worker qualification check, with up to four card images as strings.
    /// </summary>
    [Serializable]
    [TableNameAttribute("UserWorkerJobCheck")]
    [PrimaryKeyAttribute("Id")]
    public class UserWorkerJobCheck
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// userid
        /// </summary>
        public Guid userid { set; get; }
        /// <summary>
        /// WorkerTypeId
        /// </summary>
        public Guid workerTypeId { set; get; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// statusMsg
        /// </summary>
        public string statusMsg { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// imgCard1
        /// </summary>
        public string imgCard1 { set; get; }
        /// <summary>
        /// imgCard2
        /// </summary>
        public string imgCard2 { set; get; }
        /// <summary>
        /// imgCard3
        /// </summary>
        public string imgCard3 { set; get; }
        /// <summary>
        ///  imgCard4
        /// </summary>
        public string imgCard4 { set; get; }
        /// <summary>
        /// UpdateTime
        /// </summary>
        public Nullable<System.DateTime> updateTime { get; set; }
    }

    /// <summary>
    /// Partner withdrawal request. applyStatus and dealStatus are separate int codes. totalBalance,
    /// onAmount and offAmount are snapshots stored with the row, not recomputed here.
    /// </summary>
    [Serializable]
    [TableNameAttribute("PartnerWithdraw")]
    [PrimaryKeyAttribute("Id")]
    public class PartnerWithdraw
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// amount
        /// </summary>
        public decimal amount { set; get; }
        /// <summary>
        /// bankName
        /// </summary>
        public string bankName { set; get; }
        /// <summary>
        /// bankNo
        /// </summary>
        public string bankNo { set; get; }
        /// <summary>
        /// bankUser
        /// </summary>
        public string bankUser { set; get; }
        /// <summary>
        /// Request time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// Null until the request is handled.
        /// </summary>
        public Nullable<DateTime> dealTime { get; set; }
        /// <summary>
        /// applyStatus
        /// </summary>
        public int applyStatus { set; get; }
        /// <summary>
        /// dealStatus
        /// </summary>
        public int dealStatus { set; get; }
        /// <summary>
        /// remark
        /// </summary>
        public string remark { set; get; }


        /// <summary>
        /// totalBalance
        /// </summary>
        public decimal totalBalance { set; get; }
        /// <summary>
        /// onAmount
        /// </summary>
        public decimal onAmount { set; get; }
        /// <summary>
        /// offAmount
        /// </summary>
        public decimal offAmount { set; get; }
        /// <summary>
        /// OutTransNo
        /// </summary>
        public string outTransNo { set; get; }
    }
    /// <summary>
    /// Shipper top-up option. minAmount is stored next to amount with no check that amount meets
    /// it.
    /// </summary>
    [Serializable]
    [TableNameAttribute("UserShipperChargeAmount")]
    [PrimaryKeyAttribute("Id")]
    public class UserShipperChargeAmount
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// describe
        /// </summary>
        public string describe { set; get; }
        /// <summary>
        /// getType
        /// </summary>
        public int getType { set; get; }
        /// <summary>
        /// amount
        /// </summary>
        public decimal amount { set; get; }
        /// <summary>
        /// minAmount
        /// </summary>
        public decimal minAmount { set; get; }
        /// <summary>
        /// enabled
        /// </summary>
        public bool enabled { set; get; }
        /// <summary>
        /// areas
        /// </summary>
        public string areas { set; get; }
        /// <summary>
        /// timeOutDay
        /// </summary>
        public int timeOutDay { set; get; }
        /// <summary>
        /// Creation time.
        /// </summary>
        public System.DateTime createTime { get; set; }
        /// <summary>
        /// no
        /// </summary>
        public int no { set; get; }
        /// <summary>
        /// picture
        /// </summary>
        public string picture { set; get; }
    }

    /// <summary>
    /// Share discount log. It repeats no comment style, so the fields stand as named.
    /// </summary>
    [Serializable]
    [TableNameAttribute("UserShareDiscountLog")]
    [PrimaryKeyAttribute("Id")]
    public class UserShareDiscountLog
    {
        /// <summary>
        /// Row key.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// The sharing user.
        /// </summary>
        public Guid ShareUserId { get; set; }
        /// <summary>
        /// The discount shared.
        /// </summary>
        public Guid ShareDiscountId { get; set; }
        /// <summary>
        /// String stored with the share.
        /// </summary>
        public string salt { get; set; }
        /// <summary>
        /// Share count as an int.
        /// </summary>
        public int ShareCount { get; set; }
        /// <summary>
        /// Free-text remark.
        /// </summary>
        public string remorks { get; set; }
        /// <summary>
        /// Creation time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// Int level count.
        /// </summary>
        public int levelCount { get; set; }
    }

    /// <summary>
    /// Log of a user buying a discount. discountCount and the amounts are stored as given.
    /// </summary>
    [Serializable]
    [TableNameAttribute("UserBuyDiscountLog")]
    [PrimaryKeyAttribute("Id")]
    public class UserBuyDiscountLog
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// amount
        /// </summary>
        public decimal amount { set; get; }
        /// <summary>
        /// minAmount
        /// </summary>
        public decimal minAmount { set; get; }
        /// <summary>
        /// discountCount
        /// </summary>
        public int discountCount { set; get; }
        /// <summary>
        /// payAmount
        /// </summary>
        public decimal payAmount { set; get; }
        /// <summary>
        /// orderTradeNo
        /// </summary>
        public string orderTradeNo { set; get; }
        /// <summary>
        /// type
        /// </summary>
        public int type { set; get; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// discountId
        /// </summary>
        public Guid discountId { set; get; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// city
        /// </summary>
        public string city { set; get; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Creation time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// payType
        /// </summary>
        public int payType { set; get; }
    }
    /// <summary>
    /// Shipper top-up log. totalBalance is stored with the row as a snapshot, not derived here.
    /// </summary>
    [Serializable]
    [TableNameAttribute("UserShipperChargeLog")]
    [PrimaryKeyAttribute("Id")]
    public class UserShipperChargeLog
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// amount
        /// </summary>
        public decimal amount { set; get; }
        /// <summary>
        /// orderTradeNo
        /// </summary>
        public string orderTradeNo { set; get; }
        /// <summary>
        /// type
        /// </summary>
        public int type { set; get; }
        /// <summary>
        /// userId
        /// </summary>
        public Guid userId { set; get; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// city
        /// </summary>
        public string city { set; get; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }
        /// <summary>
        /// Creation time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// payType
        /// </summary>
        public int payType { set; get; }
        /// <summary>
        /// totalBalance
        /// </summary>
        public decimal totalBalance { set; get; }
        /// <summary>
        /// payAmount
        /// </summary>
        public decimal payAmount { set; get; }
    }

    /// <summary>
    /// Withdrawal of a worker bond, linked by bondTradeNo.
    /// </summary>
    [Serializable]
    [TableNameAttribute("WorkerBondWithdraw")]
    [PrimaryKeyAttribute("Id")]
    public class WorkerBondWithdraw
    {
        /// <summary>
        /// Row key.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// Requesting worker.
        /// </summary>
        public Guid userId { get; set; }
        /// <summary>
        /// Requested amount.
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// Bank fields stored as plain strings.
        /// </summary>
        public string bankName { get; set; }
        /// <summary>
        /// Account number as a string, so leading zeros are kept.
        /// </summary>
        public string bankNo { get; set; }
        /// <summary>
        /// Account holder name.
        /// </summary>
        public string bankUser { get; set; }
        /// <summary>
        /// Request time.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// Null until the request is handled.
        /// </summary>
        public DateTime? dealTime { get; set; }
        /// <summary>
        /// Reason given for the withdrawal.
        /// </summary>
        public string Reason { get; set; }
        /// <summary>
        /// Int status code for the application.
        /// </summary>
        public int applyStatus { get; set; }
        /// <summary>
        /// Int status code for handling.
        /// </summary>
        public int dealStatus { get; set; }
        /// <summary>
        /// Free-text remark.
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// Balance snapshot stored with the row.
        /// </summary>
        public decimal totalBalance { get; set; }
        /// <summary>
        /// Name copied into the row.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Phone copied into the row.
        /// </summary>
        public string tel { get; set; }
        /// <summary>
        /// Trade number of the bond being withdrawn.
        /// </summary>
        public string bondTradeNo { get; set; }
    }

    /// <summary>
    /// Priced worker package line on an order. count and checkCount are decimals, so fractional
    /// quantities are allowed. packageId and unitId are ints, while the other links are Guids.
    /// </summary>
    [Serializable]
    [TableNameAttribute("OrderWorkerPackage")]
    [PrimaryKeyAttribute("Id")]
    public class OrderWorkerPackage
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// orderNo
        /// </summary>
        public string orderNo { set; get; }
        /// <summary>
        /// packageId
        /// </summary>
        public int packageId { set; get; }
        /// <summary>
        /// name
        /// </summary>
        public string name { set; get; }
        /// <summary>
        /// price
        /// </summary>
        public decimal price { set; get; }
        /// <summary>
        /// initPrice
        /// </summary>
        public decimal initPrice { set; get; }
        /// <summary>
        /// count
        /// </summary>
        public decimal count { set; get; }
        /// <summary>
        /// checkCount
        /// </summary>
        public decimal checkCount { set; get; }
        /// <summary>
        /// shipperId
        /// </summary>
        public Guid shipperId { set; get; }
        /// <summary>
        /// unitId
        /// </summary>
        public int unitId { set; get; }
        /// <summary>
        /// unitName
        /// </summary>
        public string unitName { set; get; }
        /// <summary>
        /// workerAreaSettingId
        /// </summary>
        public Guid workerAreaSettingId { set; get; }

    }


    /// <summary>
    /// Photo record tied to an order by OrderNo, with the image references stored as strings.
    /// </summary>
    [Serializable]
    [TableNameAttribute("PhotoRecord")]
    [PrimaryKeyAttribute("Id")]
    public class PhotoRecord
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid Id { set; get; }
        /// <summary>
        /// BusinessId
        /// </summary>
        public Guid BusinessId { set; get; }
        /// <summary>
        /// PictureId
        /// </summary>
        public Guid PictureId { set; get; }
        /// <summary>
        /// TypeList
        /// </summary>
        public string TypeList { set; get; }
        /// <summary>
        /// validatePic
        /// </summary>
        public string validatePic { set; get; }
        /// <summary>
        /// backOrderPic
        /// </summary>
        public string backOrderPic { set; get; }
        /// <summary>
        /// productPic
        /// </summary>
        public string productPic { set; get; }
        /// <summary>
        /// friendPic
        /// </summary>
        public string friendPic { set; get; }
        /// <summary>
        /// OrderNo
        /// </summary>
        public string OrderNo { set; get; }
        /// <summary>
        /// AreaId
        /// </summary>
        public string AreaId { set; get; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public System.DateTime CreateTime { get; set; }
    }
    /// <summary>
    /// In-app ad. effective_start and effective_end are non-nullable, and nothing here keeps the
    /// end after the start.
    /// </summary>
    [Serializable]
    [TableNameAttribute("AdSettings")]
    [PrimaryKeyAttribute("Id")]
    public class AdSettings
    {
        /// <summary>
        /// Id
        /// </summary>
        public Guid id { set; get; }
        /// <summary>
        /// title
        /// </summary>
        public string title { set; get; }
        /// <summary>
        /// second
        /// </summary>
        public decimal second { set; get; }
        /// <summary>
        /// effective_start
        /// </summary>
        public DateTime effective_start { set; get; }
        /// <summary>
        /// effective_end
        /// </summary>
        public DateTime effective_end { set; get; }
        /// <summary>
        /// picture
        /// </summary>
        public string picture { set; get; }
        /// <summary>
        /// type
        /// </summary>
        public int type { set; get; }
        /// <summary>
        /// content
        /// </summary>
        public string content { set; get; }
        /// <summary>
        /// status
        /// </summary>
        public int status { set; get; }
        /// <summary>
        /// Creation time. updateTime stays null until the ad is edited.
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// updateTime
        /// </summary>
        public Nullable<DateTime> updateTime { get; set; }
        /// <summary>
        /// location
        /// </summary>
        public int location { set; get; }
        /// <summary>
        /// areas
        /// </summary>
        public string areas { set; get; }
        /// <summary>
        /// remorks
        /// </summary>
        public string remorks { set; get; }

        /// <summary>
        /// remorks1
        /// </summary>
        public string remorks1 { set; get; }

        /// <summary>
        /// Int ad type code, not defined in this file.
        /// </summary>
        public int adType { get; set; }
        /// <summary>
        /// String setting stored with the ad.
        /// </summary>
        public string adCal { get; set; }

    }
    #endregion
}
