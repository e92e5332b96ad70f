/*
 * Lists records of VIP purchases (UserVIPSnapBuyLog) for an admin, with filters, paging, sales
 * totals and an Excel export. The filter values on the form are collected into searchDic. That
 * dictionary is stored in Session under pageCode, so a paging link that reloads the page with only
 * a page number can restore the same filters. BindData turns searchDic into the filter dictionary
 * the services read, narrows the results by the current manager's area, and loads the totals and
 * one page of records. The export button builds the same filters and writes every matching record
 * into a table. Each of the remaining public helpers does a single lookup by id.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Repository;
using Garletix.Content.Service;
using Garletix.Common;
using NPOI.HSSF.UserModel; //Excel的dll
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util; //日期
using NPOI.SS.UserModel; //单元格、公式
using NPOI.SS.Util; //区域

namespace Garletix.Web.admin.other.memberCenter
{
    /// <summary>
    /// 工人会费绑定列表页
    /// </summary>
    public class UserVipSnapBuyMember_list : ManagePage
    {
        /// <summary>
        /// Serves as the key of the saved search in Session and as the name of the page-size
        /// cookie, so it must differ between list pages.
        /// </summary>
        public string pageCode = "UserVipSnapBuyMember_list";
        public Dictionary<string, string> searchDic = new Dictionary<string, string>();
        /// <summary>
        /// Holds only the records of the current page, and is filled by BindData.
        /// </summary>
        public List<UserVIPSnapBuyLog> WorkerVIPSetting = new List<UserVIPSnapBuyLog>();
        string cityName = string.Empty;
        public int totalUserVipCountAsSo = 0;
        /// <summary>
        /// Set from GetTotalVipCount() with no filters, so it does not change with the search.
        /// </summary>
        public int totalUserVipCount = 0;
        public int totalFreeUserVipCount = 0;
        /// <summary>
        /// Sum over all records that match the current filters, not just the shown page.
        /// </summary>
        public decimal totalSumAmount = 0;
        public decimal totalSumAmountAsSo = 0; //搜索的总销售金额

        protected HtmlForm form1;
        protected CheckBox isCheckArea;
        protected HtmlSelect selProvince;
        protected HtmlSelect selCity;
        protected DropDownList ddlOpenCar;
        protected DropDownList ddlFreeType;
        protected TextBox txtKey;
        protected HiddenField hfCity;
        protected HiddenField hfId;
        protected TextBox txtStar;
        protected TextBox txtEnd;
        protected DropDownList ddlRecentDay;
        protected TextBox txtNum;
        protected CheckBox cbvip;
        protected Button btnSearch;
        protected Button btnExport;
        protected TextBox txtPageNum;
        protected HtmlGenericControl PageContent;

        /// <summary>
        /// Filters are restored only on a first GET, which includes the redirect after a page-size
        /// change and paging links; on a postback the button and text-change handlers decide what
        /// gets loaded.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                InitSearch();
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            LoadSearch();
        }

        /// <summary>
        /// Copies every filter control into a fresh searchDic, resets it to page 1, saves it in
        /// Session and binds the list. The key, page, city, star, end and orderNum keys are always
        /// written here, which is why InitSearch and BindData read them without ContainsKey.
        /// </summary>
        private void LoadSearch()
        {
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";
            // A hidden city value of "0" is replaced by the fixed city id "101001". Any other
            // value, including an empty one, is kept as it is.
            searchDic["city"] = (hfCity.Value == "0" ? "101001" : hfCity.Value);
            searchDic["star"] = this.txtStar.Text;
            searchDic["end"] = this.txtEnd.Text;
            searchDic["WorkerType"] = ddlOpenCar.SelectedValue;
            searchDic["recentDay"] = ddlRecentDay.SelectedValue;
            searchDic["freetype"] = ddlFreeType.SelectedValue;
            searchDic["orderNum"] = txtNum.Text;
            if (isCheckArea.Checked)
            {
                searchDic["check"] = "1";
            }
            if (cbvip.Checked)
            {
                searchDic["cbvip"] = "1";
            }
            if (searchDic.ContainsKey("WorkerType"))
            {
                // FindByValue returns null when no item has this value. IndexOf(null) then gives
                // -1, and a SelectedIndex of -1 clears the selection.
                ddlOpenCar.SelectedIndex = ddlOpenCar.Items.IndexOf(ddlOpenCar.Items.FindByValue(searchDic["WorkerType"]));
            }
            // Saving the dictionary here is what lets InitSearch bring these filters back when a
            // paging link reloads the page.
            Session[pageCode] = searchDic;
            BindData();
        }

        /// <summary>
        /// On a first visit with nothing in Session, the current control values become the search.
        /// Otherwise the saved filters are copied back into the controls, and only the page number
        /// comes from the query string: a link with page=3 shows page 3 of the saved search.
        /// </summary>
        private void InitSearch()
        {
            if (Session[pageCode] == null)
            {
                LoadSearch();
            }
            else
            {
                // searchDic now refers to the same dictionary object held in Session, so setting
                // the page below also changes the saved search.
                searchDic = Session[pageCode] as Dictionary<string, string>;
                string page = DTRequest.GetString("page");
                if (!string.IsNullOrEmpty(page))
                {
                    searchDic["page"] = page;
                }

                this.txtKey.Text = searchDic["key"];
                // With the area check on, the saved city id goes back into hfCity, which
                // LoadSearch reads on the next search. Otherwise it is put into the city select.
                if (searchDic.ContainsKey("check") && searchDic["check"] == "1")
                {
                    isCheckArea.Checked = true;
                    hfCity.Value = searchDic["city"];
                }
                else
                {
                    selCity.Value = searchDic["city"];
                }
                this.txtStar.Text = searchDic["star"];
                this.txtEnd.Text = searchDic["end"];
                this.txtNum.Text = searchDic["orderNum"];
                if (searchDic.ContainsKey("cbvip") && searchDic["cbvip"] == "1")
                {
                    cbvip.Checked = true;
                }
                // The worker-type list is bound first so that FindByValue can find the saved id
                // among its items.
                if (searchDic.ContainsKey("WorkerType") && !string.IsNullOrEmpty(searchDic["WorkerType"]))
                {
                    this.DropDownListBind();
                    ddlOpenCar.SelectedIndex = ddlOpenCar.Items.IndexOf(ddlOpenCar.Items.FindByValue(searchDic["WorkerType"]));
                }
                if (searchDic.ContainsKey("recentDay"))
                {
                    ddlRecentDay.SelectedIndex = ddlRecentDay.Items.IndexOf(ddlRecentDay.Items.FindByValue(searchDic["recentDay"]));
                }
                if (searchDic.ContainsKey("freetype"))
                {
                    ddlFreeType.SelectedIndex = ddlFreeType.Items.IndexOf(ddlFreeType.Items.FindByValue(searchDic["freetype"]));
                }
                if (isCheckArea.Checked)
                {
                    searchDic["check"] = "1";
                }
                if (cbvip.Checked)
                {
                    searchDic["cbvip"] = "1";
                }
                BindData();
            }
        }

        /// <summary>       
        /// 绑定数据       
        /// </summary>       
        public void BindData()
        {
            // dic receives only the filters that are actually set. The same dic is passed to the
            // total and page queries below, so the sums and the list always use the same filters.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The key box is looked up as a phone number. A number with no matching user sends the
            // empty Guid as userId, so the filter is not dropped.
            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                UserBusiness user = new UserBusinessService().GetByTel(searchDic["key"]);
                string userId = user?.id.ToString() ?? Guid.Empty.ToString();
                dic.Add("userId", userId);
            }

            // A missing or non-numeric page value falls back to 1.
            int _pageindex = StringExt.ToInt(searchDic["page"], 1);
            int _page_size = GetPageSize(10);  //每页数量

            //操作人信息
            Manager my = ManagerUtils.GetCurrentUser();

            // Area rule. With the area check on and a real city chosen, the city's name without
            // its last character is sent as userids, but only if the manager has no area or the
            // manager's area contains that city; otherwise only mycity="1" is sent. With the check
            // off, a manager who has an area gets it sent as mycity. For a city name of four
            // characters, userids gets the first three.
            if (isCheckArea.Checked)
            {
                if (!string.IsNullOrEmpty(searchDic["city"]) && searchDic["city"] != "0" && searchDic["city"] != "请选择")
                {
                    string _cityName = new CityService().GetModel(StringExt.ToInt(searchDic["city"])).name;
                    if (!string.IsNullOrEmpty(my.areaname))
                    {
                        if (my.areaname.Contains(_cityName))
                        {
                            dic.Add("userids", _cityName.Substring(0, _cityName.Length - 1));
                        }
                        else
                        {
                            dic.Add("mycity", "1");
                        }
                    }
                    else
                    {
                        dic.Add("userids", _cityName.Substring(0, _cityName.Length - 1));
                    }

                }
            }
            else
            {
                if (!string.IsNullOrEmpty(my.areaname))
                {
                    dic.Add("mycity", my.areaname);
                }
            }


            // A start date is sent only when the text parses; text that does not parse adds no
            // start filter.
            if (!string.IsNullOrEmpty(searchDic["star"]))
            {
                DateTime _star;
                if (!DateTime.TryParse(searchDic["star"], out _star))
                {
                    _star = DateTime.Now;
                }
                else
                {
                    DateTime.TryParse(searchDic["star"], out _star);
                    dic.Add("star", _star.ToString());
                }
            }

            // The end bound is moved one day later, so an end typed as a bare date is sent as
            // midnight at the start of the following day.
            if (!string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime _end;
                if (DateTime.TryParse(searchDic["end"], out _end))
                {
                    DateTime.TryParse(searchDic["end"], out _end);
                    dic.Add("end", _end.AddDays(1).ToString());
                }
            }
            // The dropdown value is a worker-type id, but the filter uses that type's integer
            // code. If no type has the id, code is null and code.ToString() gives an empty string,
            // which is what gets added. The empty Guid is the placeholder item from
            // DropDownListBind and means no filter.
            if (searchDic.ContainsKey("WorkerType") && !searchDic["WorkerType"].Equals("") && !searchDic["WorkerType"].Equals(Guid.Empty.ToString()))
            {
                var workerTypeModel = new WorkerTypeDictionaryService().GetModelById(StringExt.ToGuid(searchDic["WorkerType"]));

                int? code = workerTypeModel?.code;

                dic.Add("WorkerType", code.ToString());
            }

            // recentDay and orderNum are sent together as one value joined by "|": recentDay "7"
            // with orderNum "3" gives "7|3". Without an orderNum, neither of them is sent.
            if (!string.IsNullOrEmpty(searchDic["orderNum"]) && searchDic.ContainsKey("recentDay") && !searchDic["recentDay"].Equals("") && !searchDic["recentDay"].Equals(Guid.Empty.ToString()))
            {
                dic.Add("recentDay", searchDic["recentDay"].ToString() + "|" + searchDic["orderNum"].ToString());
            }
            // A freetype of "-1" means no filter; any other non-empty value is sent as it is.
            if (!string.IsNullOrEmpty(searchDic["freetype"]) && searchDic.ContainsKey("freetype") && !searchDic["freetype"].Equals("") && !searchDic["freetype"].Equals("-1"))
            {
                dic.Add("freetype", searchDic["freetype"].ToString());
            }

            if (searchDic.ContainsKey("cbvip") && !string.IsNullOrEmpty(searchDic["cbvip"]))
            {
                dic.Add("cbvip", searchDic["cbvip"]);
            }

            // Each total builds its own service instance. Both sums take the filters, while the
            // VIP count below takes none.
            this.totalSumAmount = new UserVIPSnapBuyLogService().GetTotalAmount(dic);

            this.totalSumAmountAsSo = new UserVIPSnapBuyLogService().GetTotalAmountAsSo(dic);

            this.totalUserVipCount = new UserVIPSnapBuyLogService().GetTotalVipCount().Count;

            // Newest records come first. The page index comes from searchDic and the page size
            // from the cookie.
            Page<UserVIPSnapBuyLog> _pagelist = new UserVIPSnapBuyLogService().Page(_pageindex, _page_size, dic, " order by createtime desc");
            WorkerVIPSetting = _pagelist.Items;
            txtPageNum.Text = _page_size.ToString();
            // Paging links lead back to this page with a page parameter, which InitSearch reads on
            // the resulting GET.
            string pageUrl = Utils.CombUrlTxt("UserVipSnapBuyMember_list.aspx", "page={0}", new string[] { "__id__" });
            PageContent.InnerHtml = Utils.OutPageList(_page_size, _pageindex, _pagelist.TotalItems, pageUrl, 8);

            // 绑定工种下拉框
            DropDownListBind();
        }

        /// <summary>
        /// 通过工人id获取工人姓名
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDeviceNameByUserid(string id)
        {
            // Returns null when no user has this id. The tel and add-count helpers below follow
            // the same one-lookup-per-call pattern.
            var user = new UserBusinessService().GetById(id);
            return user?.name;
        }

        /// <summary>
        /// 通过工人id获取工人电话
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDeviceTelByUserid(string id)
        {
            var user = new UserBusinessService().GetById(id);
            return user?.tel;
        }

        /// <summary>
        /// 通过工人id获取工人加拍总量
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetAddSnapCountByUserid(string id)
        {
            var count = new SnapOrderTblService().GetWorkerAddTotalCount(id);
            return count.ToString();
        }

        /// <summary>
        /// 通过工人id获取工人注册时间
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DateTime GetDeviceTimeByUserid(string id)
        {
            UserBusiness _workModel = new UserBusinessService().GetById(id);
            // A missing user gives the current time rather than a registration time.
            return _workModel == null ? DateTime.Now : _workModel.createTime;
        }

        /// <summary>
        /// 通过用户id获取类型名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDeviceWorkerTypeByUserid(string id)
        {
            // A missing user gives a null code, so an empty string is passed to the worker-code
            // lookup.
            int? code = new UserBusinessService().GetById(id)?.carType;
            var usertype = new WorkerTypeDictionaryService().GetModelByWorkerCode(code.ToString());
            return usertype?.name;

        }

        /// <summary>
        /// 导出excel表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            #region 本地赋值

            // Captures the form into searchDic and Session just as LoadSearch does, but does not
            // bind the list. The export therefore uses the filters currently on the form even if
            // Search was not pressed.
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";
            searchDic["city"] = (hfCity.Value == "0" ? "101001" : hfCity.Value);
            searchDic["star"] = this.txtStar.Text;
            searchDic["end"] = this.txtEnd.Text;
            searchDic["WorkerType"] = ddlOpenCar.SelectedValue;
            searchDic["recentDay"] = ddlRecentDay.SelectedValue;
            searchDic["freetype"] = ddlFreeType.SelectedValue;
            searchDic["orderNum"] = txtNum.Text;
            if (isCheckArea.Checked)
            {
                searchDic["check"] = "1";
            }
            if (cbvip.Checked)
            {
                searchDic["cbvip"] = "1";
            }
            if (searchDic.ContainsKey("WorkerType"))
            {
                ddlOpenCar.SelectedIndex = ddlOpenCar.Items.IndexOf(ddlOpenCar.Items.FindByValue(searchDic["WorkerType"]));
            }

            Session[pageCode] = searchDic;
            #endregion


            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The filter dictionary below mirrors BindData: the same keys are built from the same
            // searchDic values.
            if (searchDic.Keys.Contains("key") && !string.IsNullOrEmpty(searchDic["key"]))
            {
                UserBusiness user = new UserBusinessService().GetByTel(searchDic["key"]);
                string userId = user?.id.ToString() ?? Guid.Empty.ToString();
                dic.Add("userId", userId);
            }

            //操作人信息
            Manager my = ManagerUtils.GetCurrentUser();

            if (isCheckArea.Checked)
            {
                if (!string.IsNullOrEmpty(searchDic["city"]) && searchDic["city"] != "0" && searchDic["city"] != "请选择")
                {
                    string _cityName = new CityService().GetModel(StringExt.ToInt(searchDic["city"])).name;
                    if (!string.IsNullOrEmpty(my.areaname))
                    {
                        if (my.areaname.Contains(_cityName))
                        {
                            dic.Add("userids", _cityName.Substring(0, _cityName.Length - 1));
                        }
                        else
                        {
                            dic.Add("mycity", "1");
                        }
                    }
                    else
                    {
                        dic.Add("userids", _cityName.Substring(0, _cityName.Length - 1));
                    }

                }
            }
            else
            {
                if (!string.IsNullOrEmpty(my.areaname))
                {
                    dic.Add("mycity", my.areaname);
                }
            }


            if (searchDic.ContainsKey("star") && !string.IsNullOrEmpty(searchDic["star"]))
            {
                DateTime _star;
                DateTime.TryParse(searchDic["star"], out _star);
                dic.Add("star", _star.ToString());
            }

            if (searchDic.ContainsKey("end") && !string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime _end;
                DateTime.TryParse(searchDic["end"], out _end);
                dic.Add("end", _end.AddDays(1).ToString());
            }
            // As in BindData, "-1" in freetype means no filter.
            if (!string.IsNullOrEmpty(searchDic["freetype"]) && !searchDic["freetype"].Equals("-1"))
            {
                dic.Add("freetype", searchDic["freetype"].ToString());
            }
            if (searchDic.ContainsKey("WorkerType") && !searchDic["WorkerType"].Equals("") && !searchDic["WorkerType"].Equals(Guid.Empty.ToString()))
            {

                var workerTypeModel = new WorkerTypeDictionaryService().GetModelById(StringExt.ToGuid(searchDic["WorkerType"]));

                int? code = workerTypeModel?.code;

                dic.Add("WorkerType", code.ToString());
            }

            if (!string.IsNullOrEmpty(searchDic["orderNum"]) && searchDic.ContainsKey("recentDay") && !searchDic["recentDay"].Equals("") && !searchDic["recentDay"].Equals(Guid.Empty.ToString()))
            {
                dic.Add("recentDay", searchDic["recentDay"].ToString() + "|" + searchDic["orderNum"].ToString());
            }

            if (searchDic.ContainsKey("cbvip") && !string.IsNullOrEmpty(searchDic["cbvip"]))
            {
                dic.Add("cbvip", searchDic["cbvip"]);
            }

            //查询全部数据
            Page<UserVIPSnapBuyLog> _pagelist = new UserVIPSnapBuyLogService().Page(1, 5000000, dic, " order by createtime desc");

            // Cells are written by column index, so the column order here must match the indexes
            // used below: 0 is the name, 1 and 2 are the start and end of the VIP grant, 3 is the
            // days and 4 is the amount.
            DataTable table = new DataTable();
            table.Columns.Add("工人姓名");
            table.Columns.Add("开始时间");
            table.Columns.Add("结束时间");
            table.Columns.Add("有效天数");
            table.Columns.Add("金额");

            // Each row costs two further lookups: the user's name by userId, and the VIP
            // correlation record by userVIPSettingCorrelationId. When no correlation record is
            // found, vip?. yields null for both time cells.
            foreach (var item in _pagelist.Items)
            {
                DataRow dr = table.NewRow();
                dr[0] = GetDeviceNameByUserid(item.userId.ToString());
                var vip = new UserVIPSettingCorrelationService().FirstOrDefault("where id=@0", item.userVIPSettingCorrelationId);
                dr[1] = vip?.startTime;
                dr[2] = vip?.endTime;
                dr[3] = item.serviceDays;
                dr[4] = item.amount;

                table.Rows.Add(dr);
            }
            // ExportExcel, inherited from ManagePage, receives the filled table and this title
            // string.
            ExportExcel(table, "工人会费绑定列表");
        }
        /// <summary>
        /// 获取当前页面分页数量
        /// </summary>
        /// <param name="_default_size"></param>
        /// <returns></returns>
        private int GetPageSize(int _default_size)
        {
            // A cookie value that is missing, unparsable or not positive falls back to
            // _default_size, which BindData passes as 10.
            int _pagesize;
            if (int.TryParse(Utils.GetCookie(pageCode, "GarletixPage"), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    return _pagesize;
                }
            }
            return _default_size;
        }
        /// <summary>
        /// Stores a positive page size in the cookie that GetPageSize reads, with 14400 passed as
        /// the lifetime to Utils.WriteCookie, and then redirects. The redirect arrives as a GET, so
        /// InitSearch reloads the saved filters with the new size. Invalid input is ignored but
        /// still causes the redirect.
        /// </summary>
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    Utils.WriteCookie(pageCode, "GarletixPage", _pagesize.ToString(), 14400);
                }
            }
            Response.Redirect("UserVipSnapBuyMember_list.aspx");
        }

        /// <summary>
        /// 获取城市名字
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDriverCity(Guid id)
        {
            // Returns the user's city, or null when no user has this id.
            var user = new UserBusinessService().GetById(id.ToString());
            return user?.city;
        }


        /// <summary>
        /// 获取剩余加拍
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDriverSnapCount(Guid id)
        {
            var user = new UserBusinessService().GetById(id.ToString());
            // Returns FreeSnapCount as text, or null when the user is missing. GetDriverSnapCount2
            // does the same with FreeSnapCount2.
            return user?.FreeSnapCount.ToString();
        }

        /// <summary>
        /// 获取剩余加拍
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDriverSnapCount2(Guid id)
        {
            var user = new UserBusinessService().GetById(id.ToString());
            return user?.FreeSnapCount2.ToString();
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserBusiness GetDriver(Guid id)
        {
            return new UserBusinessService().GetById(id.ToString());

        }

        /// <summary>
        /// 获取工人完成订单数量
        /// </summary>
        /// <param name="driverid"></param>
        /// <returns></returns>
        public int GetFinishedCount(string driverid)
        {
            // Each count comes straight from OrderService. The worker and driver variants call
            // different OrderService methods with the same id string.
            return new OrderService().WorkerFinishedOrder(driverid);

        }
        /// <summary>
        /// 获取司机完成订单数量
        /// </summary>
        /// <param name="driverid"></param>
        /// <returns></returns>
        public int GetDriverFinishedCount(string driverid)
        {
            return new OrderService().DriverFinishedOrder(driverid);

        }

        /// <summary>
        /// 获取工人抢单数量
        /// </summary>
        /// <param name="driverid"></param>
        /// <returns></returns>
        public int GetSnapCount(string driverid)
        {
            return new OrderService().WorkerSnapOrder(driverid);

        }
        /// <summary>
        /// 获取司机抢单数量
        /// </summary>
        /// <param name="driverid"></param>
        /// <returns></returns>
        public int GetDriverSnapCount(string driverid)
        {
            return new OrderService().DriverSnapOrder(driverid);

        }

        /// <summary>
        /// 获取分组优惠金额
        /// </summary>
        /// <param name="driverid"></param>
        /// <returns></returns>
        public decimal? GetGroupAmount(string driverid)
        {
            // driverid is converted to a Guid and used as the id of a group setting. The method
            // returns null when no setting matches.
            return new WorkerVIPGroupSettingService().GetModelById(StringExt.ToGuid(driverid))?.discountAmount;

        }

        /// <summary>
        /// 工种下拉菜单
        /// </summary>
        public void DropDownListBind()
        {
            // The first item is a placeholder whose value is the empty Guid, which BindData and
            // the export treat as no worker-type filter. DataBind replaces all existing items.
            var list = new WorkerTypeDictionaryService().GetWorkerListByStatus();
            list.Insert(0, new WorkerTypeDictionary { id = Guid.Empty, name = "请选择工种" });
            this.ddlOpenCar.DataSource = list;
            this.ddlOpenCar.DataTextField = "name";
            this.ddlOpenCar.DataValueField = "id";
            this.ddlOpenCar.DataBind();
        }
    }
}
