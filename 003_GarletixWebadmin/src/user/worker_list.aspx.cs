/*
 * Lists workers on an admin page with filters, pages through them, and exports them to Excel. On
 * first load it shows the safe and clothes worker counts with their share of VIP workers, fills
 * the lookup dropdowns, and then either restores a search saved in Session or builds one from the
 * controls. LoadSearch and the export handlers copy the control values into searchDic and save it
 * under pageCode. BindData then turns searchDic into the filter dictionary passed to
 * UserWorkerService and fills workerList, blakMobileList and the pager. Because InitSearch selects
 * values inside the lists, the bind methods must run before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Web.Services;
using Garletix.Content.Service;
using Garletix.DTcms.Web.UI;
using Garletix.Repository;
using Garletix.Common;
using System.Web.UI.WebControls;
using Garletix.Content.Model;
using System.Web.UI;

namespace Garletix.Web.admin.user
{
    public partial class worker_list : ManagePage
    {
        public int type=1;
        public Area model = new Area();
        /// <summary>
        /// Static, so every request and every admin in the application shares one value.
        /// btnExportAll_Click writes it and the ToAjax web method reads it.
        /// </summary>
        public static string DivState = "";
        /// <summary>
        /// Used as the Session key for the saved search, as the cookie name for the page size, and
        /// as the page code for ChkUserRole.
        /// </summary>
        public string pageCode = "worker_list";
        /// <summary>
        /// Holds the raw control values by fixed keys such as "lock", "status", "province" and
        /// "page". On the first load it comes from Session; on a postback it starts empty and the
        /// handlers fill it from the controls.
        /// </summary>
        public Dictionary<string, string> searchDic = new Dictionary<string, string>();
        public List<UserWorker> workerList = new List<UserWorker>();
        /// <summary>
        /// Holds the phone numbers of the current page's workers that appear in SystemBlackList. It
        /// stays empty when the page has no rows.
        /// </summary>
        public List<string> blakMobileList = new List<string>();
        /// <summary>
        /// The car type name that WorkerTypeDictionaryService resolves to a code for users who hold
        /// the Car action.
        /// </summary>
        public const string carType = "顺丰车";
        /// <summary>
        /// These four display strings are set only on the first load. The page object is new for
        /// each request, so on a postback they keep their empty defaults.
        /// </summary>
        public string safeCount = "";
        public string safePer = "";
        public string clothesCount = "";
        public string clotherPer = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // This is a substring test on the admin user name, so any name that contains "admin"
            // keeps the export button.
            if (!GetAdminInfo().user_name.Contains("admin"))
            {
                btnExport.Visible = false;
            }
            // Both buttons are hidden on every request, postbacks included, whatever the role
            // checks say.
            btnReshedWorkerLeavel.Visible = false; 
            // For users with the Car action, the car type filter and the export button are hidden.
            // BindData then forces the car type filter itself.
            if (ChkUserRole(pageCode, Common.DTEnums.ActionEnum.Car.ToString()))
            {
                ddlCarType1.Visible = false;
                btnExport.Visible = false;
            }
            this.btnExportAll.Visible = false;
            if (!IsPostBack)
            {
                int SafeCount = new UserWorkerService().GetSafeWorkerCount();
                int ClothesCount = new UserWorkerService().GetClothesWorkerCount();
                int Count = new UserWorkerService().GetTotalWorkerVipCount();

                safeCount =SafeCount.ToString();
                clothesCount = ClothesCount.ToString();
                // The zero check avoids division by zero. Example: SafeCount 3 and Count 8 give
                // 300 / 8m = 37.5, shown as "37.5%". The multiplication by 100 is done in int
                // before the decimal division.
                if (Count != 0)
                {
                    safePer = Math.Round(SafeCount * 100 / decimal.Parse(Count.ToString()), 2).ToString() + "%";
                    clotherPer = Math.Round(ClothesCount * 100 / decimal.Parse(Count.ToString()), 2).ToString() + "%";
                }
                else
                {
                    safePer = "0%";
                    clotherPer = "0%";
                }




                // The three lists must be bound before InitSearch. It sets SelectedValue on them
                // and LoadSearch reads their SelectedValue, and neither works against an empty
                // list.
                BindCarDropData();
                BindWorkerLeavel();
                BindWorktype();
                InitSearch();
            }

        }
        /// <summary>
        /// Restores the last search from Session or, when none is saved, builds a fresh one. In
        /// both cases it ends by calling BindData.
        /// </summary>
        private void InitSearch()
        {
            if (Session[pageCode] == null)
            {
                LoadSearch();
            }
            else
            {
                // The saved dictionary is read with the plain indexer below for most keys, so
                // those keys must exist. LoadSearch and both export handlers write every one of
                // them. Only "star", "end", "userLeavelId", "carType" and "check" are checked with
                // ContainsKey first.
                searchDic = Session[pageCode] as Dictionary<string, string>;
                // A "page" query value from a pager link overrides the saved page number, so
                // paging keeps the other filters.
                string page = Common.DTRequest.GetString("page");
                if (!string.IsNullOrEmpty(page))
                {
                    searchDic["page"] = page;
                }
                ddlLock.SelectedValue = searchDic["lock"];
                ddlPass.SelectedValue = searchDic["status"];
                ddlSkillPass.SelectedValue = searchDic["skillstatus"];
                ddlWorkerOrderCounts.SelectedValue = searchDic["workerOrderCounts"];
                ddlBaseInfoStatus.SelectedValue = searchDic["baseInfoStatus"];
                ddlBondStatus.SelectedValue = searchDic["bondStatus"];
                ddlTrainStatus.SelectedValue = searchDic["trainStatus"];
                // FindByValue returns null when the saved code is no longer in the list.
                // IndexOf(null) then gives -1, which clears the selection instead of throwing.
                if (searchDic.ContainsKey("carType"))
                {
                    ddlCarType.SelectedIndex = ddlCarType.Items.IndexOf(ddlCarType.Items.FindByValue(searchDic["carType"]));
                }
                if (searchDic.ContainsKey("userLeavelId"))
                {
                    ddlWorkerLeavel.SelectedIndex = ddlWorkerLeavel.Items.IndexOf(ddlWorkerLeavel.Items.FindByValue(searchDic["userLeavelId"]));
                }
                txtKey.Text = searchDic["key"];
                ddValidateStatus.SelectedValue = searchDic["validateStatus"];
                ddIsValidate.SelectedValue = searchDic["isValidate"];
                ddIsBlock.SelectedValue = searchDic["isBlock"];
                ddIsVipUser.SelectedValue = searchDic["isVipUser"];
                ddlRecentDay.SelectedValue = searchDic["recentDay"];
                txtNum.Text = searchDic["orderNum"];
                // An empty saved work type falls back to "0", the value of the placeholder item
                // added in BindWorktype.
                if (!String.IsNullOrEmpty(searchDic["workType"].ToString()))
                {
                    ddlWorkertype.SelectedValue = searchDic["workType"].ToString();
                }
                else
                {
                    ddlWorkertype.SelectedValue ="0";
                }
                if (searchDic.ContainsKey("star"))
                {

                    txtStar.Text = searchDic["star"];
                }
                if (searchDic.ContainsKey("end"))
                {

                    txtEnd.Text = searchDic["end"];
                }
                // When the area box was checked, the area IDs go back into the hidden fields.
                // Otherwise they go into the HTML selects. LoadSearch itself always reads the
                // hidden fields.
                if (searchDic.ContainsKey("check") && searchDic["check"] == "1")
                {
                    isCheckArea.Checked = true;
                    hfProvince.Value = searchDic["province"];
                    hfCity.Value = searchDic["city"];
                    hfVillage.Value = searchDic["village"];
                }
                else
                {
                    selProvince.Value = searchDic["province"];
                    selCity.Value = searchDic["city"];
                    selVil.Value = searchDic["village"];
                }
                if (searchDic.ContainsKey("cbvip") && searchDic["cbvip"] == "1")
                {
                    this.cbvip.Checked = true;
                }
                // Normalizes "cbvip" to "1" or "". A saved value other than "1" becomes "".
                if (cbvip.Checked)
                {
                    searchDic["cbvip"] = "1";
                }
                else
                {
                    searchDic["cbvip"] = "";
                }
                BindData();
            }
        }
        /// <summary>
        /// Captures every filter control into searchDic with the page reset to 1, saves it in
        /// Session, and rebinds. The search button and the level refresh both come through here.
        /// </summary>
        private void LoadSearch()
        {
            searchDic["baseInfoStatus"] = ddlBaseInfoStatus.SelectedValue;
            searchDic["bondStatus"] = ddlBondStatus.SelectedValue;
            searchDic["trainStatus"] = ddlTrainStatus.SelectedValue;
            searchDic["lock"] = ddlLock.SelectedValue;
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";
            searchDic["status"] = ddlPass.SelectedValue;
            searchDic["skillstatus"] = ddlSkillPass.SelectedValue;
            searchDic["workerOrderCounts"] = ddlWorkerOrderCounts.SelectedValue;
           
            searchDic["carType"] = ddlCarType.SelectedValue;
            // Stores the hidden field value unchanged; "-1" means no area was chosen and BindData
            // skips it.
            searchDic["province"] = hfProvince.Value == "-1"?"-1":hfProvince.Value;
            searchDic["city"] = hfCity.Value == "-1" ? "-1" : hfCity.Value;
            searchDic["village"] = hfVillage.Value == "-1" ? "-1" : hfVillage.Value;

            searchDic["star"] = txtStar.Text;
            searchDic["end"] = txtEnd.Text;
            searchDic["validateStatus"] = ddValidateStatus.SelectedValue;
            searchDic["isValidate"] = ddIsValidate.SelectedValue;
            searchDic["isBlock"] = ddIsBlock.SelectedValue;
            searchDic["isVipUser"] = ddIsVipUser.SelectedValue;
            searchDic["orderNum"] = txtNum.Text;
            searchDic["recentDay"] = ddlRecentDay.SelectedValue;
            searchDic["userLeavelId"] = ddlWorkerLeavel.SelectedValue;
            searchDic["workType"] = ddlWorkertype.SelectedValue;
            // "check" is only ever set, never cleared here. InitSearch treats a missing key the
            // same as an unchecked box.
            if (isCheckArea.Checked)
            {
                searchDic["check"] = "1";
            }
            if (cbvip.Checked)
            {
                searchDic["cbvip"] = "1";
            }
            else {
                searchDic["cbvip"] ="";
            }
            // The dictionary is saved before binding, so a later GET without postback restores
            // this exact search through InitSearch.
            Session[pageCode] = searchDic;
            BindData();
        }
        /// <summary>
        /// Translates searchDic into the service's filter dictionary, runs one paged query, looks
        /// up blacklisted numbers for that page and renders the pager. Only filters with a real
        /// value are added, so an unset filter never reaches the service.
        /// </summary>
        public void BindData()
        {
            // A missing or unparsable page falls back to page 1.
            int _pageindex = StringExt.ToInt(searchDic["page"], 1);
            // A "pageSize" query value is also written to the cookie. Without it, GetPageSize uses
            // the cookie or the default of 30.
            string pageSize = DTRequest.GetString("pageSize");
            int _pagesize = 0;
            if (string.IsNullOrEmpty(pageSize))
            {
                _pagesize = GetPageSize(30); //每页数量
            }
            else
            {
                Utils.WriteCookie(pageCode, "GarletixPage", pageSize.ToString(), 14400);
                _pagesize = GetPageSize(pageSize.ToInt());
            }

            Dictionary<string, string> param = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                param.Add("name", searchDic["key"]);
            }
            // Dropdowns use -1 (or less) for "any". Only values above -1 are added, and the raw
            // string is passed through unchanged.
            if (StringExt.ToInt(searchDic["lock"]) > -1)
            {
                param.Add("islock", searchDic["lock"]);
            }

            if (StringExt.ToInt(searchDic["status"]) > -1)
            {
                param.Add("status", searchDic["status"]);
            }
            if (StringExt.ToInt(searchDic["skillstatus"]) > -1)
            {
                param.Add("skillstatus", searchDic["skillstatus"]);
            }
            if (StringExt.ToInt(searchDic["carType"]) > -1)
            {
                param.Add("carType", searchDic["carType"]);
            }
            if (StringExt.ToInt(searchDic["baseInfoStatus"]) > -1)
            {
                param.Add("baseInfoStatus", searchDic["baseInfoStatus"]);
            }
            if (StringExt.ToInt(searchDic["bondStatus"]) > -1)
            {
                param.Add("bondStatus", searchDic["bondStatus"]);
            }
            if (StringExt.ToInt(searchDic["trainStatus"]) > -1)
            {
                param.Add("trainStatus", searchDic["trainStatus"]);
            }
            if (StringExt.ToInt(searchDic["validateStatus"]) > -1)
            {
                param.Add("validateStatus", searchDic["validateStatus"]);
            }
            if (StringExt.ToInt(searchDic["isValidate"]) > -1)
            {
                param.Add("isValidate", searchDic["isValidate"]);
            }
            if (StringExt.ToInt(searchDic["isBlock"]) > -1)
            {
                param.Add("isBlock", searchDic["isBlock"]);
            }
            if (StringExt.ToInt(searchDic["isVipUser"]) > -1)
            {
                param.Add("isVipUser", searchDic["isVipUser"]);
            }
            // The order count filter needs both a count and a day choice; an empty or
            // all-zero-Guid day choice counts as unset. Example: day value 7 with count 3 is sent
            // as "7|3".
            if (!string.IsNullOrEmpty(searchDic["orderNum"]) && searchDic.ContainsKey("recentDay") && !searchDic["recentDay"].Equals("") && !searchDic["recentDay"].Equals(Guid.Empty.ToString()))
            {
                param.Add("recentDay", searchDic["recentDay"].ToString() + "|" + searchDic["orderNum"].ToString());
            }

            // Province is stored as a city-table ID and sent as its name from CityService.
            if (!string.IsNullOrEmpty(searchDic["province"]) && searchDic["province"] != "-1")
            {
                string province = "-1";
                if (StringExt.ToInt(searchDic["province"]) !=-1)
                {
                    province = new CityService().GetModel(StringExt.ToInt(searchDic["province"])).name;
                }
                param.Add("province",province);

            }
            // An admin's own area overrides the city filter the user picked. Only the part before
            // the first comma is used, so "A,B" filters on "A".
            var adminCityInfo = GetAdminInfo().areaname;
            if (!string.IsNullOrEmpty(adminCityInfo))
            {
                if (adminCityInfo.Contains(","))
                {
                    param.Add("city", adminCityInfo.Split(',')[0]);
                }
                else {
                    param.Add("city", adminCityInfo);
                }

            }
            else
            {
                // Without an admin area, the selected city ID is sent as its name from
                // CityService, in the same way as province.
                if (!string.IsNullOrEmpty(searchDic["city"]) && searchDic["city"] != "-1")
                {
                    string city = "-1";
                    if (StringExt.ToInt(searchDic["city"]) !=-1)
                    {
                        city = new CityService().GetModel(StringExt.ToInt(searchDic["city"])).name;
                    }
                    param.Add("city", city);

                }
            }
            // Village is skipped when empty or "0". Otherwise it is sent as its name, like
            // province.
            if (!string.IsNullOrEmpty(searchDic["village"]) && searchDic["village"] != "0")
            {
                string area = "-1";
                if (StringExt.ToInt(searchDic["village"]) != -1)
                {
                    area = new CityService().GetModel(StringExt.ToInt(searchDic["village"])).name;
                }
                param.Add("village", area);
            }
            // An unparsable start date adds no filter. A valid one is sent in the server's default
            // DateTime text form.
            if (searchDic.ContainsKey("star") && !string.IsNullOrEmpty(searchDic["star"]))
            {
                DateTime starTime;
                if (!DateTime.TryParse(searchDic["star"], out starTime))
                {
                    starTime = DateTime.Now;
                }
                else
                {
                    DateTime.TryParse(searchDic["star"], out starTime);
                    param.Add("star", starTime.ToString());
                }

            }
            if (searchDic.ContainsKey("end") && !string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime endtTime;
                if (DateTime.TryParse(searchDic["end"], out endtTime))
                {
                    DateTime.TryParse(searchDic["end"], out endtTime);
                    // One day is added to the end date, so a date-only end of the 5th becomes
                    // midnight of the 6th and takes in the whole end day.
                    param.Add("end", endtTime.AddDays(1).ToString());
                }

            }
            // Guid.Empty matches the placeholder item from BindWorkerLeavel, so choosing the
            // placeholder adds no level filter.
            if (searchDic.ContainsKey("userLeavelId") && !searchDic["userLeavelId"].Equals(Guid.Empty.ToString()) && !searchDic["userLeavelId"].Equals(""))
            {
                param.Add("userLeavelId", searchDic["userLeavelId"]);

            }
            // Dictionary keys are case-sensitive, so this "cartype" sits beside any "carType" from
            // the dropdown. If the name is not found, the value becomes null.
            if (ChkUserRole(pageCode, Common.DTEnums.ActionEnum.Car.ToString()))
            {
                param.Add("cartype", new WorkerTypeDictionaryService().GetWorkerIdByName(carType)?.code.ToString());
            }
            
            // The sort comes straight from the dropdown rather than from searchDic. On a GET,
            // InitSearch has already set the dropdown from Session, so the two match.
            string oby = " order by createTime desc";
            if (ddlWorkerOrderCounts.SelectedValue == "1")
            {
                oby = " order by totalAmount desc";
            }
            else if (ddlWorkerOrderCounts.SelectedValue == "2")
            {
                oby = " order by totalAmount asc";
            }

            if (!string.IsNullOrEmpty(searchDic["cbvip"] ))
            {
                param.Add("cbvip", searchDic["cbvip"]);
            }
            // "0" is the placeholder from BindWorktype. The chosen code is turned into the
            // dictionary id, and an unknown code gives an empty string.
            if (!string.IsNullOrEmpty(searchDic["workType"]) && searchDic["workType"]!="0" )
            {
                param.Add("worktype",(new WorkerTypeDictionaryService().GetModelByWorkerCode(searchDic["workType"])?.id).ToString());
            }
            // Returns only the requested page in Items and the full match count in TotalItems,
            // which the pager uses.
            Page<UserWorker> page = Content.Service.AppService.UserWorkerService.GetWorkerList(_pageindex, _pagesize, param, oby);
            workerList = page.Items;
            // Skipped for an empty page, so the IN list is never built from zero numbers. The
            // page's phone numbers are passed as an array for the IN parameter.
            if (workerList.Count > 0)
            {
             blakMobileList=   DbHelper.CurrentDb.Query<string>("select Mobile from SystemBlackList where Mobile in (@Mobiles)", new
                {
                    Mobiles = workerList.Select(t => t.tel).ToArray()
                }).ToList();
            }
            // Keeps the page-size dropdown in step with the size actually used, whether it came
            // from the query, the cookie or the default.
            this.ddltxtPageNum.SelectedValue = _pagesize.ToString();
            // Pager links go back to this page with only "page" in the query, which InitSearch
            // merges into the saved search.
            string pageUrl =Utils.CombUrlTxt("worker_list.aspx",
                                     "page={0}",
                                     "__id__");

            this.PageContent.InnerHtml = Utils.OutPageList(_pagesize, _pageindex, page.TotalItems, pageUrl, 8);
        }
        /// <summary>
        /// Fills the car type list from CarTypeDictionaryService, with the code as value.
        /// </summary>
        private void BindCarDropData()
        {
            List<CarTypeDictionary> list = new CarTypeDictionaryService().GetList().ToList();
            // The placeholder uses code -1, so BindData's "> -1" test treats it as no car type
            // filter.
            list.Insert(0, new CarTypeDictionary { code = -1, name = "车型" });
            ddlCarType.DataSource = list;
            ddlCarType.DataTextField = "name";
            ddlCarType.DataValueField = "code";
            ddlCarType.DataBind();
        }
        private void BindWorkerLeavel()
        {
            List<UserLeavel> list = new UserLeavelService().GetList().ToList();
            // The placeholder uses Guid.Empty, which BindData checks for to skip the level filter.
            list.Insert(0, new UserLeavel { id = Guid.Empty, leavelName = "推送等级" });
            ddlWorkerLeavel.DataSource = list;
            ddlWorkerLeavel.DataTextField = "leavelName";
            ddlWorkerLeavel.DataValueField = "id";
            ddlWorkerLeavel.DataBind();
        }
        public void BindWorktype()
        {
            List<WorkerTypeDictionary> list = new WorkerTypeDictionaryService().GetList().ToList();
            // The placeholder uses code 0, which InitSearch uses as a fallback and BindData skips.
            list.Insert(0, new WorkerTypeDictionary { code=0, name = "工种" });
            ddlWorkertype.DataSource = list;
            ddlWorkertype.DataTextField = "name";
            ddlWorkertype.DataValueField = "code";
            ddlWorkertype.DataBind();
        }
        /// <summary>
        /// Maps the upload flag to the text for uploaded or not uploaded.
        /// </summary>
        public string GetIsValidate(bool isValidateType)
        {
            if (isValidateType)
            {
                return "已上传";
            }
            return "未上传";
        }
        /// <summary>
        /// Runs one OrderService query for each call.
        /// </summary>
        public int GetFinishedCount(String workerid)
        {
            return new OrderService().WorkerFinishedOrder(workerid);
        }
        /// <summary>
        /// Status 1, 2 and 3 map to pending, passed and failed. Any other value, 0 included, gives
        /// the no-image text.
        /// </summary>
        public string GetWorkerValidate(int validateStatus)
        {

            switch (validateStatus)
            {
                case 1:
                    return "待验证";
                case 2:
                    return "验证通过";
                case 3:
                    return "验证不通过";
                default:
                    return "无图片";
            }

        }
        /// <summary>
        /// 获取工人等级
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetWorkerLeavel(Guid id)
        {
            // Returns null when no level record is found for the user.
            return new WorkerLeavelService().getLevelModelByUserId(id.ToString())?.leavelName;
        }
        /// <summary>
        /// A new search always starts again from page 1, because LoadSearch resets "page".
        /// </summary>
        protected void lbtnSearch_Click(object sender, EventArgs e)
        {
            LoadSearch();
        }
        protected void btnDelele_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Creates a new CommentService and queries it for each call.
        /// </summary>
        public decimal GetWorkerScore(Guid id)
        { 
        return new CommentService().GetWorkerStar(id);
        }
        /// <summary>
        /// 取得当前cookie中保存的PageSize
        /// </summary>
        /// <param name="_default_size">默认值</param>
        /// <returns></returns>
        private int GetPageSize(int _default_size)
        {
            int _cookie_size;
            // Only a positive integer cookie is used. Missing, non-numeric, zero or negative
            // values fall back to the given default. Example: cookie "0" with default 30 gives 30.
            if (int.TryParse(Utils.GetCookie(pageCode, "GarletixPage"), out _cookie_size))
            {
                if (_cookie_size > 0)
                    return _cookie_size;
            }
            return _default_size;
        }

        /// <summary>
        /// Exports up to 5000 workers on the first page of the current filters as an Excel sheet.
        /// It saves the filters to Session first, so the next plain load shows the same search. It
        /// uses only part of BindData's filters: no date range, level, work type, validation or
        /// block filters, and no admin area override.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            searchDic["validateStatus"] = ddValidateStatus.SelectedValue;
            searchDic["isValidate"] = ddIsValidate.SelectedValue;
            searchDic["isBlock"] = ddIsBlock.SelectedValue;
            searchDic["isVipUser"] = ddIsVipUser.SelectedValue;
            searchDic["recentDay"] = ddlRecentDay.SelectedValue;
            searchDic["orderNum"] = txtNum.Text;
            searchDic["baseInfoStatus"] = ddlBaseInfoStatus.SelectedValue;
            searchDic["bondStatus"] = ddlBondStatus.SelectedValue;
            searchDic["trainStatus"] = ddlTrainStatus.SelectedValue;
            searchDic["lock"] = ddlLock.SelectedValue;
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";
            searchDic["status"] = ddlPass.SelectedValue;
            searchDic["skillstatus"] = ddlSkillPass.SelectedValue;

            searchDic["carType"] = ddlCarType.SelectedValue;
            // Uses the same "1" or "" form for cbvip that InitSearch and BindData expect.
            searchDic["cbvip"] = cbvip.Checked ? "1" : "";
            searchDic["workerOrderCounts"] = ddlWorkerOrderCounts.SelectedValue;
            searchDic["workType"] = ddlWorkertype.SelectedValue;
            // Unlike LoadSearch, area values come from the hidden fields or from the selects,
            // depending on the area checkbox, as InitSearch restores them.
            if(isCheckArea.Checked){
                searchDic["province"] = hfProvince.Value;
                searchDic["city"] = hfCity.Value;
                searchDic["village"] = hfVillage.Value;
            }else{
                searchDic["province"] = selProvince.Value;
                searchDic["village"] = selVil.Value;
                searchDic["city"] = selCity.Value;
            }
            // searchDic is new on a postback. Saving it replaces the stored search with this one,
            // which has no date, level or "check" keys; InitSearch guards those with ContainsKey.
            Session[pageCode] = searchDic;

            int _pageindex = StringExt.ToInt(searchDic["page"], 1);
            int _pagesize =GetPageSize(5000);
            Dictionary<string, string> param = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                param.Add("name", searchDic["key"]);
            }
            if (StringExt.ToInt(searchDic["lock"]) > -1)
            {
                param.Add("islock", searchDic["lock"]);
            }

            if (StringExt.ToInt(searchDic["status"]) > -1)
            {
                param.Add("status", searchDic["status"]);
            }
            if (StringExt.ToInt(searchDic["carType"]) > -1)
            {
                param.Add("carType", searchDic["carType"]);
            }
            if (StringExt.ToInt(searchDic["baseInfoStatus"]) > -1)
            {
                param.Add("baseInfoStatus", searchDic["baseInfoStatus"]);
            }
            if (StringExt.ToInt(searchDic["bondStatus"]) > -1)
            {
                param.Add("bondStatus", searchDic["bondStatus"]);
            }
            if (StringExt.ToInt(searchDic["trainStatus"]) > -1)
            {
                param.Add("trainStatus", searchDic["trainStatus"]);
            }
            if (StringExt.ToInt(searchDic["isVipUser"]) > -1)
            {
                param.Add("isVipUser", searchDic["isVipUser"]);
            }
            if (!string.IsNullOrEmpty(searchDic["orderNum"]) && searchDic.ContainsKey("recentDay") && !searchDic["recentDay"].Equals("") && !searchDic["recentDay"].Equals(Guid.Empty.ToString()))
            {
                param.Add("recentDay", searchDic["recentDay"].ToString() + "|" + searchDic["orderNum"].ToString());
            }


            // The city is sent only when the area checkbox is on. The ID is turned into a name
            // without the -1 guard that BindData uses.
            if (!string.IsNullOrEmpty(searchDic["city"]) && searchDic["city"] != "-1")
            {

                if (isCheckArea.Checked)
                {

                    string city = new CityService().GetModel(StringExt.ToInt(searchDic["city"])).name;
                    param.Add("city", city);

                }
            }
            if (!string.IsNullOrEmpty(searchDic["cbvip"] ))
            {
                param.Add("cbvip", searchDic["cbvip"]);
            }
            // The page size is fixed at 5000 here, and the result is sorted newest first whatever
            // the sort dropdown says.
            Page<UserWorker> page = Content.Service.AppService.UserWorkerService.GetWorkerList(_pageindex, 5000, param, " order by createTime desc");
            DataTable dt = new DataTable();
            dt.Columns.Add("姓名");
            dt.Columns.Add("手机");
            dt.Columns.Add("身份证");
            dt.Columns.Add("注册时间");
            dt.Columns.Add("是否冻结");
            dt.Columns.Add("城市");
            dt.Columns.Add("车型");
            dt.Columns.Add("基础信息审核");
            dt.Columns.Add("保证金状态");
            dt.Columns.Add("培训");
            dt.Columns.Add("认证");
            dt.Columns.Add("启用状态");

            // Each row follows the column order above. GetCarName, GetUserPassName and
            // GetUserLockName turn codes into display text.
            foreach (UserWorker item in page.Items)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item.name;
                dr[1] = item.tel;
                dr[2] = item.idCard;
                dr[3] = item.createTime;
                // Freeze status is written as text here. Column 11 also derives from isBlock,
                // through GetUserLockName.
                dr[4] = item.isBlock ? "已冻结" : "正常";
                dr[5] = item.city;
                dr[6] = GetCarName(item.workerType);
                dr[7] = GetUserPassName(item.baseInfoStatus);
                dr[8] = GetUserPassName(item.bondStatus);
                dr[9] = GetUserPassName(item.trainStatus);
                dr[10] = GetUserPassName(item.status);
                dr[11] = GetUserLockName(item.isBlock);
                dt.Rows.Add(dr);
            }
            // ExportExcel receives the table and the sheet title.
            ExportExcel(dt, "工人列表");

        }
        /// <summary>
        /// Exports every matching worker without paging, with fewer filters than the single-page
        /// export. Province comes from the hidden field and city and village from the selects,
        /// whatever the area checkbox says. City and village are saved but not sent as filters.
        /// </summary>
        protected void btnExportAll_Click(object sender, EventArgs e)
        {
            searchDic["validateStatus"] = ddValidateStatus.SelectedValue;
            searchDic["isValidate"] = ddIsValidate.SelectedValue;
            searchDic["isBlock"] = ddIsBlock.SelectedValue;
            searchDic["isVipUser"] = ddIsVipUser.SelectedValue;
            searchDic["recentDay"] = ddlRecentDay.SelectedValue;
            searchDic["orderNum"] = txtNum.Text;
            searchDic["baseInfoStatus"] = ddlBaseInfoStatus.SelectedValue;
            searchDic["bondStatus"] = ddlBondStatus.SelectedValue;
            searchDic["trainStatus"] = ddlTrainStatus.SelectedValue;
            searchDic["lock"] = ddlLock.SelectedValue;
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";
            searchDic["status"] = ddlPass.SelectedValue;
            searchDic["skillstatus"] = ddlSkillPass.SelectedValue;

            searchDic["carType"] = ddlCarType.SelectedValue;
            searchDic["cbvip"] = cbvip.Checked ? "1" : "";
            searchDic["workerOrderCounts"] = ddlWorkerOrderCounts.SelectedValue;
            searchDic["workType"] = ddlWorkertype.SelectedValue;
            searchDic["province"] = hfProvince.Value;
            searchDic["city"] = selCity.Value;
            searchDic["village"] = selVil.Value;
            Session[pageCode] = searchDic;
            Dictionary<string, string> param = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                param.Add("name", searchDic["key"]);
            }
            if (StringExt.ToInt(searchDic["lock"]) > -1)
            {
                param.Add("islock", searchDic["lock"]);
            }

            if (StringExt.ToInt(searchDic["status"]) > -1)
            {
                param.Add("status", searchDic["status"]);
            }
            if (StringExt.ToInt(searchDic["carType"]) > -1)
            {
                param.Add("carType", searchDic["carType"]);
            }
            if (StringExt.ToInt(searchDic["baseInfoStatus"]) > -1)
            {
                param.Add("baseInfoStatus", searchDic["baseInfoStatus"]);
            }
            if (StringExt.ToInt(searchDic["bondStatus"]) > -1)
            {
                param.Add("bondStatus", searchDic["bondStatus"]);
            }
            if (StringExt.ToInt(searchDic["trainStatus"]) > -1)
            {
                param.Add("trainStatus", searchDic["trainStatus"]);
            }

            if (!string.IsNullOrEmpty(searchDic["cbvip"]))
            {
                param.Add("cbvip", searchDic["cbvip"]);
            }

            // GetAllWorkerList returns all matches sorted by creation time; there is no row cap
            // here.
            List<UserWorker> workerList = Content.Service.AppService.UserWorkerService.GetAllWorkerList(param, " order by createTime desc");
            DataTable dt = new DataTable();
            dt.Columns.Add("姓名");
            dt.Columns.Add("手机");
            dt.Columns.Add("身份证号");
            dt.Columns.Add("注册时间");
            dt.Columns.Add("是否冻结");
            dt.Columns.Add("注册城市");
            dt.Columns.Add("车型");
            dt.Columns.Add("基础信息审核");
            dt.Columns.Add("保证金状态");
            dt.Columns.Add("培训");
            dt.Columns.Add("认证");
            dt.Columns.Add("启用状态");

            foreach (UserWorker item in workerList)
            {
                DataRow dr = dt.NewRow();
                dr[0] = item.name;
                dr[1] = item.tel;
                dr[2] = item.idCard;
                dr[3] = item.createTime;
                // The raw bool goes into this column rather than the text used by the single-page
                // export.
                dr[4] = item.isBlock;
                dr[5] = item.city;
                dr[6] = GetCarName(item.workerType);
                dr[7] = GetUserPassName(item.baseInfoStatus);
                dr[8] = GetUserPassName(item.bondStatus);
                dr[9] = GetUserPassName(item.trainStatus);
                dr[10] = GetUserPassName(item.status);
                dr[11] = GetUserLockName(item.isBlock);
                dt.Rows.Add(dr);
            }
            // Written after the table is built. Because the field is static, ToAjax returns this
            // value to any caller until it changes again.
            DivState = "116.282115,40.043345-116.282115,40.043345-116.282115,40.043345-";
            ExportExcel(dt, "工人列表");
        }
        /// <summary>
        /// Recomputes the level of each user listed by UserLeavelCorrelationService, then reruns
        /// the search so the list shows the new levels.
        /// </summary>
        protected void btnReshedWorkerLeavel_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            List<UserLeavelCorrelation> list = new UserLeavelCorrelationService().GetUserLeavel();
            foreach (var item in list)
            {
                // Each user is loaded by useId and passed to SetWorkerLeavelInfo, which makes two
                // service instances and one lookup for each entry.
                new UserWorkerService().SetWorkerLeavelInfo(new UserWorkerService().GetById(item.useId.ToString()));
            }
           
            // LoadSearch reads the controls again, so the current filters stay and the page resets
            // to 1.
            LoadSearch();
        }
        /// <summary>
        /// A static page method can't reach page instance state, so it returns the shared static
        /// field.
        /// </summary>
        [WebMethod]
        public static string ToAjax()
        {
            return DivState;
        }
        protected void btnFreez_Click(object sender, EventArgs e)
        {

        }
        protected void btnThaw_Click(object sender, EventArgs e)
        {

        }
    }
}
