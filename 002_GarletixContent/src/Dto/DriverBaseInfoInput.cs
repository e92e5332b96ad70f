/*
 * Holds the request bodies for driver registration and document upload, identity-card and face
 * checks, invoice creation, and small single-field requests. Several classes repeat the RealName,
 * IdCard and Sex trio, but they differ in which fields carry Required. When model validation runs,
 * a blank name or ID number is rejected for DriverBaseInfoInput, DriverUploadInfoInput and
 * DriverCardInfoInput, yet accepted for DriverAddIdCardInfoInput. DriverBaseInfoInput nests lists
 * of CarTypeDictionaryFeature and SpecialArgInput, both declared here. Many properties are
 * virtual, so a derived type can override them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;
using Garletix.Repository;

namespace Garletix.Content.Dto
{
    public class DriverBaseInfoInput
    {
        /// <summary>
        /// Required on a string fails validation for null, empty or whitespace-only input and
        /// reports this message; the same rule applies to every Required string in this file.
        /// </summary>
        [Required(ErrorMessage = "姓名为必填项")]
        public virtual string RealName { get; set; }

        [Required(ErrorMessage = "身份证号为必填项")]
        public virtual string IdCard { get; set; }

        /// <summary>
        /// Sex is a non-nullable enum, so Required can never fail here: an omitted value binds as
        /// the enum's zero value and passes.
        /// </summary>
        [Required(ErrorMessage = "性别为必填项")]
        public virtual SexType Sex { get; set; }

        /// <summary>
        /// CarNo and DriveNo have no attribute, so a registration can validate without a plate or
        /// licence number, and their format is never checked here.
        /// </summary>
        public virtual string CarNo { get; set; }

        public virtual string DriveNo { get; set; }

        /// <summary>
        /// Like Sex, CarType is a value type, so this Required check always passes and a missing
        /// value arrives as zero.
        /// </summary>
        [Required(ErrorMessage = "车类型为必填项")]
        public virtual Garletix.Common.DTEnum.CarType CarType { get; set; }

        /// <summary>
        /// 可接订单
        /// </summary>
        public virtual List<CarTypeDictionaryFeature> CarTypeFeature { get; set; }

        /// <summary>
        /// AreaName is required but City on the next line is not, so a request can pass validation
        /// with a region and no city.
        /// </summary>
        [Required(ErrorMessage = "注册区域为必填项")]
        public virtual string AreaName { get; set; }
        public virtual string City { get; set; }

        public virtual string ImgIdCard1 { get; set; }

        public virtual string ImgDrive { get; set; }

        public virtual string ImgTravel { get; set; }

        /// <summary>
        /// ImgCar is the only property in this class marked Ignore; the other image paths next to
        /// it carry no attribute.
        /// </summary>
        [Ignore]
        public virtual string ImgCar { get; set; }

        public virtual string ImgCarSafe { get; set; }

        /// <summary>
        /// 车侧前 45°
        /// </summary>
        public string ImgDegreeAngle { get; set; }
        /// <summary>
        /// 运输资质证
        /// </summary>
        public string ImgRoadTransport { get; set; }
        /// <summary>
        /// 其他资料
        /// </summary>
        public List<SpecialArgInput> SpecialArgList { get; set; }
    }

    /// <summary>
    /// 专线司机
    /// </summary>
    public class DriverUploadInfoInput
    {
        /// <summary>
        /// This upload variant keeps the same Required rules for name, ID number and sex as
        /// DriverBaseInfoInput, but it has no car type, region or city fields.
        /// </summary>
        [Required(ErrorMessage = "姓名为必填项")]
        public virtual string RealName { get; set; }

        [Required(ErrorMessage = "身份证号为必填项")]
        public virtual string IdCard { get; set; }

        [Required(ErrorMessage = "性别为必填项")]
        public virtual SexType Sex { get; set; }

        /// <summary>
        /// CarNo, DriveNo and the image paths here are optional strings, as are the licence detail
        /// fields below; the two check-result ints default to zero when omitted.
        /// </summary>
        public virtual string CarNo { get; set; }

        public virtual string DriveNo { get; set; }

        public virtual string ImgIdCard1 { get; set; }

        public virtual string ImgDrive { get; set; }

        public virtual string ImgTravel { get; set; }

        /// <summary>
        /// 行驶证初次登记时间
        /// </summary>
        public virtual string DrivingRegTime { get; set; }

        /// <summary>
        /// 行驶证品牌型号
        /// </summary>
        public virtual string DrivingCarName { get; set; }

        /// <summary>
        /// 驾驶证准驾、有效期
        /// </summary>
        public virtual string BrandName { get; set; }

        /// <summary>
        /// 驾驶证有效期
        /// </summary>
        public virtual string DriverCardEndTime { get; set; }

        /// <summary>
        /// 驾驶证准驾车型
        /// </summary>
        public virtual string DriveCarLevel { get; set; }


        /// <summary>
        /// 人脸识别图片
        /// </summary>
        public virtual string FaceImg { get; set; }

        /// <summary>
        /// 身份证校验结果(0-未校验，1-未通过，2-通过)
        /// </summary>
        public virtual int DriverCardStatus { get; set; }

        /// <summary>
        /// 行驶证校验结果(0-未校验，1-未通过，2-通过)
        /// </summary>
        public virtual int DrivingCardStatus { get; set; }

    }

    /// <summary>
    /// Has the same identity fields as the classes above but no Required attribute, so this input
    /// validates even when all of them are null.
    /// </summary>
    public class DriverAddIdCardInfoInput
    {
        public virtual string RealName { get; set; }

        public virtual string IdCard { get; set; }

        public virtual SexType Sex { get; set; }

        /// <summary>
        /// Each document comes as a path plus a separate Id string: IdCardPath pairs with IdCardId,
        /// DrivingPath with DriverCardId, and ImgTravelPath with ImgTravelId. Nothing here checks
        /// that both halves of a pair are set.
        /// </summary>
        public virtual string IdCardPath { get; set;}

        public virtual string DrivingPath { get; set; }

        public virtual string ImgTravelPath { get; set; }


        public virtual string IdCardId { get; set; }

        public virtual string DriverCardId { get; set; }

        public virtual string ImgTravelId { get; set; }
    }
    /// <summary>
    /// Carries vehicle documents without identity fields. CarType here is a plain int rather than
    /// the enum used by DriverBaseInfoInput, so any integer value binds.
    /// </summary>
    public class DriverJobCheckUploadInfoInput
    {
        public virtual string CarNo { get; set; }

        public virtual string DriveNo { get; set; }
        public virtual int CarType { get; set; }

        public virtual string ImgDrive { get; set; }

        public virtual string ImgTravel { get; set; }

        /// <summary>
        /// 行驶证品牌型号
        /// </summary>
        public virtual string DrivingCarName { get; set; }

        /// <summary>
        /// 驾驶证准驾、有效期
        /// </summary>
        public virtual string BrandName { get; set; }

        /// <summary>
        /// 驾驶证有效期
        /// </summary>
        public virtual string DriverCardEndTime { get; set; }

        /// <summary>
        /// 驾驶证准驾车型
        /// </summary>
        public virtual string DriveCarLevel { get; set; }

        /// <summary>
        /// 身份证校验结果(0-未校验，1-未通过，2-通过)
        /// </summary>
        public virtual int DriverCardStatus { get; set; }

        /// <summary>
        /// 行驶证校验结果(0-未校验，1-未通过，2-通过)
        /// </summary>
        public virtual int DrivingCardStatus { get; set; }
    }

    /// <summary>
    /// 其他资料
    /// </summary>
    public class SpecialArgInput
    {
        /// <summary>
        /// All three fields are strings, including count, so a numeric quantity arrives as text and
        /// is not parsed or range-checked in this class.
        /// </summary>
        public string title { get; set; }
        public string count { get; set; }
        public string unitname { get; set; }
    }
    /// <summary>
    /// 身份证信息
    /// </summary>
    public class DriverCardInfoInput
    {
        /// <summary>
        /// Unlike the other identity inputs, this class also makes CarNo required, so name, ID
        /// number and plate must all be non-blank for validation to pass.
        /// </summary>
        [Required(ErrorMessage = "姓名为必填项")]
        public virtual string RealName { get; set; }

        [Required(ErrorMessage = "身份证号为必填项")]
        public virtual string IdCard { get; set; }

        [Required(ErrorMessage = "车牌号为必填项")]
        public virtual string CarNo { get; set; }
    }

    /// <summary>
    /// 车型字典说明
    /// </summary>
    public class CarTypeDictionaryFeature
    {
        /// <summary>
        /// 特征Id 之前是CarType对应的数字，现改为uuid
        /// </summary>
        public string featureId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
    }
    /// <summary>
    /// Wraps a single required path string; a whitespace-only value counts as missing.
    /// </summary>
    public class PathInput
    {
        [Required(ErrorMessage = "必填项")]
        public virtual string Path { get; set; }
    }

    /// <summary>
    /// Wraps a single required content string, validated the same way as PathInput.
    /// </summary>
    public class AddressContentInput
    {
        [Required(ErrorMessage = "必填项")]
        public virtual string content { get; set; }
    }

    /// <summary>
    /// skey, x_device_id, data and idcardPic carry no validation attributes, so any of them may be
    /// null. The two status ints default to zero when they are omitted.
    /// </summary>
    public class FaceInput
    {
        public string skey { get; set; }
        public string x_device_id { get; set; }
        public string data { get; set; }

        public string idcardPic { get; set; }

        /// <summary>
        /// 身份证校验结果(0-未校验，1-未通过，2-通过)
        /// </summary>
        public virtual int DriverCardStatus { get; set; }

        /// <summary>
        /// 行驶证校验结果(0-未校验，1-未通过，2-通过)
        /// </summary>
        public virtual int DrivingCardStatus { get; set; }
    }

    /// <summary>
    /// 新增发票(关联订单)
    /// </summary>
    public class InvoiceAddInput
    {
        /// <summary>
        /// orderNo is a list without Required, so an invoice request can validate with a null or
        /// empty set of orders. Only title, category and content are required.
        /// </summary>
        public virtual System.Collections.Generic.List<string> orderNo { get; set; }

        /// <summary>
        /// 发票抬头
        /// </summary>
        [Required(ErrorMessage = "发票抬头为必填")]
        public virtual string title { get; set; }

        /// <summary>
        /// 识别号
        /// </summary>
        public virtual string taxCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string remorks { get; set; }

        /// <summary>
        /// 接收邮箱
        /// </summary>
        public virtual string email { get; set; }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public virtual string userName { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public virtual string userTel { get; set; }

        /// <summary>
        /// 联系人地址
        /// </summary>
        public virtual string userAddress { get; set; }

        /// <summary>
        /// 企业/个人发票
        /// </summary>
        [Required(ErrorMessage = "发票种类为必填")]
        public virtual string category { get; set; }

        /// <summary>
        /// 发票内容
        /// </summary>
        [Required(ErrorMessage = "发票内容为必填")]
        public string content { get; set; }

        /// <summary>
        /// companyUser begins the company fields. None of them is required, so a category value
        /// does not force bank or registration details to be present.
        /// </summary>
        public string companyUser { get; set; }
        /// <summary>
        /// 开户行
        /// </summary>
        public string companyBank { get; set; }
        /// <summary>
        /// 银行账号
        /// </summary>
        public string companyBankNo { get; set; }
        /// <summary>
        /// 注册电话
        /// </summary>
        public string companyTel { get; set; }
        /// <summary>
        /// 注册地址
        /// </summary>
        public string companyAddress { get; set; }
    }

    /// <summary>
    /// 发票Id
    /// </summary>
    public class InvoiceIdInput
    {
        /// <summary>
        /// InvoiceId has no Required attribute, so a null or empty id passes validation.
        /// </summary>
        public string InvoiceId { get; set; }
    }

    /// <summary>
    /// 新增发票
    /// </summary>
    public class InvoiceHeadAddInput
    {
        /// <summary>
        /// 发票抬头
        /// </summary>
        [Required(ErrorMessage = "发票抬头为必填")]
        public virtual string title { get; set; }

        /// <summary>
        /// 识别号
        /// </summary>
        public virtual string taxCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string remorks { get; set; }

        /// <summary>
        /// 接收邮箱
        /// </summary>
        public virtual string email { get; set; }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public virtual string userName { get; set; }

        /// <summary>
        /// 联系人电话
        /// </summary>
        public virtual string userTel { get; set; }

        /// <summary>
        /// 联系人地址
        /// </summary>
        public virtual string userAddress { get; set; }

        /// <summary>
        /// These company fields match InvoiceAddInput, but this class has no order list, category
        /// or content and ends with invoiceId; title is its only required field.
        /// </summary>
        public string companyUser { get; set; }
        /// <summary>
        /// 开户行
        /// </summary>
        public string companyBank { get; set; }
        /// <summary>
        /// 银行账号
        /// </summary>
        public string companyBankNo { get; set; }
        /// <summary>
        /// 注册电话
        /// </summary>
        public string companyTel { get; set; }
        /// <summary>
        /// 注册地址
        /// </summary>
        public string companyAddress { get; set; }

        /// <summary>
        /// 发票Id
        /// </summary>
        public string invoiceId { get; set; }
    }
}
