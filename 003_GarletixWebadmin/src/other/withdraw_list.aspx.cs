/*
 * Lists withdrawal records for the admin panel, keeping the search criteria in Session under
 * pageCode so pager links reuse them. On first load InitSearch restores the saved criteria or has
 * LoadSearch build them from the controls, and the search button reruns LoadSearch. BindData turns
 * the criteria into a condition dictionary, fills five totals from AccountLogService and
 * WithdrawService and pages the rows. The page size comes from a cookie written by
 * txtPageNum_TextChanged, and the export rebuilds the conditions from the controls without paging.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;
using System.Text;
using System.Collections.Generic;
using Garletix.Content.Service;

namespace Garletix.Web.admin.other
{
    public partial class withdraw_list : ManagePage
    {
        /// <summary>
        /// Session key for the saved search and name of the page-size cookie.
        /// </summary>
        public string pageCode = "withdraw_list";
        public Dictionary<string, string> searchDic = new Dictionary<string, string>();
        public List<V_Withdraw> withList = new List<V_Withdraw>();
        public bool isAdminControl = false;
        public decimal getWithdraw = 0.0m;// 总共提现
        public decimal noGetWithdraw = 0.0m;// 总共未提现 
        public decimal totalBrokeage = 0.0m;//总共佣金
        public decimal totalWithdraw = 0.0m;// 总共提现
        public decimal totalAmount = 0.0m;// 总共奖励
        /// <summary>
        /// Page number available to the markup; it changes only when a GET carries a page value.
        /// </summary>
        public string currentPage = "1";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before any data is loaded.
            ChkAdminLevel(pageCode, DTEnums.ActionEnum.View.ToString());
            if (!IsPostBack)
            {
                InitSearch();              
            }
        }

        private void InitSearch()
        {
            // Case-insensitive match, so any user name containing admin gets the admin controls.
            if (GetAdminInfo().user_name.ToLower().Contains("admin"))
            {
                isAdminControl = true;
            }
            if (Session[pageCode] == null)
            {
                LoadSearch();
            }
            else
            {
                // Only the key and date boxes are refilled from the saved criteria; the bank and
                // apply-status lists keep their default selections, yet their saved values still
                // filter the results.
                searchDic = Session[pageCode] as Dictionary<string, string>;
                string page = DTRequest.GetString("page");
                if (!string.IsNullOrEmpty(page))
                {
                    searchDic["page"] = page;
                    currentPage = page;
                }
                txtKey.Text = searchDic["key"];
                txtStar.Text = searchDic["star"];
                txtEnd.Text = searchDic["end"];
                BindData();

            }
        }

        private void LoadSearch()
        {
            // Always starts at page 1, and the dictionary built here replaces the saved criteria.
            searchDic["page"] = "1";
            searchDic["key"] = txtKey.Text;
            searchDic["star"] = txtStar.Text;
            searchDic["end"] = txtEnd.Text;
            searchDic["bankName"] = ddlbankName.SelectedValue;
            searchDic["applyStatus"] = ddlApplyStatus.SelectedValue;
            Session[pageCode] = searchDic;
            BindData();
        }
        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            LoadSearch();
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        public void BindData()
        {
            // A GET reads the page number from the query string; a search postback reads the page 1
            // that LoadSearch stored, even when its URL still carries an older "page".
            int _pageIndex = StringExt.ToInt(IsPostBack ? searchDic["page"] : DTRequest.GetString("page"), 1);
            int _pageSize = GetPageSize(10);
            Dictionary<string, string> cdic = new Dictionary<string, string>();
            // The key is sent under name; bank name and apply status treat empty or "0" as no
            // filter.
            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                cdic.Add("name", searchDic["key"]);
            }
            if (!string.IsNullOrEmpty(searchDic["bankName"]) && searchDic["bankName"] != "0")
            {
                cdic.Add("bankName", searchDic["bankName"]);
            }
            Page<V_Withdraw> _page;
            // A start date that does not parse is left out of the conditions.
            if (searchDic.ContainsKey("star") && !string.IsNullOrEmpty(searchDic["star"]))
            {
                DateTime tStar;
                if (!DateTime.TryParse(searchDic["star"], out tStar))
                {
                    tStar = DateTime.Now;
                }
                else
                {
                    DateTime.TryParse(searchDic["star"], out tStar);
                    cdic.Add("star", tStar.ToString());
                }
            }
            if (searchDic.ContainsKey("end") && !string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime end;
                // An end date that does not parse is dropped; a valid one is moved forward one
                // day.
                if (DateTime.TryParse(searchDic["end"], out end))
                {
                    DateTime.TryParse(searchDic["end"], out end);
                    cdic.Add("end", end.AddDays(1).ToString());
                }
            }
            if (!string.IsNullOrEmpty(searchDic["applyStatus"]) && searchDic["applyStatus"] != "0")
            {
                cdic.Add("applyStatus", searchDic["applyStatus"]);
            }
            // Each total is a separate service call over the same conditions as the page.
            totalBrokeage = new AccountLogService().GetTotalBrokeage(cdic, -1);
            totalWithdraw = new AccountLogService().GetTotalWithdraw(cdic, -1); 
            totalAmount = new AccountLogService().GetTotalAmount(cdic, -3);
            getWithdraw = new WithdrawService().GetWithdrawByType(cdic, 1);
            noGetWithdraw = new WithdrawService().GetWithdrawByType(cdic, 2);
            _page = new WithdrawService().Search(_pageIndex, _pageSize, cdic, " order by createtime desc");

            withList = _page.Items;
            // The page-size box is refilled with the size actually used: the cookie value, or else
            // the default of 10.
            txtPageNum.Text = _pageSize.ToString();
            // Pager links carry only the page number; the other criteria come back from Session on
            // the next GET.
            var ExUrl = Utils.CombUrlTxt("withdraw_list.aspx", "page={0}",
                                             "__id__");
            PageContent.InnerHtml = Utils.OutPageList(_pageSize, _pageIndex, _page.TotalItems, ExUrl, 8);
        }
        /// <summary>
        /// Apply status "3" and "2" get their own labels; any other value, null included, falls to
        /// the default label.
        /// </summary>
        public string GetApplyName(string type)
        {
            switch (type)
            {
                case "3":
                    return "拒绝";
                case "2":
                    return "同意";
                default:
                    return "待审核";
            }
        }
        /// <summary>
        /// Deal status "1" and any unknown value share the same label; "2" and "3" have their own.
        /// </summary>
        public string GetDealName(string type)
        {
            switch (type)
            {
                case "1":
                    return "未转账";
                case "2":
                    return "已转账";
                case "3":
                    return "转账失败";
                default:
                    return "未转账";
            }
        }
        /// <summary>
        /// Exports the filtered rows without the list's paging, up to 10000 of them.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Reads the controls directly and saves them as the current search, so the list shows
            // the exported filters on its next GET.
            searchDic["key"] = txtKey.Text;
            searchDic["star"] = txtStar.Text;
            searchDic["end"] = txtEnd.Text;
            searchDic["bankName"] = ddlbankName.SelectedValue;
            searchDic["applyStatus"] = ddlApplyStatus.SelectedValue;
            Session[pageCode] = searchDic;
            int _pageIndex = 1;
            int _pageSize = 10000;
            Dictionary<string, string> cdic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                cdic.Add("name", searchDic["key"]);
            }
            // As in BindData, the end date moves forward one day so the whole end day is included.
            if (!string.IsNullOrEmpty(searchDic["star"]))
            {
                // Unlike BindData, the start date is sent as typed, without being parsed.
                cdic.Add("star", searchDic["star"]);
            }
            DateTime end;
            // TryParse fails on an empty box, so no end condition is added then.
            if (DateTime.TryParse(searchDic["end"], out end))
            {
                cdic.Add("end", end.AddDays(1).ToString());
            }
            if (!string.IsNullOrEmpty(searchDic["bankName"]) && searchDic["bankName"] != "0")
            {
                cdic.Add("bankName", searchDic["bankName"]);
            }
            if (!string.IsNullOrEmpty(searchDic["applyStatus"]) && searchDic["applyStatus"] != "0")
            {
                cdic.Add("applyStatus", searchDic["applyStatus"]);
            }
            Page<V_Withdraw> _page = new WithdrawService().Search(_pageIndex, _pageSize, cdic, " order by createtime desc");
            DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("姓名");
            dt.Columns.Add("手机号");
            dt.Columns.Add("钱包总额");
            dt.Columns.Add("线上余额");
            dt.Columns.Add("线下余额");
            dt.Columns.Add("提现金额");
            dt.Columns.Add("提现至");
            dt.Columns.Add("提现账户");
            dt.Columns.Add("账户持有人");
            dt.Columns.Add("时间");
            dt.Columns.Add("申请状态");
            dt.Columns.Add("处理状态");
            dt.Columns.Add("操作时间");
            foreach (V_Withdraw v in _page.Items)
            {
                DataRow row = dt.NewRow();
                row[0] = v.name;
                row[1] = v.tel;
                row[2] = v.totalBalance;
                row[3] = v.onAmount;
                row[4] = v.offAmount;
                row[5] = v.amount;
                row[6] = v.bankName;
                row[7] = v.bankNo;
                row[8] = v.bankUser;
                row[9] = v.createTime;
                row[10] = GetApplyName(v.applyStatus.ToString());
                row[11] = GetDealName(v.dealStatus.ToString());
                row[12] = v.dealTime;
                dt.Rows.Add(row);
            }
            ExportExcel(dt, "提现列表");
        }

        public string GetDriverCity(Guid id)
        {
            // Returns the city of the UserBusiness record with this id, or null when none is
            // found.
            UserBusiness m = new UserBusinessService().GetById(id.ToString());
            if (null != m)
            {
                return m.city;
            }
            return null;
        }

        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int num;
            // Only a positive whole number is stored as the page size; anything else is ignored
            // before the redirect.
            if (int.TryParse(txtPageNum.Text.Trim(), out num))
            {
                if (num > 0)
                {
                    Utils.WriteCookie(pageCode, "GarletixPage", num.ToString(), 3600 * 4);
                }
            }
            // The redirect has no page value, so the GET restores the saved criteria and starts at
            // page 1 with the new size.
            Response.Redirect("withdraw_list.aspx");
        }
        private int GetPageSize(int _default_size)
        {
            int _size;
            // A positive integer in the page-size cookie wins; zero, negative or unparsable text
            // gives the default.
            if (int.TryParse(Utils.GetCookie(pageCode, "GarletixPage"), out _size)) { if (_size > 0) { return _size; } }
            return _default_size;
        }
    }
}
