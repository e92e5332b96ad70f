/*
 * Lists orders with follow-up filters (shipper phone, status, car or worker type, follow user,
 * review, channel, city, date range and more), together with order count and amount totals, and
 * exports orders to Excel. Page_Load hides some controls for B_S-role users. On first load it
 * fills the follow-user list and the type list before InitSearch, because restoring the saved
 * search selects values in those lists. InitSearch restores the dictionary kept in Session under
 * pageCode, overlaying query-string values such as page, or lets LoadSearch build one from the
 * controls. Both paths call BindData, which maps searchDic to the param dictionary for
 * OrderService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Common;
using System.Data;

namespace Garletix.Web.admin.other
{
    public partial class orderFollow_list : ManagePage
    {
        /// <summary>
        /// Car-type name that BindData looks up to restrict B_S-role users to that car type's code.
        /// </summary>
        public const string carType = "顺丰车";
        /// <summary>
        /// Menu type from the ordertypes query string; empty when the query lacks it.
        /// </summary>
        public string type = "1";
        /// <summary>
        /// Key for the permission and role checks, the Session entry holding the saved search, and
        /// the page-size cookie.
        /// </summary>
        public string pageCode = "orderFollow_list";
        public Dictionary<string, string> searchDic = new Dictionary<string, string>();
        public List<Order> orderList = new List<Order>();
        /// <summary>
        /// Sort and date-filter column. BindData switches it by the OrderByWay dropdown value 1, 2
        /// or 3 and keeps createTime otherwise.
        /// </summary>
        private string OrderByWay = "createTime";
        public bool isAdminControl = false;
        /// <summary>
        /// Sums over all orders matching param, read by the markup.
        /// </summary>
        public decimal totalPayAmount = 0.0M;
        public decimal totalAmount = 0.0M;
        /// <summary>
        /// Total count of matching orders from the page query, held as decimal for the markup.
        /// </summary>
        public decimal ordercount = 0.0M;

        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!GetAdminInfo().user_name.Contains("admin"))
            {
                isAdminControl = true;
            }
            else
            {
                isAdminControl = true;
            }
            type = DTRequest.GetString("ordertypes");
            // B_S-role users get the car-type, data-toggle and cancel-status areas hidden.
            if (ChkUserRole(pageCode, DTEnums.ActionEnum.B_S.ToString()))
            {
                ddlCar1.Visible = false;  //如果角色为微商用户，屏蔽车辆类型
                toggleDivData.Visible = false;
                ddlCancelStatus1.Visible = false;
                isAdminControl = true;
            }
            if (!IsPostBack)
            {
                // Runs only on the first load, so the follow-user items are not appended again on
                // each postback.
                BindFollowUserData();
                string ordertypes = type;
                // Without an ordertypes query value, the type saved with the last search decides
                // which list ddlCar gets, so the restored car value matches the bound list.
                Dictionary<string, string> savedDic = Session[pageCode] as Dictionary<string, string>;
                if (string.IsNullOrEmpty(ordertypes) && savedDic != null)
                    savedDic.TryGetValue("ordertypes", out ordertypes);
                if (!string.IsNullOrEmpty(ordertypes))
                {
                    // "3" fills ddlCar with worker types; any other or missing type fills it with
                    // car types.
                    if (ordertypes == "3")
                    {
                        BindWorkerDropData();
                    }
                    else
                    {
                        BindCarDropData();
                    }
                }
                else
                {
                    BindCarDropData();
                }
                // Must come after the list binding above, since restoring the search selects
                // values in those lists.
                InitSearch();
            }
        }

        //绑定关注人
        private void BindFollowUserData()
        {
            var data = new OrderService().GetByFollow();
            foreach (var item in data)
            {
                // Each follow-user name serves as both text and value, and the value is what the
                // filter sends.
                ddlFollowUser.Items.Add(new ListItem() { Text = item, Value = item });
            }
        }
        #endregion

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
                searchDic = Session[pageCode] as Dictionary<string, string>;
                //是否分页操作
                string pageIndex = DTRequest.GetString("page");
                if (!string.IsNullOrEmpty(pageIndex))
                    searchDic["page"] = pageIndex;

                //菜单重选控制
                string types = DTRequest.GetString("ordertypes");
                if (!string.IsNullOrEmpty(types))
                    searchDic["ordertypes"] = types;
                // Unlike page, ordertypes, amount and presnap, the review and channel values fall
                // back to "-1" (no filter) when the query omits them, instead of keeping the saved
                // value.
                string reviews = DTRequest.GetString("reviews");
                if (!string.IsNullOrEmpty(reviews))
                    searchDic["reviewStatus"] = reviews;
                else
                    searchDic["reviewStatus"] = "-1";
                string channeltype = DTRequest.GetString("channeltype");
                if (!string.IsNullOrEmpty(channeltype))
                    searchDic["channelType"] = channeltype;
                else
                    searchDic["channelType"] = "-1";
                string amount = DTRequest.GetString("amount");
                if (!string.IsNullOrEmpty(amount))
                    searchDic["amount"] = amount;
                string presnap = DTRequest.GetString("presnap");
                if (!string.IsNullOrEmpty(presnap))
                    searchDic["presnap"] = presnap;
                //----------------------------------------//
                //下拉绑定信息
                ddlStatus.SelectedValue = searchDic["status"];
                ddlDistinct.SelectedValue = searchDic["quchong"];
                ddlTousu.SelectedValue = searchDic["tousu"];
                ddlSurvivalState.SelectedValue = searchDic["survivalState"];
                if (searchDic.ContainsKey("car"))
                {
                    // Car and cancel reason go through FindByValue because their lists are rebuilt
                    // per type. A value not in the list gives index -1, which clears the
                    // selection.
                    this.ddlCar.SelectedIndex = ddlCar.Items.IndexOf(this.ddlCar.Items.FindByValue(searchDic["car"]));
                }
                if (searchDic.ContainsKey("cancelremarks"))
                {
                    this.ddlCancelRemork.SelectedIndex = ddlCancelRemork.Items.IndexOf(this.ddlCancelRemork.Items.FindByValue(searchDic["cancelremarks"]));
                }
                this.ddlTerminalType.SelectedValue = searchDic["TerminalType"];
                this.carTypeDropDown.SelectedValue = searchDic["carTypeDropDown"];
                txtKey.Text = searchDic["key"];
                dllOrderWay.SelectedValue = searchDic["OrderByWay"];
                txtStar.Text = searchDic["star"];
                txtEnd.Text = searchDic["end"];
                ddlCancelStatus.SelectedValue = searchDic["cancelorder"];
                ddlFollowUser.SelectedValue = searchDic["followUser"];
                ddlReview.SelectedValue = searchDic["reviewStatus"];
                hfChan.Value = searchDic["channelType"];
                if(searchDic.ContainsKey("MoveHomeType"))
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
                // A checked area box restores the city into the hidden field; otherwise it goes
                // into the select.
                if (searchDic.ContainsKey("check") && searchDic["check"] == "1")
                {
                    isCheckArea.Checked = true;
                    hfCity.Value = searchDic["city"];
                }
                else
                {
                    selCity.Value = searchDic["city"];
                }
                BindData();
            }
        }

        /// <summary>
        /// 存查询那一次的值 
        /// </summary>
        private void LoadSearch()
        {
            // Query values win. Without them, ordertypes and amount default to "0" and presnap to
            // empty, so BindData always finds these keys.
            string types = DTRequest.GetString("ordertypes");
            if (!string.IsNullOrEmpty(types))
                searchDic["ordertypes"] = types;
            else
                searchDic["ordertypes"] = "0";

            string amount = DTRequest.GetString("amount");
            string presnap = DTRequest.GetString("presnap");
            if (!string.IsNullOrEmpty(amount))
                searchDic["amount"] = amount;
            else
                searchDic["amount"] = "0";
            if (!string.IsNullOrEmpty(presnap))
                searchDic["presnap"] = presnap;
            else
                searchDic["presnap"] = "";
            //从界面上取值//
            searchDic["status"] = ddlStatus.SelectedValue;
            searchDic["quchong"] = ddlDistinct.SelectedValue;
            searchDic["followUser"] = ddlFollowUser.SelectedValue;
            searchDic["reviewStatus"] = ddlReview.SelectedValue;
            searchDic["channelType"] = hfChan.Value;
            searchDic["tousu"] = ddlTousu.SelectedValue;
            searchDic["survivalState"] = ddlSurvivalState.SelectedValue;
            searchDic["car"] = ddlCar.SelectedValue;
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";  //查询后要修改要跳转到页码
            searchDic["TerminalType"] = ddlTerminalType.SelectedValue;
            searchDic["carTypeDropDown"] = carTypeDropDown.SelectedValue;
            searchDic["OrderByWay"] = dllOrderWay.SelectedValue;
            searchDic["star"] = txtStar.Text;
            searchDic["end"] = txtEnd.Text;
            searchDic["cancelorder"] = ddlCancelStatus.SelectedValue;  //搜索取消状态
            searchDic["MoveHomeType"] = ddlMoveHomeType.SelectedValue; //搜索下单类型
            searchDic["cuohe"] = ddlCuohe.SelectedValue; //是否撮合
            searchDic["gendan"] = ddlGendan.SelectedValue; //是否跟单
            // A hidden-field value of "0" is replaced by the fixed code 101001.
            searchDic["city"] = hfCity.Value == "0" ? "101001" : hfCity.Value;
            searchDic["cancelremarks"] = ddlCancelRemork.SelectedValue;//取消原因搜索
            //将要查询记录保存
            if (isCheckArea.Checked)
            {
                // check is only ever set to "1". searchDic is fresh each request, so an unchecked
                // box leaves the key absent.
                searchDic["check"] = "1";
            }
            // Saved before binding so that paging and later first loads restore this search.
            Session[pageCode] = searchDic;
            BindData();

        }
        #endregion

        #region 绑定数据、操作数据===================================
        /// <summary>
        /// 绑定数据
        /// </summary>
        public void BindData()
        {

            // The page number comes from searchDic, which InitSearch updates from the page query.
            int pageIndex = searchDic["page"].ToInt(1);
            //直接输入每页显示的条数
            string othePageSize = DTRequest.GetString("pageSize");
            int pageSize=0;
            // A pageSize query value is written to the cookie first, and GetPageSize gets the
            // query value as its fallback. For example, pageSize=50 yields 50 even when the cookie
            // read returns nothing usable.
            if (string.IsNullOrEmpty(othePageSize))
            {
                pageSize = GetPageSize(30); //每页数量
            }
            else
            {
                Utils.WriteCookie(pageCode, "GarletixPage", othePageSize.ToString(), 14400);
                pageSize = GetPageSize(othePageSize.ToInt());
            }
            Dictionary<string, string> param = new Dictionary<string, string>();

            #region 动态条件

            // The search box matches the shipper's phone.
            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                param.Add("shipperTel", searchDic["key"]);
            }
            if (!string.IsNullOrEmpty(searchDic["ordertypes"]))
            {
                param.Add("ordertypes", searchDic["ordertypes"]);
            }
            if (!string.IsNullOrEmpty(searchDic["amount"]))
            {
                param.Add("amount", searchDic["amount"]);
            }
            if (!string.IsNullOrEmpty(searchDic["presnap"]))
            {
                param.Add("presnap", searchDic["presnap"]);
            }
            // The quchong choice is not a param entry; it goes to PageFollow as the separate
            // tomorrow argument.
            string tomorrow = "";
            if (!string.IsNullOrEmpty(searchDic["quchong"]))
            {
                tomorrow = searchDic["quchong"];
            }
            // Status -2 means all, and -1 and above are sent as filters. The dropdowns below use
            // -1 as their all value.
            if (searchDic["status"].ToInt() > -2)
            {
                param.Add("status", searchDic["status"]);
            }
            if (searchDic["tousu"].ToInt() > -1)
            {
                param.Add("lockstatus", searchDic["tousu"]);
            }
            if (searchDic["survivalState"].ToInt() > -1)
            {
                param.Add("survivalState", searchDic["survivalState"]);
            }
            if (searchDic["car"].ToInt() > -1)
            {
                param.Add("carType", searchDic["car"]);
            }

            //如果角色为微商用户成为顺丰用户，过滤车辆类型
            if (ChkUserRole(pageCode, DTEnums.ActionEnum.B_S.ToString()))
            {
                // Dictionary keys are case-sensitive by default, so this cartype entry sits beside
                // any carType entry added above. When the name is not found, the value is null.
                param.Add("cartype", new CarTypeDictionaryService().GetCarIdByName(carType)?.code.ToString());
            }

            if (searchDic["TerminalType"].ToInt() > -1)
            {
                param.Add("TerminalType", searchDic["TerminalType"]);
            }

            // These three compare text to "-1" instead of parsing numbers.
            if (searchDic["followUser"] != "-1")
            {
                param.Add("followUser", searchDic["followUser"]);
            }
            if (searchDic["reviewStatus"] != "-1")
            {
                param.Add("reviewStatus", searchDic["reviewStatus"]);
            }
            if (searchDic["channelType"] != "-1")
            {
                param.Add("channelType", searchDic["channelType"]);
            }

            if (searchDic["OrderByWay"].ToInt() > -1)
            {
                if (searchDic["OrderByWay"].ToInt() == 1)
                {
                    OrderByWay = "createTime";
                }
                else if (searchDic["OrderByWay"].ToInt() == 2)
                {
                    OrderByWay = "bookTime";
                }
                else if (searchDic["OrderByWay"].ToInt() == 3)
                {
                    OrderByWay = "finishTime";
                }
            }
            // An admin with an area name is filtered to it and the city selection is ignored; a
            // non-empty admin channel is added as a filter.
            string areaCode = GetAdminInfo().areaname;
            string channel = GetAdminInfo().channel;
            if (!string.IsNullOrEmpty(channel))
            {
                param.Add("channel", channel);  //客户登录是无线条件
            }
            if (!string.IsNullOrEmpty(areaCode))
            {
                param.Add("city", areaCode);
            }
            else
            {
                
                if (!string.IsNullOrEmpty(searchDic["city"]) && searchDic["city"] != "0")
                {
                    if (isCheckArea.Checked)
                    {
                        string cityName = new CityService().GetModel(searchDic["city"].ToInt()).name;
                        param.Add("city", cityName);
                    }
                }
            }

            // Date filters are prefixed with the sort column, so the range applies to that column:
            // sorting by value 2 with a start date sends "bookTime," plus the date. An unparsable
            // date becomes DateTime.MinValue.
            if (!string.IsNullOrEmpty(searchDic["star"]))
            {
                DateTime dt;
                DateTime.TryParse(searchDic["star"], out dt);
                param.Add("star", OrderByWay + "," + dt.ToString());
            }
            if (!string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime dt;
                DateTime.TryParse(searchDic["end"], out dt);
                // Adds one day so the whole end day is covered.
                param.Add("end", OrderByWay + "," + dt.AddDays(1).ToString());
            }

            #region  取消
            if (searchDic["cancelorder"].ToInt() > -1)
            {
                param.Add("cancelorder", searchDic["cancelorder"]);
            }

            #endregion

            #region 搬家类型

            if (searchDic["MoveHomeType"].ToInt() > -1)
            {
                param.Add("MoveHomeType", searchDic["MoveHomeType"]);
            }
            #endregion

            #region 撮合状态

            if (searchDic["cuohe"].ToInt() > -1)
            {
                param.Add("IsMatchOrder", searchDic["cuohe"]);
            }

            #endregion

            #region 跟单状态

            if (searchDic["gendan"].ToInt() > -1)
            {
                param.Add("FollowOrder", searchDic["gendan"]);
            }

            #endregion

            #region 取消原因
            // "取消原因" is the placeholder the bind methods insert, so it means no cancel-reason
            // filter.
            if (searchDic["cancelremarks"] != "取消原因")
            {
                param.Add("cancelremarks", searchDic["cancelremarks"]);
            }

            #endregion

            #endregion
            int cartype = -1;
            string ddCarType = searchDic["carTypeDropDown"].ToString();
            // Empty or "-1" keeps -1; any other value must be an integer, or int.Parse throws.
            if (!string.IsNullOrWhiteSpace(ddCarType)&&ddCarType!="-1")
            {
                cartype = int.Parse(ddCarType);
            }

          var pageInfo = new OrderService().PageFollow(pageIndex, pageSize, param, " order by " + OrderByWay + " desc", tomorrow, cartype);
            // The totals use param only, without the quchong choice or the carTypeDropDown value
            // passed to PageFollow.
            totalAmount = new OrderService().getTotalAmount(param);
            totalPayAmount = new OrderService().getTotalPayAmount(param);
            // Shows the page size in use; a size not in the list clears the selection.
            this.ddltxtPageNum.SelectedIndex = ddltxtPageNum.Items.IndexOf(this.ddltxtPageNum.Items.FindByValue(pageSize.ToString()));
            this.orderList = pageInfo.Items;
            this.ordercount = pageInfo.TotalItems;
            string ordertypes = DTRequest.GetString("ordertypes");
            // Pager links keep the current ordertypes query value, and InitSearch reads the page
            // back from the link.
            string pageUrl = Utils.CombUrlTxt("orderFollow_list.aspx", "page={0}&ordertypes={1}", "__id__", ordertypes);
            PageContent.InnerHtml = Utils.OutPageList(pageSize, pageIndex, pageInfo.TotalItems, pageUrl, 8);
        }

        //绑定订单搜索里面的车辆类型
        private void BindCarDropData()
        {
            var data = new CarTypeDictionaryService().GetList().ToList();
            // The placeholder with code -1 is the no-filter choice that BindData skips.
            data.Insert(0, new CarTypeDictionary() { code = -1, name = "车辆类型" });
            ddlCar.DataSource = data;
            ddlCar.DataTextField = "name";
            ddlCar.DataValueField = "code";
            ddlCar.DataBind();

            var cancelData = new OrderDictionaryService().GetCancelList();
            // Text and value are the same placeholder, which BindData treats as no filter.
            cancelData.Insert(0, new OrderDictionary() { value = "取消原因" });
            ddlCancelRemork.DataSource = cancelData;
            ddlCancelRemork.DataTextField = "value";
            ddlCancelRemork.DataValueField = "value";
            ddlCancelRemork.DataBind();

        }

        //绑定用工类型
        private void BindWorkerDropData()
        {
            // Worker types go into the same ddlCar list, so for ordertypes "3" the car filter
            // carries a worker type code.
            var data = new WorkerTypeDictionaryService().GetList().ToList();
            data.Insert(0, new WorkerTypeDictionary() { code = -1, name = "用工类型" });
            ddlCar.DataSource = data;
            ddlCar.DataTextField = "name";
            ddlCar.DataValueField = "code";
            ddlCar.DataBind();
            var cancelData = new OrderDictionaryService().GetCancelList();
            cancelData.Insert(0, new OrderDictionary() { value = "取消原因" });
            ddlCancelRemork.DataSource = cancelData;
            ddlCancelRemork.DataTextField = "value";
            ddlCancelRemork.DataValueField = "value";
            ddlCancelRemork.DataBind();
        }
        #endregion
        //查询
        protected void lbtnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // Rebuilds the search from the controls, resetting to page 1.
                LoadSearch();
            }
            catch (Exception)
            {
                throw;
            }
        }
        //取得cookie保存的页码
        private int GetPageSize(int _default_size)
        {
            int pageSize;
            // Example: a cookie of "50" gives 50; a missing, zero, negative or non-numeric cookie
            // gives _default_size.
            if (int.TryParse(Utils.GetCookie(pageCode, "GarletixPage"), out pageSize))
            {
                if (pageSize > 0)
                {
                    return pageSize;
                }
            }
            return _default_size;
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // param stays empty and no search values are read, so the export is the newest 10000
            // orders by creation time, whatever filters are set.
            Dictionary<string, string> param = new Dictionary<string, string>();
            var orders = new OrderService().Page(1, 10000, param, " order by createTime desc", "", -1);

            DataTable dt = new DataTable();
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
            // Values are set by column index, matching the header order above.
            foreach (var item in orders.Items)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item.orderNo;
                dr[1] = item.shipperName;
                dr[2] = item.bookTime;
                dr[3] = item.finishTime;
                dr[4] = item.startAddress;
                dr[5] = item.stopAddress;
                dr[6] = item.endAddress;
                dr[7] = item.businessName;
                dr[8] = item.carNo;
                dr[9] = GetCarName(item.carType);
                dr[10] = GetOrderStatusName(item.status, item.cancelStatus);
                dt.Rows.Add(dr);
            }
            ExportExcel(dt, "订单列表");
        }
    }
}
