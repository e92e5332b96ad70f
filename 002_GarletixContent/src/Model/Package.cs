using System;
using Garletix.Repository;
namespace Garletix.Content.Model
{
	///<summary>
	///包裹
	///</summary>
	[Serializable]
	[TableName("Package")]
    [PrimaryKey("Id")]
    public class Package
    {
        #region Public Properties
        /// <summary>
        /// 编号
        /// </summary>
        public Guid id { get; set; }

		/// <summary>
		/// 名称
		/// </summary>
		
		public string name { get; set; }

		/// <summary>
		/// B端描述
		/// </summary>
		
		public string desc2b { get; set; }

		/// <summary>
		/// C端描述
		/// </summary>
		
		public string desc2c { get; set; }

		/// <summary>
		/// 适用地区
		/// </summary>
		
		public string areas { get; set; }

		/// <summary>
		/// 价格
		/// </summary>
		
		public decimal price { get; set; }

		/// <summary>
		/// 排序ID
		/// </summary>
		
		public int sortid { get; set; }

        /// <summary>
        /// 控制类型 0 无限制型 1 选项型 2 输入人数型
        /// </summary>

        public int ControlType { get; set; }

        /// <summary>
        /// 可输入人数
        /// </summary>

        public int TargetPeople { get; set; }

		/// <summary>
		/// 下单页面是否显示(0为显示，1为不显示)
		/// </summary>
		
		public int OrderEstimateShow { get; set; }

        /// <summary>
        /// B端特征名称
        /// </summary>

        public string groupName { get; set; }
        /// <summary>
        /// B端特征名称2
        /// </summary>
		
        public string groupName2 { get; set; }
        /// <summary>
        /// C端服务选项子项显示
        /// </summary>
		
        public string groupNameDesc { get; set; }
        /// <summary>
        /// B端子选项描述1
        /// </summary>

        public string groupDesc1 { get; set; }
        /// <summary>
        /// B端子选项描述2
        /// </summary>

        public string groupDesc2 { get; set; }
        /// <summary>
        /// 搬家特征 3-4 小策，2-3 大策 3-4 约 2-3
        /// </summary>

        public int moveHomeType { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>

        public string UnitName { get; set; }

        /// <summary>
        /// 图片1
        /// </summary>

        public string ImgGroup1 { get; set; }
        /// <summary>
        /// 图片2
        /// </summary>

        public string ImgGroup2 { get; set; }
        /// <summary>
        /// 图片3
        /// </summary>

        public string ImgPackage { get; set; }

        #endregion
    }
}
