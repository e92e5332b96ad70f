/*
 * Serves the admin order list, keeping the search criteria in a string dictionary stored in
 * Session under pageCode so pager links and later visits reuse the last search. On first load
 * Page_Load fills the follow-up staff, car or worker type and cancel-reason lists. InitSearch then
 * either has LoadSearch build criteria from the controls' default values, or restores the saved
 * criteria, applies query-string overrides and pushes them back into the controls. A search
 * postback runs LoadSearch again, which resets to page 1. BindData turns the criteria into a
 * condition dictionary for OrderService, fills orderList and the totals, and renders the pager.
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
using System.Linq;
using Garletix.Content.Service; 

namespace Garletix.Web.admin.order
{
    public partial class order_list : ManagePage
    {
       /// <summary>
       /// Holds the raw ordertypes query value read in Page_Load; BindData reads the query string
       /// again for the pager link rather than using this field.
       /// </summary>
       public string type = "1";
        /// <summary>
        /// Serves as the Session key for the saved search, the name of the page-size cookie and the
        /// page code passed to the role check.
        /// </summary>
        public string pageCode = "order_list";
        /// <summary>
        /// Search criteria keyed by names such as status, car and page; LoadSearch writes every key
        /// that InitSearch and BindData read with the indexer, so a saved dictionary lacking one of
        /// them would throw KeyNotFoundException.
        /// </summary>
        public Dictionary<string, string> searchDic = new Dictionary<string, string>();
        public List<Order> orderList = new List<Order>();
        /// <summary>
        /// Sort column; BindData replaces it only for order-way codes 1 to 3, and the same name is
        /// prefixed to the date filters, so any other code keeps createTime for both.
        /// </summary>
        private string OrderByWay = "createTime";
        public bool isAdminControl = false;
        /// <summary>
        /// These three are filled by BindData: two totals over the same conditions as the list, and
        /// the overall row count held as a decimal.
        /// </summary>
        public decimal totalPayAmount = 0.0m;
        public decimal totalAmount = 0.0m;
        public decimal ordercount =0.0m;
        /// <summary>
        /// Name looked up in BindData to get the car-type code that users with the SFCar role are
        /// restricted to.
        /// </summary>
        public const string carType = "顺丰车";
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!GetAdminInfo().user_name.Contains("admin"))
            {
                isAdminControl = true;
            }
            else {
                isAdminControl = true;
            }
            // Empty when the URL has no ordertypes; the first-load branch then falls back to the
            // value saved with the last search.
            type = DTRequest.GetString("ordertypes");
            // Users with the SFCar role lose the car and cancel filters and the data toggle;
            // BindData also limits their rows to the one car type.
            if (ChkUserRole(pageCode, DTEnums.ActionEnum.SFCar.ToString()))
            {
                ddlCar1.Visible = false;
                toggleDivData.Visible = false;
                ddlCancelStatus1.Visible = false;
                isAdminControl = true;
            }
            if (!IsPostBack)
            {
                BindFollowUserData();
                string initOrderTypes = type;
                Dictionary<string, string> savedSearch = Session[pageCode] as Dictionary<string, string>;
                // The saved ordertypes decides which list to build when the URL has none, so
                // returning to the page after a type 3 search still shows worker types.
                if (string.IsNullOrEmpty(initOrderTypes) && savedSearch != null)
                    savedSearch.TryGetValue("ordertypes", out initOrderTypes);
                if (!string.IsNullOrEmpty(initOrderTypes)) 
                {
                    // Type 3 fills ddlCar with worker types instead of car types; both bind
                    // methods also fill the cancel-reason list.
                    if (initOrderTypes == "3")
                    {
                        BindWorkerDropData();
                    }
                    else {
                        BindCarDropData();
                    }
                }
                else
                {
                    // The lists are filled before InitSearch, so the selected values restored
                    // there match items in the car and cancel-reason lists.
                    BindCarDropData();
                }
                InitSearch();
            }
            
        }
        //加载客服人员
        private void BindFollowUserData()
        {
            // Each staff name serves as both text and value; the items are appended only on first
            // load, so on postbacks the list relies on the control's view state.
            List<string> list = new OrderService().GetByFollow();
            for (int i = 0; i < list.Count; i++)
            {
                ListItem item = new ListItem
                {
                    Text = list[i],
                    Value = list[i]
                };
                ddlFollowUser.Items.Add(item);
            }

        }
        /// <summary>
        /// Without a saved search, LoadSearch builds one and binds; otherwise the saved dictionary
        /// is reused, query values for page, ordertypes, reviews, channeltype, amount and presnap
        /// overwrite its entries, the controls are set from it, and BindData runs.
        /// </summary>
        private void InitSearch()
        {
            if (Session[pageCode] == null)
            {
                LoadSearch();
            }
            else
            {
                // The overrides below change the dictionary object taken from Session; it is not
                // assigned back to Session afterwards.
                searchDic = Session[pageCode] as Dictionary<string, string>;
                string page = DTRequest.GetString("page");
                if (!string.IsNullOrEmpty(page))
                {
                    searchDic["page"] = page;
                }
                string ordertypes = DTRequest.GetString("ordertypes");
                if (!string.IsNullOrEmpty(ordertypes))
                {
                    searchDic["ordertypes"] = ordertypes;
                }
                string reviews = DTRequest.GetString("reviews");
                if (!string.IsNullOrEmpty(reviews))
                {
                    // Review status and channel keep their session value when the query string
                    // omits them, falling back to "-1" (no filter) if none is saved.
                    searchDic["reviewStatus"] = reviews;
                }
                else if (!searchDic.ContainsKey("reviewStatus")) {
                    searchDic["reviewStatus"] = "-1";
                }
                string channeltype = DTRequest.GetString("channeltype");
                if (!string.IsNullOrEmpty(channeltype))
                {
                    searchDic["channelType"] = channeltype;
                }
                else if (!searchDic.ContainsKey("channelType")) {
                    searchDic["channelType"] = "-1";
                }
                string amount = DTRequest.GetString("amount");
                if (!string.IsNullOrEmpty(amount))
                {
                    searchDic["amount"] = amount;
                }
                string presnap = DTRequest.GetString("presnap");
                if (!string.IsNullOrEmpty(presnap))
                {
                    searchDic["presnap"] = presnap;
                }
                // Setting SelectedValue throws ArgumentOutOfRangeException when the value is not
                // among the list's items, so these lists must still contain the values LoadSearch
                // stored.
                ddlStatus.SelectedValue = searchDic["status"];
                ddlDistinct.SelectedValue = searchDic["quchong"];
                ddlTousu.SelectedValue = searchDic["tousu"];
                ddlShipperCheck.SelectedValue = searchDic["paidcheck"];
                ddlReasonType.SelectedValue = searchDic["reasontype"];
                ddlSystel.SelectedValue = searchDic["systel"];
                ddlPaytype.SelectedValue = searchDic["paytype"];
                ddlSurvivalState.SelectedValue = searchDic["survivalState"];
                if (searchDic.ContainsKey("car"))
                {
                    // IndexOf(FindByValue(...)) yields -1 for a value not in the list, which
                    // clears the selection instead of throwing; ddlCar may hold car or worker
                    // types depending on ordertypes, so a saved code can be absent.
                    ddlCar.SelectedIndex = ddlCar.Items.IndexOf(ddlCar.Items.FindByValue(searchDic["car"]));
                }
                //加载取消原因
                if (searchDic.ContainsKey("cancelremarks")) {
                    ddlCancelRemork.SelectedIndex = ddlCancelRemork.Items.IndexOf(ddlCancelRemork.Items.FindByValue(searchDic["cancelremarks"]));
                }
                ddlTerminalType.SelectedValue = searchDic["TerminalType"];
                carTypeDropDown.SelectedValue = searchDic["carTypeDropDown"];
                txtKey.Text = searchDic["key"];
                dllOrderWay.SelectedValue = searchDic["OrderByWay"];
                txtStar.Text = searchDic["star"];
                txtEnd.Text = searchDic["end"];
                ddlCancelStatus.SelectedValue = searchDic["cancelorder"];
                ddlFollowUser.SelectedValue = searchDic["followUser"];
                ddlReview.SelectedValue = searchDic["reviewStatus"];
                hfChan.Value = searchDic["channelType"];
                if (searchDic.ContainsKey("MoveHomeType"))
                {
                    ddlMoveHomeType.SelectedValue = searchDic["MoveHomeType"];
                }
                if (searchDic.ContainsKey("cuohe"))
                {
                    ddlCuohe.SelectedValue = searchDic["cuohe"];
                }
                if (searchDic.ContainsKey("gendan"))
                {
                    ddlGendan.SelectedValue = searchDic["gendan"];
                }
                // The check key exists only if the area box was ticked when the search was saved;
                // then the city goes back into hfCity, otherwise into the selCity select.
                if (searchDic.ContainsKey("check") && searchDic["check"] == "1")
                {
                    isCheckArea.Checked = true;
                    hfCity.Value = searchDic["city"];
                }
                else
                {
                    selCity.Value = searchDic["city"];
                }
                // This branch binds directly; the branch without a saved search reaches BindData
                // through LoadSearch.
                BindData();
            }
        }

        /// <summary>
        /// Builds a new criteria set from query values and control state, saves it in Session and
        /// binds; it serves first visits without saved criteria and every search postback, and
        /// always starts at page 1.
        /// </summary>
        private void LoadSearch()
        {
            string ordertypes = DTRequest.GetString("ordertypes");
            if (!string.IsNullOrEmpty(ordertypes))
            {
                searchDic["ordertypes"] = ordertypes;
            }
            else
            {
                // Missing ordertypes and amount default to "0" and presnap to empty; BindData
                // skips empty values, so the "0" defaults are still sent as conditions.
                searchDic["ordertypes"] = "0";
            }
            string amount = DTRequest.GetString("amount");
            string presnap = DTRequest.GetString("presnap");
            if (!string.IsNullOrEmpty(amount))
            {
                searchDic["amount"] = amount;
            }
            else
            {
                searchDic["amount"] = "0";

            }
            if (!string.IsNullOrEmpty(presnap))
            {
                searchDic["presnap"] = presnap;
            }
            else
            {
                searchDic["presnap"] = "";

            }
            searchDic["status"] = ddlStatus.SelectedValue;
            searchDic["quchong"] = ddlDistinct.SelectedValue;
            searchDic["followUser"] = ddlFollowUser.SelectedValue;
            searchDic["reviewStatus"] = ddlReview.SelectedValue;
            searchDic["channelType"] = hfChan.Value;
            searchDic["tousu"] = ddlTousu.SelectedValue;
            searchDic["paidcheck"] = ddlShipperCheck.SelectedValue;
            searchDic["reasontype"] = ddlReasonType.SelectedValue;
            searchDic["systel"] = ddlSystel.SelectedValue;
            searchDic["paytype"] = ddlPaytype.SelectedValue;
            searchDic["survivalState"] = ddlSurvivalState.SelectedValue;
            searchDic["car"] = ddlCar.SelectedValue;
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";
            searchDic["TerminalType"] = ddlTerminalType.SelectedValue;
            searchDic["carTypeDropDown"] = carTypeDropDown.SelectedValue;
            searchDic["OrderByWay"] = dllOrderWay.SelectedValue;
            searchDic["star"] = txtStar.Text;
            searchDic["end"] = txtEnd.Text;
            searchDic["cancelorder"] = ddlCancelStatus.SelectedValue;
            searchDic["MoveHomeType"] = ddlMoveHomeType.SelectedValue;
            searchDic["cuohe"] = ddlCuohe.SelectedValue;
            searchDic["gendan"] = ddlGendan.SelectedValue;
            // A hidden city of "0" is stored as the fixed code 101001; BindData looks up a city
            // from this value only when the area box is checked and the admin has no area of their
            // own.
            searchDic["city"] = hfCity.Value == "0" ? "101001" : hfCity.Value;
            searchDic["cancelremarks"] = ddlCancelRemork.SelectedValue;
            // The key is added only when ticked; its absence is what makes InitSearch leave
            // isCheckArea unticked on later visits.
            if (isCheckArea.Checked)
            {
                searchDic["check"] = "1";
            }
            // Replaces any earlier search for this page in the session.
            Session[pageCode] = searchDic;
            BindData();
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        public void BindData()
        {
            // The page comes from the criteria, so both the page query value merged in InitSearch
            // and the "1" set by LoadSearch take effect here.
            int _pageIndex = StringExt.ToInt(searchDic["page"], 1);
            // An explicit pageSize query value is written to the page-size cookie before
            // GetPageSize runs; without it the cookie, or else the default of 30, decides.
            string pageSize = DTRequest.GetString("pageSize");
            int _pageSize = 0;
            if (string.IsNullOrEmpty(pageSize))
            {
                _pageSize = GetPageSize(30);
            }
            else
            {
                Utils.WriteCookie(pageCode, "GarletixPage", pageSize.ToString(), 14400);
                _pageSize = GetPageSize(StringExt.ToInt(pageSize));
            }
            // Only active filters go into cdic; Dictionary.Add throws on a repeated key, and each
            // key below is added at most once per call, city included, since its two adds are in
            // exclusive branches.
            Dictionary<string, string> cdic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                cdic.Add("shipperTel", searchDic["key"]);
            }
            if (!string.IsNullOrEmpty(searchDic["ordertypes"]))
            {
                cdic.Add("ordertypes", searchDic["ordertypes"]);
            }
            if (!string.IsNullOrEmpty(searchDic["amount"]))
            {
                cdic.Add("amount", searchDic["amount"]);
            }
            if (!string.IsNullOrEmpty(searchDic["presnap"]))
            {
                cdic.Add("presnap", searchDic["presnap"]);
            }
            // The distinct option is not a condition but a separate argument to Page; empty means
            // none.
            string count = "";
            if (!string.IsNullOrEmpty(searchDic["quchong"]))
            {
                count = searchDic["quchong"];
            }
            // Status uses -2 as its cut-off, so -1 is sent as a real status filter; the other
            // numeric filters below are active only from 0 upward.
            if (StringExt.ToInt(searchDic["status"]) > -2)
            {
                cdic.Add("status", searchDic["status"]);
            }
            if (StringExt.ToInt(searchDic["tousu"]) > -1)
            {
                cdic.Add("lockstatus", searchDic["tousu"]);
            }
            if (StringExt.ToInt(searchDic["paidcheck"]) > -1)
            {
                cdic.Add("paidcheck", searchDic["paidcheck"]);
            }
            if (StringExt.ToInt(searchDic["reasontype"]) > -1)
            {
                cdic.Add("reasontype", searchDic["reasontype"]);
            }
            if (StringExt.ToInt(searchDic["systel"]) > -1)
            {
                cdic.Add("systel", searchDic["systel"]);
            }
            if (StringExt.ToInt(searchDic["paytype"]) > -1)
            {
                cdic.Add("paytype", searchDic["paytype"]);
            }
            if (StringExt.ToInt(searchDic["survivalState"]) > -1)
            {
                cdic.Add("survivalState", searchDic["survivalState"]);
            }
            if (StringExt.ToInt(searchDic["car"]) > -1)
            {
                cdic.Add("carType", searchDic["car"]);
            }
            // The key cartype differs in case from carType above; the default dictionary comparer
            // is case-sensitive, so both can be present together. If the name lookup returns null,
            // the value added is null.
            if (ChkUserRole(pageCode, DTEnums.ActionEnum.SFCar.ToString()))
            {
                cdic.Add("cartype", new CarTypeDictionaryService().GetCarIdByName(carType)?.code.ToString());
            }
            if (StringExt.ToInt(searchDic["TerminalType"]) > -1)
            {
                cdic.Add("TerminalType", searchDic["TerminalType"]);
            }


            //跟进客服
            if (searchDic["followUser"] != "-1")
            {
                // This filter and the next two compare the raw string with "-1" instead of parsing
                // it, so any other text, even an empty one, is sent as a condition.
                cdic.Add("followUser", searchDic["followUser"]);
            }
            //审核状态
            if (searchDic["reviewStatus"] != "-1")
            {
                cdic.Add("reviewStatus", searchDic["reviewStatus"]);
            }
            //来源渠道
            if (searchDic["channelType"] != "-1")
            {
                cdic.Add("channelType", searchDic["channelType"]);
            }
            // Example: code 2 sorts by bookTime and makes the date filters read "bookTime,"
            // followed by the date; code 0 or unparsable text leaves createTime.
            if (StringExt.ToInt(searchDic["OrderByWay"]) > -1)
            {
                if (StringExt.ToInt(searchDic["OrderByWay"]) == 1)
                {
                    OrderByWay = "createTime";
                }
                else if (StringExt.ToInt(searchDic["OrderByWay"]) == 2)
                {
                    OrderByWay = "bookTime";
                }
                else if (StringExt.ToInt(searchDic["OrderByWay"]) == 3)
                {
                    OrderByWay = "finishTime";
                }
            }
            // The admin's own area overrides any city chosen in the search; only admins without an
            // area can filter by city, and then only with the area box ticked, by the city name
            // loaded from the stored id.
            string city = GetAdminInfo().areaname;//用户登录所在城市
            string channel = GetAdminInfo().channel;//用户所在渠道
            if (!string.IsNullOrEmpty(channel))
            {
                cdic.Add("channel", channel);
            }
            if (!string.IsNullOrEmpty(city))
            {
                cdic.Add("city", city);
            }
            else
            {
                if (!string.IsNullOrEmpty(searchDic["city"]) && searchDic["city"] != "0")
                {
                    if (isCheckArea.Checked)
                    {
                        string acy = new CityService().GetModel((long)StringExt.ToInt(searchDic["city"])).name;
                        cdic.Add("city", acy);
                    }

                }
            }
            if (!string.IsNullOrEmpty(searchDic["star"]))
            {
                DateTime tstar;
                DateTime.TryParse(searchDic["star"], out tstar);
                // Packs the sort column and the parsed start date into one comma-separated value.
                cdic.Add("star", OrderByWay + "," + tstar.ToString());
            }
            if (!string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime tend;
                DateTime.TryParse(searchDic["end"], out tend);
                // Example: an end of day D is sent as midnight of D plus one day, so a less-than
                // bound on that value still covers all of day D.
                cdic.Add("end", OrderByWay + "," + tend.AddDays(1).ToString());
            }
            //是否取消
            if (StringExt.ToInt(searchDic["cancelorder"]) > -1)
            {
                cdic.Add("cancelorder", searchDic["cancelorder"]);
            }
            //搬家类型
            if (StringExt.ToInt(searchDic["MoveHomeType"]) > -1)
            {
                cdic.Add("MoveHomeType", searchDic["MoveHomeType"]);
            }
            //错合筛选
            if (StringExt.ToInt(searchDic["cuohe"]) > -1)
            {
                cdic.Add("IsMatchOrder", searchDic["cuohe"]);
            }
            //跟单筛选
            if (StringExt.ToInt(searchDic["gendan"]) > -1)
            {
                cdic.Add("FollowOrder", searchDic["gendan"]);
            }

            //取消原因

            if (searchDic["cancelremarks"] != "取消原因")
            {
                cdic.Add("cancelremarks", searchDic["cancelremarks"]);
			}
            // The car-type list code goes to Page as a separate int; empty, whitespace or "-1"
            // mean no filter, and any other non-numeric text makes int.Parse throw
            // FormatException.
            int carTypeByCode = -1;
            string searchCarCode = searchDic["carTypeDropDown"].ToString();
            if(!string.IsNullOrWhiteSpace(searchCarCode)&& searchCarCode!="-1")
            {
                 carTypeByCode = int.Parse(searchCarCode);
            }
            Page<Order> _page = new OrderService().Page(_pageIndex, _pageSize, cdic, " order by " + OrderByWay + " desc", count, carTypeByCode);
            // Both totals use cdic only, without the distinct option or the car-type code that
            // Page receives.
            totalAmount = new OrderService().getTotalAmount(cdic);
            totalPayAmount = new OrderService().getTotalPayAmount(cdic);
            ddltxtPageNum.SelectedValue = _pageSize.ToString();
            orderList = _page.Items;
            // Total matching rows across all pages, not only the rows on this page.
            ordercount = (decimal)_page.TotalItems;
            var type = DTRequest.GetString("ordertypes");
            // Pager links carry only the page number and the current ordertypes; the other
            // criteria come back from Session when InitSearch runs on the next GET.
            var ExUrl = Utils.CombUrlTxt("order_list.aspx", "page={0}&ordertypes={1}",
                                            "__id__", type);
            PageContent.InnerHtml = Utils.OutPageList(_pageSize, _pageIndex, _page.TotalItems, ExUrl, 8);
        }

        /// <summary>
        /// Fills ddlCar with car types behind a leading item of code -1, which BindData's
        /// greater-than -1 test treats as no filter, then fills the cancel-reason list behind a
        /// leading item whose value BindData recognises as no filter.
        /// </summary>
        private void BindCarDropData()
        {
            List<CarTypeDictionary> list = new CarTypeDictionaryService().GetList().ToList();
            list.Insert(0, new CarTypeDictionary { code = -1, name = "车辆类型" });
            ddlCar.DataSource = list;//添加新列表源
            ddlCar.DataTextField = "name";
            ddlCar.DataValueField = "code";
            ddlCar.DataBind();
            //绑定取消原因
            List<OrderDictionary> model = new OrderDictionaryService().GetCancelList();
            model.Insert(0, new OrderDictionary { value = "取消原因" });
            ddlCancelRemork.DataSource = model;
            ddlCancelRemork.DataTextField = "value";
            ddlCancelRemork.DataValueField = "value";
            ddlCancelRemork.DataBind();

        }

        private void BindWorkerDropData()
        {

            // Fills the same ddlCar control with worker types, so for order type 3 the car
            // criterion carries a worker-type code into the carType condition.
            List<WorkerTypeDictionary> list = new WorkerTypeDictionaryService().GetList().ToList();
            list.Insert(0, new WorkerTypeDictionary { code = -1, name = "用工类型" });
            ddlCar.DataSource = list;//添加新列表源
            ddlCar.DataTextField = "name";
            ddlCar.DataValueField = "code";
            ddlCar.DataBind();
            //绑定取消原因
            List<OrderDictionary> model = new OrderDictionaryService().GetCancelList();
            model.Insert(0, new OrderDictionary { value = "取消原因" });
            ddlCancelRemork.DataSource = model;
            ddlCancelRemork.DataTextField = "value";
            ddlCancelRemork.DataValueField = "value";
            ddlCancelRemork.DataBind();
        }

        protected void lbtnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // Runs a fresh search from the controls, replacing the saved criteria and
                // returning to page 1; any exception is rethrown unchanged.
                LoadSearch();
            }
            catch (Exception)
            {
                throw;
            }
        }
        private int GetPageSize(int _default_size)
        {
            int _size;
            // A positive integer in the page-size cookie wins; zero, negative or unparsable text
            // gives the caller's default.
            if (int.TryParse(Utils.GetCookie(pageCode, "GarletixPage"), out _size)) { if (_size > 0) { return _size; } }

            return _default_size;
        }
        protected void btnExport_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> cdic = new Dictionary<string, string>();
            // The export passes an empty condition set, a fixed createTime order and no car-type
            // code, so it takes up to 10000 of the newest orders whatever the current search is.
            Page<Order> _page = new OrderService().Page(1, 10000, cdic, " order by createTime desc", "", -1);
            DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("订单编号");
            dt.Columns.Add("客户");
            dt.Columns.Add("开始时间");
            dt.Columns.Add("结束时间");
            dt.Columns.Add("始发地");
            dt.Columns.Add("经停地");
            dt.Columns.Add("目的地");
            dt.Columns.Add("司机");
            dt.Columns.Add("车牌号");
            dt.Columns.Add("用车类型");
            dt.Columns.Add("状态");
            foreach (Order v in _page.Items)
            {
                DataRow row = dt.NewRow();
                row[0] = v.orderNo;
                row[1] = v.shipperName;
                row[2] = v.bookTime;
                row[3] = v.finishTime;
                row[4] = v.startAddress;
                row[5] = v.stopAddress;
                row[6] = v.endAddress;
                row[7] = v.businessName;
                row[8] = v.carNo;
                row[9] = GetCarName(v.carType);
                row[10] = GetOrderStatusName(v.status, v.cancelStatus);
                dt.Rows.Add(row);
            }
            ExportExcel(dt, "订单列表");
        }

    }
}
