using System;
using System.Collections.Generic;

namespace Garletix.Content.Dto
{
    public class RecruitPersonOutput
    {
        /// <summary>
        /// Key of the recruitment profile.
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Avatar value that sits alongside AvatarUrl, which holds the displayable address.
        /// </summary>
        public string Avatar { get; set; }       
        /// <summary>
        /// 头像
        /// </summary>
        public string AvatarUrl { get; set; }
        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 企业名称
        /// </summary>
        public string CompanyName { get; set; }
        /// <summary>
        /// 企业生日
        /// </summary>
        public string BirthDay { get; set; }
        /// <summary>
        /// Company image value. CompanyPicId stores its related id separately.
        /// </summary>
        public string CompanyPic { get; set; }
        /// <summary>
        /// 统一性用代码
        /// </summary>
        public string CreditNo { get; set; }
        public string CompanyPicId { get; set; }
        /// <summary>
        /// 身份证
        /// </summary>
        public string IdCardNo { get; set; }

        /// <summary>
        /// 民族
        /// </summary>
        public string Nation { get; set; }

        /// <summary>
        /// 工种类型
        /// </summary>
        public string WorkerTypeCode { get; set; }
        /// <summary>
        /// ID card image value, with IdCardImgId holding its related id.
        /// </summary>
        public string IdCardImg { get; set; }
        public string IdCardImgId { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; }
        /// <summary>
        /// 企业类型
        /// </summary>
        public int CompanyStatus { get; set; }
        /// <summary>
        /// 基础信息状态
        /// </summary>
        public int BaseinfoStatus { get; set; }
        /// <summary>
        /// 地区名称
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 地区电话
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 可消费
        /// </summary>
        public decimal TotalBalance { get; set; }
        /// <summary>
        /// 剩余免费下载简历次数
        /// </summary>
        public int FreeContactCount { get; set; }
        /// <summary>
        /// 免费下载简历次数
        /// </summary>
        public int TotalFreeContactCount { get; set; }
        /// <summary>
        /// 简历费用
        /// </summary>
        public decimal ContactFee { get; set; }
        /// <summary>
        /// 工资
        /// </summary>
        public decimal monthSalary { get; set; }
        /// <summary>
        /// 时薪
        /// </summary>
        public decimal hourSalary { get; set; }

        /// <summary>
        /// 日薪
        /// </summary>
        public decimal daySalary { get; set; }
        /// <summary>
        /// 短期化薪
        /// </summary>
        public decimal shortTimeSalary { get; set; }
        /// <summary>
        /// 工种名称
        /// </summary>
        public string jobType { get; set; }
        /// <summary>
        /// 员工类型
        /// </summary>
        public string workerType { get; set; }
        /// <summary>
        /// 工作城市
        /// </summary>
        public string WorkCity { get; set; }      
        /// <summary>
        /// 服务内容
        /// </summary>
        public string ServiceContent { get; set; }
        /// <summary>
        /// 年龄
        /// </summary>
        public string Age { get; set; }
        /// <summary>
        /// 申请时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        /// 期望岗位列表
        /// </summary>
        public List<string> WorkerTypeNameList { get; set; }

    }
}
