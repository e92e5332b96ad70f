/*
 * Lists records that link workers to VIP settings (WorkerVIPSettingCorrelation) for an admin, with
 * filters and paging but no totals or export. The form fills searchDic, which is kept in Session
 * under pageCode so that paging links can restore it. BindData then converts searchDic into a
 * filter dictionary that it passes to PageNoOrder. Users are looked up through UserWorkerService.
 * The joinorder choice is sent as a filter, while freetype only chooses the sort by end time. The
 * helper methods each look up one value by id or by city.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;
using Garletix.Common;
using System.Data;
using NPOI.HSSF.UserModel; //Excel的dll
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util; //日期
using NPOI.SS.UserModel; //单元格、公式
using NPOI.SS.Util; //区域

namespace Garletix.Web.admin.other.memberCenter
{
    public class WorkermemberNoOrder_list : ManagePage
    {
        /// <summary>
        /// Serves as the key of the saved search in Session and as the name of the page-size
        /// cookie.
        /// </summary>
        public string pageCode = "WorkermemberNoOrder_list";
        public Dictionary<string, string> searchDic = new Dictionary<string, string>();
        /// <summary>
        /// Holds only the records of the current page, and is filled by BindData.
        /// </summary>
        public List<WorkerVIPSettingCorrelation> WorkerVIPSetting2 = new List<WorkerVIPSettingCorrelation>();
        string cityName = string.Empty;
        public int totalUserVipCount2 = 0;
        public int totalFreeUserVipCount2 = 0;
        public int totalSumAmount2 = 0;

        protected HtmlForm form1;
        protected CheckBox isCheckArea;
        protected HtmlSelect selProvince;
        protected HtmlSelect selCity;
        protected DropDownList ddlOpenCar;
        protected DropDownList ddlJoinOrder;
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
        protected TextBox txtPageNum;
        protected HtmlGenericControl PageContent;

        /// <summary>
        /// Filters are restored only on a first GET; a postback is handled by the search button or
        /// the page-size box.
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
        /// Copies the filter controls into a fresh searchDic, including ddlJoinOrder, and resets it
        /// to page 1. It saves the dictionary in Session before binding, so paging links reuse
        /// these filters.
        /// </summary>
        private void LoadSearch()
        {
            searchDic["key"] = txtKey.Text;
            searchDic["page"] = "1";
            // A hidden city value of "0" is replaced by the fixed id "101001". Any other value is
            // kept as it is.
            searchDic["city"] = (hfCity.Value == "0" ? "101001" : hfCity.Value);
            searchDic["star"] = this.txtStar.Text;
            searchDic["end"] = this.txtEnd.Text;
            searchDic["WorkerType"] = ddlOpenCar.SelectedValue;
            searchDic["recentDay"] = ddlRecentDay.SelectedValue;
            searchDic["freetype"] = ddlFreeType.SelectedValue;
            searchDic["orderNum"] = txtNum.Text;
            searchDic["joinorder"] = ddlJoinOrder.SelectedValue;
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
            BindData();
        }

        /// <summary>
        /// With nothing in Session the current control values become the search. Otherwise the
        /// saved filters are written back into the controls, and only the page number is taken from
        /// the query string.
        /// </summary>
        private void InitSearch()
        {
            if (Session[pageCode] == null)
            {
                LoadSearch();
            }
            else
            {
                // searchDic is the dictionary object held in Session, so the page set below also
                // changes the saved search.
                searchDic = Session[pageCode] as Dictionary<string, string>;
                string page = DTRequest.GetString("page");
                if (!string.IsNullOrEmpty(page))
                {
                    searchDic["page"] = page;
                }

                this.txtKey.Text = searchDic["key"];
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
                if (searchDic.ContainsKey("WorkerType") && !string.IsNullOrEmpty(searchDic["WorkerType"]))
                {
                    // The list is bound before the saved id is selected, so that FindByValue can
                    // find it among the items.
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
                if (searchDic.ContainsKey("joinorder"))
                {
                    ddlJoinOrder.SelectedIndex = ddlJoinOrder.Items.IndexOf(ddlJoinOrder.Items.FindByValue(searchDic["joinorder"]));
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
        /// Builds the filter dictionary in the same way as the purchase-log list. It differs in
        /// three ways: the key is looked up among workers, freetype only sets the sort, and
        /// joinorder is added as a filter.
        /// </summary>
        public void BindData()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(searchDic["key"]))
            {
                // A phone number with no matching worker sends the empty Guid as userId instead of
                // dropping the filter.
                UserWorker user = new UserWorkerService().GetByTel(searchDic["key"]);
                string userId = user?.id.ToString() ?? Guid.Empty.ToString();
                dic.Add("userId", userId);
            }

            // A missing or non-numeric page value falls back to 1.
            int _pageindex = StringExt.ToInt(searchDic["page"], 1);
            int _page_size = GetPageSize(10);  //每页数量

            //操作人信息
            Manager my = ManagerUtils.GetCurrentUser();

            // With the area check on and a city chosen, userids gets the city name minus its last
            // character, unless the manager's own area excludes that city, in which case
            // mycity="1" is sent. With the check off, the manager's area is sent as mycity.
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


            // A start date is sent only when the text parses.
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

            // One day is added to the end, so a bare end date becomes the start of the next day.
            if (!string.IsNullOrEmpty(searchDic["end"]))
            {
                DateTime _end;
                if (DateTime.TryParse(searchDic["end"], out _end))
                {
                    DateTime.TryParse(searchDic["end"], out _end);
                    dic.Add("end", _end.AddDays(1).ToString());
                }
            }
            // The filter uses the worker type's integer code, not its id. An id with no matching
            // type gives an empty string, and the empty-Guid placeholder means no filter.
            if (searchDic.ContainsKey("WorkerType") && !searchDic["WorkerType"].Equals("") && !searchDic["WorkerType"].Equals(Guid.Empty.ToString()))
            {
           
                var workerTypeModel = new WorkerTypeDictionaryService().GetModelById(StringExt.ToGuid(searchDic["WorkerType"]));
                
                int? code = workerTypeModel?.code;

                dic.Add("WorkerType", code.ToString());
            }

            // recentDay and orderNum are joined as "recentDay|orderNum", for example "7|3", and
            // neither is sent without an orderNum.
            if (!string.IsNullOrEmpty(searchDic["orderNum"]) && searchDic.ContainsKey("recentDay") && !searchDic["recentDay"].Equals("") && !searchDic["recentDay"].Equals(Guid.Empty.ToString()))
            {
                dic.Add("recentDay", searchDic["recentDay"].ToString() + "|" + searchDic["orderNum"].ToString());
            }
            // By default the earliest end times come first. A freetype of "0" reverses the order,
            // while other values, including "-1", keep it ascending and add no filter.
            string strOrder = " order by endtime asc";

            if (!string.IsNullOrEmpty(searchDic["freetype"]) && searchDic.ContainsKey("freetype") && !searchDic["freetype"].Equals("") && !searchDic["freetype"].Equals("-1"))
            {
                if (searchDic["freetype"].ToString() == "0")
                {
                    strOrder = " order by endtime desc";
                }
            }

            // Any joinorder value except "-1" is sent as a filter; "-1" means all.
            if (searchDic.ContainsKey("joinorder") && !searchDic["joinorder"].Equals("-1"))
            {
                dic.Add("joinorder", searchDic["joinorder"].ToString());
                Response.Write(searchDic["joinorder"].ToString());
            }


            if (searchDic.ContainsKey("cbvip") && !string.IsNullOrEmpty(searchDic["cbvip"]))
            {
                dic.Add("cbvip", searchDic["cbvip"]);
            }
            // PageNoOrder receives the filters and the sort chosen above.
            Page<WorkerVIPSettingCorrelation> _pagelist = new WorkerVIPSettingCorrelationService().PageNoOrder(_pageindex, _page_size, dic, strOrder);
            WorkerVIPSetting2 = _pagelist.Items;
            txtPageNum.Text = _page_size.ToString();
            string pageUrl = Utils.CombUrlTxt("WorkermemberNoOrder_list.aspx", "page={0}", new string[] { "__id__" });
            PageContent.InnerHtml = Utils.OutPageList(_page_size, _pageindex, _pagelist.TotalItems, pageUrl, 8);

            // 绑定工种下拉框
            DropDownListBind();
            // DropDownListBind replaces the items, so the saved worker-type id is selected again
            // after it.
            if (searchDic.ContainsKey("WorkerType"))
            {
                ddlOpenCar.SelectedIndex = ddlOpenCar.Items.IndexOf(ddlOpenCar.Items.FindByValue(searchDic["WorkerType"]));
            }
        }

        /// <summary>
        /// 通过工人id获取工人姓名
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDeviceNameByUserid(string id)
        {
            // Returns null when no worker has this id.
            var user = new UserWorkerService().GetById(id);
            return user?.name;
        }

        /// <summary>
        /// 通过工人id获取工人电话
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDeviceTelByUserid(string id)
        {
            var user = new UserWorkerService().GetById(id);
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
            UserWorker _workModel = new UserWorkerService().GetById(id);
            // A missing worker gives the current time rather than a registration time.
            return _workModel == null ? DateTime.Now : _workModel.createTime;
        }

        /// <summary>
        /// 通过工人id获取工种名称
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDeviceWorkerTypeByUserid(string id)
        {
            // A missing worker gives a null code, so an empty string reaches the worker-code
            // lookup.
            int? code = new UserWorkerService().GetById(id)?.workerType;
            var worker = new WorkerTypeDictionaryService().GetModelByWorkerCode(code.ToString());
            return worker?.name;

        }


        /// <summary>
        /// 获取当前页面分页数量
        /// </summary>
        /// <param name="_default_size"></param>
        /// <returns></returns>
        private int GetPageSize(int _default_size)
        {
            int _pagesize;
            // A cookie value that is missing, unparsable or not positive falls back to
            // _default_size, which BindData passes as 10.
            if (int.TryParse(Utils.GetCookie(pageCode, "GarletixPage"), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    return _pagesize;
                }
            }
            return _default_size;
        }
        protected void txtPageNum_TextChanged(object sender, EventArgs e)
        {
            // A positive size is saved in the cookie read by GetPageSize. The redirect that
            // follows comes back as a GET, where InitSearch restores the saved filters.
            int _pagesize;
            if (int.TryParse(txtPageNum.Text.Trim(), out _pagesize))
            {
                if (_pagesize > 0)
                {
                    Utils.WriteCookie(pageCode, "GarletixPage", _pagesize.ToString(), 14400);
                }
            }
            Response.Redirect("WorkermemberNoOrder_list.aspx");
        }

        /// <summary>
        /// 获取城市名字
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDriverCity(Guid id)
        {
            var user = new UserWorkerService().GetById(id.ToString());
            return user?.city;
        }

        /// <summary>
        /// 城市30天订单总数
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public int GetFinishedCountByCity(string city)
        {
            // Counts orders whose areaname equals city and whose createtime falls within the last
            // 30 days; in SQL Server, getdate()-30 subtracts 30 days. The city is passed as
            // parameter @0 rather than written into the SQL text.
            string sql = " select count(1) from [Order] where  areaname=@0 and createtime>getdate()-30";
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, new object[] { city });
        }

        public void DropDownListBind()
        {
            // Inserts a placeholder whose value is the empty Guid at the top, which BindData
            // treats as no worker-type filter. DataBind then replaces all existing items.
            var list = new WorkerTypeDictionaryService().GetWorkerListByStatus();
            list.Insert(0, new WorkerTypeDictionary { id = Guid.Empty, name = "请选择工种" });
            this.ddlOpenCar.DataSource = list;
            this.ddlOpenCar.DataTextField = "name";
            this.ddlOpenCar.DataValueField = "id";
            this.ddlOpenCar.DataBind();
        }
    }
}
