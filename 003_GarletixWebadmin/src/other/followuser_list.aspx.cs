/*
 * Lists invoice records for an admin with keyword, city and date filters, shows the total invoice
 * amount, and exports invoices to an Excel sheet. Page_Load checks view permission. On first load,
 * InitSearch either builds the filters from the controls through LoadSearch or restores them from
 * the dictionary saved in Session under pageCode, and both paths end in BindData. BindData turns
 * searchDic into a param dictionary for InvoiceService, binds one page to rptList and builds the
 * pager. The page number comes from the "page" query string and the page size from a cookie that
 * txtPageNum_TextChanged writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Common;

namespace Garletix.Web.admin.other
{
    public partial class followuser_list : ManagePage
    {
        /// <summary>
        /// One key for three stores: the permission check, the Session entry holding the saved
        /// search, and the page-size cookie.
        /// </summary>
        public string pageCode = "followuser_list";
        /// <summary>
        /// Filter values by name (keywords, city, check, star, end, page). Each request starts with
        /// it empty, so LoadSearch fills it or InitSearch replaces it with the Session copy.
        /// </summary>
        public Dictionary<string, string> searchDic = new Dictionary<string, string>();
        /// <summary>
        /// Sum from InvoiceService over every invoice matching the filters, not just the page
        /// shown; public so the markup can read it.
        /// </summary>
        public decimal totalAmount = 0.0M;

        protected void Page_Load(object sender, EventArgs e)
        {
            ChkAdminLevel(pageCode, DTEnums.ActionEnum.View.ToString()); //检查权限            

            // Only the first load restores or builds the search; on postbacks the button handlers
            // drive binding.
            if (!this.IsPostBack)
            {
                InitSearch();
                // Null-conditional, so the hidden field gets null when no admin info is returned.
                hidValue.Value = GetAdminInfo()?.user_name;
            }
        }

        #region 查询信息
        /// <summary>
        /// 形成查询记录数组字典
        /// </summary>
        private void InitSearch()
        {
            if (Session[pageCode] == null)
            {
                LoadSearch();  //读取最初的值
            }
            else
            {
                // LoadSearch always stores keywords and city, so the indexers below find them in
                // any dictionary it saved.
                searchDic = Session[pageCode] as Dictionary<string, string>;
                txtKey.Text = searchDic["keywords"];
                // With area filtering on, the city is restored into the hidden field; otherwise it
                // goes into the select control.
                if (searchDic.ContainsKey("check") && searchDic["check"] == "1")
                {
                    isCheckArea.Checked = true;
                    hfCity.Value = searchDic["city"];
                }
                else
                {           
                    selCity.Value = searchDic["city"];
                }

                if (searchDic.ContainsKey("star"))
                {
                    txtStar.Text = searchDic["star"];
                }
                if (searchDic.ContainsKey("end"))
                {
                    txtEnd.Text = searchDic["end"];
                }          
                BindData();
            }
        }

        #endregion

        #region 绑定数据、操作数据===================================
        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {
            // A missing page query value falls back to page 1.
            int pageIndex = DTRequest.GetString("page").ToInt(1);
            int pageSize = GetPageSize(10); //每页数量
            Dictionary<string, string> param = new Dictionary<string, string>();

            #region 动态条件
            if (!string.IsNullOrEmpty(searchDic["keywords"]))
            {
                param.Add("keywords", searchDic["keywords"]);
            }

            // The city filter applies only with a non-empty, non-"0" code and the area box
            // checked; the service then gets the city's name, not its code.
            if (!string.IsNullOrEmpty(searchDic["city"]) && searchDic["city"] != "0")
            {
                if (isCheckArea.Checked)
                {
                    string cityName = new CityService().GetModel(searchDic["city"].ToInt()).name;
                    param.Add("city", cityName);
                }
            }
            // An unparsable date leaves dt at DateTime.MinValue, and that value is still added.
            if (searchDic.ContainsKey("star") && !string.IsNullOrEmpty(searchDic["star"]))
            {
                DateTime dt;
                DateTime.TryParse(searchDic["star"], out dt);
                param.Add("star", dt.ToString());
            }
            if (searchDic.ContainsKey("end") && !string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime dt;
                DateTime.TryParse(searchDic["end"], out dt);
                // The end day is included whole: an end of day D is sent as midnight starting D+1.
                param.Add("end", dt.AddDays(1).ToString());
            }
            #endregion

            totalAmount = new InvoiceService().GetTotalAmount(param);

            // Uses the same param as the total, so the total and the list cover the same invoices.
            var pageInfo = new InvoiceService().Page(pageIndex, pageSize, param, " order by createtime desc");
            this.rptList.DataSource = pageInfo.Items;
            this.rptList.DataBind();

            //给页面赋值
            txtPageNum.Text = pageSize.ToString();
            string pageUrl = Utils.CombUrlTxt("followuser_list.aspx", "page={0}", "__id__");
            PageContent.InnerHtml = Utils.OutPageList(pageSize, pageIndex, pageInfo.TotalItems, pageUrl, 8);
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            // searchDic is empty on this postback, so only the two dates are filled, and keywords
            // and city are not applied to the export.
            searchDic["star"] = txtStar.Text;
            searchDic["end"] = txtEnd.Text;

            if (!string.IsNullOrEmpty(searchDic["star"]))
            {
                param.Add("star", searchDic["star"]);
            }
            if (!string.IsNullOrEmpty(searchDic["end"]))
            {
                // As in the list, the whole end day is included.
                DateTime end;
                DateTime.TryParse(searchDic["end"], out end);
                param.Add("end", end.AddDays(1).ToString());
            }
            DataTable dt = new DataTable();
            dt.Columns.Add("发票抬头");
            dt.Columns.Add("发票类型");
            dt.Columns.Add("发票内容");
            dt.Columns.Add("发票种类");
            dt.Columns.Add("发票总额(元)");
            dt.Columns.Add("收件人");
            dt.Columns.Add("联系电话");
            dt.Columns.Add("收件地址");
            dt.Columns.Add("发票申请时间");
            dt.Columns.Add("处理发票时间");
            dt.Columns.Add("状态");
            dt.Columns.Add("备注");

            // All invoices matching the date filters collected in param are read as one page.
            var invoices = new InvoiceService().Page(1, int.MaxValue, param, " order by createtime desc").Items;
            // Values are set by column index, so each index must match the order in which the
            // headers were added above.
            foreach (var item in invoices)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item.title;
                dr[1] = GetInvoiceTypeName(item.type.ToString());
                dr[2] = item.content;
                dr[3] = GetInvoiceCategoryname(item.category);
                dr[4] = item.amount;
                dr[5] = item.userName;
                dr[6] = item.userTel;
                dr[7] = item.userAddress;
                dr[8] = item.createTime;
                dr[9] = item.dealTime;
                dr[10] = GetInvoiceStatusName(item.status.ToString());
                dr[11] = item.remark;
                dt.Rows.Add(dr);
            }
            ExportExcel(dt, "搬运帮发票");
        }

        /// <summary>
        /// Only "2" maps to processed; any other value, including an empty one, shows as
        /// unprocessed.
        /// </summary>
        public string GetInvoiceStatusName(string status)
        {
            switch (status)
            {
                case "2":
                    return "已处理";
            }
            return "未处理";
        }
        /// <summary>
        /// "1" is company; every other value is personal.
        /// </summary>
        public string GetInvoiceTypeName(string type)
        {
            switch (type)
            {
                case "1":
                    return "公司";
            }
            return "个人";
        }
        /// <summary>
        /// Null gives an empty string; "1" is paper, while "2" and any other value read as
        /// electronic.
        /// </summary>
        public string GetInvoiceCategoryname(object type)
        {
            if (type!=null)
            {
                switch (type.ToString())
                {
                    case "1":
                        return "纸质发票";
                    case "2":
                        return "电子发票";
                }
                return "电子发票";
            }
            return "";
        }
        #endregion

        //输入页码转到
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int pageSize;
            // Non-numeric or non-positive input leaves the stored size unchanged. The redirect
            // runs either way, and since it carries no page query it lands on page 1.
            if (int.TryParse(this.txtPageNum.Text.Trim(), out pageSize))
            {
                if (pageSize > 0)
                {
                    Utils.WriteCookie(pageCode, "GarletixPage", pageSize.ToString(), 14400);
                }
            }
            Response.Redirect("followuser_list.aspx");
        }

        //取得cookie保存的页码
        private int GetPageSize(int _default_size)
        {
            int pageSize;
            // Example: a cookie of "25" gives 25, while a missing, "0" or "abc" cookie gives
            // _default_size.
            if (int.TryParse(Utils.GetCookie(pageCode, "GarletixPage"), out pageSize))
            {
                if (pageSize > 0)
                {
                    return pageSize;
                }
            }
            return _default_size;
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            //存查询那一次的值 
            LoadSearch();
        }

        /// <summary>
        /// 存查询那一次的值 
        /// </summary>
        private void LoadSearch()
        {
            searchDic["star"] = txtStar.Text;
            searchDic["end"] = txtEnd.Text;

            searchDic["page"] = "1";
            searchDic["keywords"] = txtKey.Text.Trim();            
            // A hidden-field value of "0" is replaced by the fixed code 101001 before saving.
            searchDic["city"] = hfCity.Value == "0" ? "101001" : hfCity.Value.Trim();

            // check is only ever set to "1". Since searchDic is fresh each request, an unchecked
            // box leaves the key absent, which InitSearch reads as unchecked.
            if (isCheckArea.Checked)
            {
                searchDic["check"] = "1";
            }

            // Saving before binding lets later first loads restore this search through InitSearch.
            Session[pageCode] = searchDic;
            BindData();
        }
    }
}
