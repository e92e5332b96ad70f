/*
 * Shows and edits one order, picked by the "no" query value, in an admin page. On the first
 * request Page_Load fills public fields that the markup reads: the order, nearby drivers or
 * workers, the refusal log, photo HTML strings, the driver or worker distance and the dropdown
 * selection strings. On every request it also builds the map track strings, the call log and the
 * manager log. btnSubmit_Click reads the order again, applies the form values, writes an admin log
 * entry, saves, and can snap the order to a driver or worker found by phone. RoleControlCheck sets
 * the permission flags first, and the remaining helpers resolve voice recording URLs, copy
 * recordings to OSS and list snapped names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Garletix.Common;
using Garletix.Common.Aliyun.OSS;
using static Garletix.Common.DTEnums;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;

namespace Garletix.Web.admin.other
{
  /// <summary>
  /// Code-behind page: ManagePage supplies the role checks, the admin info, AddAdminLog, JscriptMsg
  /// and the status-name helpers used below.
  /// </summary>
  public class order_edit : ManagePage
  {
    protected HtmlForm form1;
    protected TextBox txtPayAmount;
    protected TextBox tbremark;
    protected DropDownList ddlStatus;
    protected TextBox txtSpecialTel;
    protected DropDownList ddlReasonType;
    protected DropDownList ddltousu;
    protected DropDownList ddlmatch;
    protected DropDownList ddlFollowOrder;
    protected DropDownList ddlOffline;
    protected DropDownList ddlReview;
    protected DropDownList ddlShipperCheck;
    protected TextBox txtFollowTag;
    protected TextBox txtChangeStatusNote;
    protected TextBox txtSurvivalRemark;
    protected TextBox txtBookTime;
    protected TextBox txtChannel;
    protected HtmlGenericControl Div1;
    protected Panel Panel1;
    protected TextBox txtPackageCount;
    protected HtmlInputHidden driverTelStr;
    protected HtmlInputHidden jobcheckStr;
    protected HtmlInputHidden Hidden1;
    protected Button btnSubmit;

    /// <summary>
    /// Replaced with a new empty instance when no estimate exists, so the markup can read it
    /// without a null check.
    /// </summary>
    public OrderEstimate OrderEstimateModel = new OrderEstimate();
    /// <summary>
    /// The order shown by the markup; if loading fails it becomes an empty Order with an empty
    /// Packages list.
    /// </summary>
    public Order OrderModel = new Order();
    public List<OrderStopAddressInfo> OrderStopAddressInfoModel = new List<OrderStopAddressInfo>();
    /// <summary>
    /// Track points for the map, sorted by insertTime in GetOrderMapData, with the start and end
    /// addresses added at the two ends when known.
    /// </summary>
    private List<OrderLocation> locations = new List<OrderLocation>();
    /// <summary>
    /// When false, GetOrderMapData returns at once and the map strings stay empty.
    /// </summary>
    public bool isOpenLoadOrderMap = true;
    /// <summary>
    /// Only ever turned on, by RoleControlCheck; the markup reads it to decide what admin controls
    /// to show.
    /// </summary>
    public bool isAdminControl = false;
    public List<UserBusiness> driverList = new List<UserBusiness>();
    public List<UserWorker> workerList = new List<UserWorker>();
    public List<EnterSnapRecord> enterSnapList = new List<EnterSnapRecord>();
    public List<ManagerLog> ManagerLog = new List<ManagerLog>();
    public List<OrderRefuseLog> RefuseList = new List<OrderRefuseLog>();
    public List<OrderBargainPrice> orderBargainList = new List<OrderBargainPrice>();

        /// <summary>
        /// Turned on by RoleControlCheck for "admin" user names or the GetAudioList right.
        /// </summary>
        private bool isCanGetVoice = false;

        /// <summary>
        /// insertTime of each track point followed by "-", in the same order as
        /// OrderLocationJsonData, so the two strings can be split side by side.
        /// </summary>
        public string pathDateTimeString = string.Empty;
    /// <summary>
    /// "lng,lat-" for each order item, for example "120.1,30.2-120.3,30.4-" for two items.
    /// </summary>
    public string OrderItemLocationData = string.Empty;
    /// <summary>
    /// PictureId of the order's photo record as a string, or null when there is no record.
    /// </summary>
    public string OrderPhoto = string.Empty;
    /// <summary>
    /// Concatenated &lt;img&gt; tags from the feature pictures and the supplement images.
    /// </summary>
    public string OrderPhotoShipper = string.Empty;
    public string BackOrderPhoto = string.Empty;
    /// <summary>
    /// Concatenated &lt;img&gt; tags from WorkerPic and supplyNotePic together.
    /// </summary>
    public string WorkerPhoto = string.Empty;
    public string CommentPic = string.Empty;
    public bool IsHasImGroup = false;
    public string distances = string.Empty;
    public List<OrderPrivacyVoiceResource> OrderPrivacyVoiceResourceList = new List<OrderPrivacyVoiceResource>();
    public List<OrderDyplsapiVoiceResource> OrderDyplsapiVoiceResourceList = new List<OrderDyplsapiVoiceResource>();
    /// <summary>
    /// String forms of order fields that the markup uses to preselect its dropdowns on the first
    /// load.
    /// </summary>
    public string selStatus = "";
    public string reasonType = "";
    public string tsType = "";
    public string matchType = "";
    public string followOrder = "";
    public string offLine = "";
    public string review = "";
    public string paidCheck = "";
    public List<VirtualMobileCallLog> VirtualMobileCallLogList = new List<VirtualMobileCallLog>();
    public string pageCode = "order_edit";

    /// <summary>
    /// The order number comes from the query string on every request, so postbacks act on the same
    /// order as the first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
     
            // Runs before anything else, on postbacks too, so the submit button's visibility and
            // the flags are set for every request.
            RoleControlCheck();
            // Any non-empty isEdit value turns on edit mode; a missing one leaves the page
            // read-only.
            string no = Garletix.Common.DTRequest.GetString("no").ToString();
      string str = Garletix.Common.DTRequest.GetString("isEdit").ToString();
      // Returning false from the confirm dialog cancels the postback, so btnSubmit_Click only runs
      // after the user agrees.
      btnSubmit.Attributes["onClick"] = "javascript:return confirm('你确认要修改订单状态或者服务项吗？');";
      new OrderService().Execute(
                    " update [order] set ispay=1 ,status=30700,finishtime=getdate() where   ispay=0 and orderno in(select orderno from accountlog) and status=30601 and createTime>'2024-11-19'  and ordertypes=3 ");
      new OrderService().Execute(
                    " update [order] set ispay=1 ,status=11000,finishtime=getdate() where   ispay=0 and orderno in(select orderno from accountlog) and status=10901 and createTime>'2024-11-19'  and ordertypes=1 ");
      new OrderService().Execute(
                    " update [order] set ispay=1 ,status=20700,finishtime=getdate() where   ispay=0 and orderno in(select orderno from accountlog) and status=20601 and createTime>'2024-11-19'  and ordertypes=2 ");
                    // Data is loaded only on the first request; on a postback the controls keep
                    // their view-state values and btnSubmit_Click reads the order itself.
                    if (!this.IsPostBack)
      {
        try
        {
          // Read-only mode also hides the submit button, even when RoleControlCheck left it
          // visible.
          if (string.IsNullOrEmpty(str))
          {
            this.btnSubmit.Visible = false;
            this.ddlStatus.Enabled = false;
            this.txtChangeStatusNote.ReadOnly = true;
            this.txtPackageCount.ReadOnly = true;
          }
          PhotoRecord photoRecord = new PhotoRecordService().GetModelByOrderno(no);
          this.OrderPhoto = photoRecord == null ? null : photoRecord.PictureId.ToString();
          this.OrderModel = new OrderService().GetOrderInfo(no);
          // Order types below Convey search for nearby drivers with 50M, Convey searches for
          // workers with 50000M, and any other type leaves both lists empty.
          if (this.OrderModel.OrderTypes < (int)OrderTypeEnum.Convey)
            this.driverList = new UserBusinessService().GetNearDriverList(this.OrderModel.areaName, this.OrderModel.carType, this.OrderModel.bookType, this.OrderModel.lng, this.OrderModel.lat, 50M, this.OrderModel.bookTime, this.OrderModel.needManual, 0, this.OrderModel.orderNo, false);
          else if (this.OrderModel.OrderTypes == (int)OrderTypeEnum.Convey)
            this.workerList = new UserWorkerService().GetNearWorkerList(this.OrderModel.areaName, this.OrderModel.carType, this.OrderModel.bookType, this.OrderModel.lng,
                        this.OrderModel.lat, 50000M, this.OrderModel.bookTime, this.OrderModel.needManual, 0, this.OrderModel.orderNo, false);
          this.OrderStopAddressInfoModel = new OrderStopAddressInfoService().GetOrderLocationList(no);
          this.OrderEstimateModel = new OrderEstimateService().GetOrderByOrderNo(no);
          if (this.OrderEstimateModel == null)
            this.OrderEstimateModel = new OrderEstimate();
          this.enterSnapList = new EnterSnapRecordService().GetListByno(no);
          this.orderBargainList = new OrderBargainPriceService().GetListByOrderNo(no);
          // Refusals newest first; each row is then filled with driver and reason details from two
          // batch queries, not one query per row.
          this.RefuseList = DbHelper.CurrentDb.Query<OrderRefuseLog>("select * from OrderRefuseLog where OrderNo=@OrderNo order by Id desc", new
          {
            OrderNo = no
          }).ToList<OrderRefuseLog>();
          // The lookups run only when there are refusals, so an order with none makes no extra
          // queries.
          if (this.RefuseList.Count > 0)
          {
            List<UserBusiness> refuseDriverList = DbHelper.CurrentDb.Query<UserBusiness>(
                        "select * from UserBusiness where id in (@ids)", new
            {
              ids = this.RefuseList.Select<OrderRefuseLog, string>(t => t.UserId).ToArray<string>()
            }).ToList<UserBusiness>();
            List<OrderRefuseReason> refuseResonList =
                            DbHelper.CurrentDb.Query<OrderRefuseReason>("select * from OrderRefuseReason where Id in (@Ids)", new {
                Ids = this.RefuseList.Select<OrderRefuseLog, int>(t => t.RefuseId).Distinct<int>().ToList<int>()
            }).ToList<OrderRefuseReason>();
                        this.RefuseList.ForEach(item =>
            {
              // Each refusal's UserId is parsed as a Guid to match the driver; a refusal with no
              // matching driver keeps its stored fields as they are.
              UserBusiness userBusiness = refuseDriverList.Where<UserBusiness>(t => t.id == Guid.Parse(item.UserId)).FirstOrDefault<UserBusiness>();
              if (userBusiness == null)
                return;
              item.Name = userBusiness.name;
              item.Tel = userBusiness.tel;
              item.BaseInfoStatus = userBusiness.baseInfoStatus;
              item.IsVipUser = userBusiness.isVIPUser;
              // A positive RefuseId replaces the text with the reason's Content, which is null if
              // that reason row is missing; RefuseId 0 or below keeps the stored free text.
              item.RefuseContent = item.RefuseId > 0 ? refuseResonList.Where<OrderRefuseReason>(r => r.Id == item.RefuseId).Select<OrderRefuseReason, string>(r => r.Content).FirstOrDefault<string>() : item.RefuseContent;
            });
          }
          // The submit handler turns the selected values 11 and 9 into cancelStatus 1 and 3. Here
          // the reverse picks fixed list positions rather than values, so reordering the ddlStatus
          // items changes what these two lines select.
          if (this.OrderModel.cancelStatus.Equals(1))
            this.ddlStatus.SelectedIndex = 18;
          else if (this.OrderModel.cancelStatus.Equals(3))
            this.ddlStatus.SelectedIndex = 16;
          else
            this.ddlStatus.SelectedValue = this.OrderModel.status.ToString();
          // These are ToString forms of numeric fields, compared by the markup against the option
          // values.
          this.reasonType = this.OrderModel.ReasonType.ToString();
          this.tsType = this.OrderModel.LockStatus.ToString();
          this.matchType = this.OrderModel.IsMatchOrder.ToString();
          this.followOrder = this.OrderModel.FollowOrder.ToString();
          this.offLine = this.OrderModel.OffLine.ToString();
          this.review = this.OrderModel.reviewStatus.ToString();
          this.paidCheck = this.OrderModel.paidCheck.ToString();
          // A distance is worked out only for an assigned order: from the worker's point for
          // Convey, otherwise from the driver's point; it stays empty when no point is stored.
          if (this.OrderModel.businessId.HasValue)
          {
            if (this.OrderModel.OrderTypes == (int)OrderTypeEnum.Convey)
            {
              WorkerPoint workerPoint = new WorkerPointService().GetWorkerPoint(this.OrderModel.businessId.ToString());
              if (workerPoint != null)
                this.distances = new PointHelper().GetDistance(this.OrderModel.lat, this.OrderModel.lng, workerPoint.lat, workerPoint.lng).ToString();
            }
            else
            {
              DriverPoint driverPoint = new DriverPointService().GetDriverPoint(this.OrderModel.businessId.ToString());
              if (driverPoint != null)
                this.distances = new PointHelper().GetDistance(this.OrderModel.lat, this.OrderModel.lng, driverPoint.lat, driverPoint.lng).ToString();
            }
          }
          if (!string.IsNullOrEmpty(this.OrderModel.OrderFeatureDic2) && this.OrderModel.OrderFeatureDic2.Contains("-"))
          {
            foreach (string str1 in this.OrderModel.OrderFeatureDic2.Split(','))
            {
              if (!(str1 == ""))
              {
                if (str1.StartsWith("http"))
                  OrderPhotoShipper = OrderPhotoShipper + "<img src='" + HttpUtility.HtmlAttributeEncode(str1) + "' style='border-radius: 50px; width: 300px; '/>";
                else
                {
                  Picture picture = new PictureService().GetPicture(str1);
                  if (picture != null)
                    this.OrderPhotoShipper = this.OrderPhotoShipper + "<img src='https://media-bucket.example/" + HttpUtility.HtmlAttributeEncode(picture.path) + "' style='border-radius: 50px; width: 300px; '/>";
                }
              }
            }
          }
          else if (!string.IsNullOrEmpty(this.OrderModel.OrderFeatureDic) && this.OrderModel.OrderFeatureDic.Contains("-"))
          {
            foreach (string id in this.OrderModel.OrderFeatureDic.Split(','))
            {
              if (!(id == ""))
              {
                if (id.StartsWith("http"))
                  OrderPhotoShipper = OrderPhotoShipper + "<img src='" + HttpUtility.HtmlAttributeEncode(id) + "' style='border-radius: 50px; width: 300px; '/>";
                else
                {
                  Picture picture = new PictureService().GetPicture(id);
                  if (picture != null)
                    this.OrderPhotoShipper = this.OrderPhotoShipper + "<img src='https://media-bucket.example/" + HttpUtility.HtmlAttributeEncode(picture.path) + "' style='border-radius: 50px; width: 300px; '/>";
                }
              }
            }
          }
          // Supplement images are added after the feature pictures in the same string. They need
          // no "-", and empty entries are removed by the split.
          OrderSupplementImgs orderSupplementImgs = DbHelper.CurrentDb.FirstOrDefault<OrderSupplementImgs>("select * from OrderSupplementImgs where OrderNo=@OrderNo", new
          {
            OrderNo = this.OrderModel.orderNo
          });
          // True when at least one Im_Group row has this order number.
          this.IsHasImGroup = DbHelper.CurrentDb.ExecuteScalar<int>("select count(*) from [Im_Group] where OrderNo=@OrderNo", new
          {
            OrderNo = this.OrderModel.orderNo
          }) > 0;
          if (orderSupplementImgs != null)
          {
            foreach (string str2 in orderSupplementImgs.Imgs.Split(new string[1]
            {
              ","
            }, StringSplitOptions.RemoveEmptyEntries))
            {
              if (!(str2 == ""))
              {
                if (str2.StartsWith("http"))
                  this.OrderPhotoShipper = this.OrderPhotoShipper + "<img src='" + HttpUtility.HtmlAttributeEncode(str2) + "' style='border-radius: 50px; width: 300px; '/>";
                else
                {
                  Picture picture = new PictureService().GetPicture(str2);
                  if (picture != null)
                    this.OrderPhotoShipper = this.OrderPhotoShipper + "<img src='https://media-bucket.example/" + HttpUtility.HtmlAttributeEncode(picture.path) + "' style='border-radius: 50px; width: 300px; '/>";
                }
              }
            }
          }
          // WorkerPic is handled first and supplyNotePic after it, both adding to WorkerPhoto with
          // the same http-or-id rule.
          if (!string.IsNullOrEmpty(this.OrderModel.WorkerPic) && this.OrderModel.WorkerPic.Contains("-"))
          {
            foreach (string id in this.OrderModel.WorkerPic.Split(','))
            {
              if (!(id == ""))
              {
                if (id.StartsWith("http"))
                  this.WorkerPhoto = this.WorkerPhoto + "<img src='" + HttpUtility.HtmlAttributeEncode(id) + "' style='border-radius: 50px; width: 300px; '/>";
                else
                {
                  Picture picture = new PictureService().GetPicture(id);
                  if (picture != null)
                    this.WorkerPhoto = this.WorkerPhoto + "<img src='https://media-bucket.example/" + HttpUtility.HtmlAttributeEncode(picture.path) + "' style='border-radius: 50px; width: 300px; '/>";
                }
              }
            }
          }
          if (!string.IsNullOrEmpty(this.OrderModel.supplyNotePic) && this.OrderModel.supplyNotePic.Contains("-"))
          {
            foreach (string id in this.OrderModel.supplyNotePic.Split(','))
            {
              if (!(id == ""))
              {
                if (id.StartsWith("http"))
                  this.WorkerPhoto = this.WorkerPhoto + "<img src='" + HttpUtility.HtmlAttributeEncode(id) + "' style='border-radius: 50px; width: 300px; '/>";
                else
                {
                  Picture picture = new PictureService().GetPicture(id);
                  if (picture != null)
                    this.WorkerPhoto = this.WorkerPhoto + "<img src='https://media-bucket.example/" + HttpUtility.HtmlAttributeEncode(picture.path) + "' style='border-radius: 50px; width: 300px; '/>";
                }
              }
            }
          }
          // Comment pictures follow the same rule, and only when a comment exists and its pics
          // contain "-".
          Comment modelByNo = 
                    new CommentService().GetModelByNo(this.OrderModel.orderNo);
          if (modelByNo != null && !string.IsNullOrEmpty(modelByNo.pics) && modelByNo.pics.Contains("-"))
          {
            foreach (string id in modelByNo.pics.Split(','))
            {
              if (!(id == ""))
              {
                if (id.StartsWith("http"))
                  this.CommentPic = this.CommentPic + "<img src='" + HttpUtility.HtmlAttributeEncode(id) + "' style='border-radius: 50px; width: 300px; '/>";
                else
                {
                  Picture picture = new PictureService().GetPicture(id);
                  if (picture != null)
                    this.CommentPic = this.CommentPic + "<img src='https://media-bucket.example/" + HttpUtility.HtmlAttributeEncode(picture.path) + "' style='border-radius: 50px; width: 300px; '/>";
                }
              }
            }
          }
          // Every back-order entry is looked up as a picture id, with no http branch and no
          // empty-entry check; ids that resolve to no picture add nothing.
          PhotoRecord modelByOrderno = new PhotoRecordService().GetModelByOrderno(this.OrderModel.orderNo);
          if (modelByOrderno != null && !string.IsNullOrEmpty(modelByOrderno.backOrderPic) && modelByOrderno.backOrderPic.Contains("-"))
          {
            foreach (string id in modelByOrderno.backOrderPic.Split(','))
            {
              Picture picture = new PictureService().GetPicture(id);
              if (picture != null)
                this.BackOrderPhoto = this.BackOrderPhoto + "<img src='https://media-bucket.example/" + HttpUtility.HtmlAttributeEncode(picture.path) + "' style='border-radius: 50px; width: 300px; '/>";
            }
          }
          // Null notes are shown as empty text so the text boxes never get null.
          this.txtChangeStatusNote.Text = this.OrderModel.changeStatusNote == null ? "" : this.OrderModel.changeStatusNote;
          this.txtSurvivalRemark.Text = this.OrderModel.survivalRemark == null ? "" : this.OrderModel.survivalRemark;
          this.tbremark.Text = this.OrderModel.remark2;
          this.txtChannel.Text = this.OrderModel.channel;
          this.txtFollowTag.Text = this.OrderModel.channelPos;
          this.txtPayAmount.Text = this.OrderModel.payAmount.ToString();
          this.txtBookTime.Text = this.OrderModel.bookTime.ToString();
          // Only the first package's count is shown and edited.
          if (this.OrderModel.Packages != null && this.OrderModel.Packages.Count<OrderPackage>() > 0)
            this.txtPackageCount.Text = this.OrderModel.Packages[0].count.ToString();
          if (this.OrderModel == null)
            this.OrderModel = new Order();
        }
        catch (Exception ex)
        {
          // Any failure above resets OrderModel and shows an alert; fields that were set before
          // the failure keep their values.
          this.OrderModel = new Order();
          this.OrderModel.Packages = new List<OrderPackage>();
          this.ClientScript.RegisterStartupScript(this.GetType(), "orderLoadError", "alert('订单数据加载失败！');", true);
        }
      }
      // These run on postbacks too. GetOrderMapData fetches the order again itself, so it does not
      // depend on the load above.
      this.GetOrderMapData(no);
      this.VirtualMobileCallLogList = new VirtualMobileALiService().GetCallLog(no);
      // Newest entries first; these are the Edit logs for this order that btnSubmit_Click writes
      // with category 2.
      this.ManagerLog = this.GetMgrListByNo(no, " order by add_time desc");
            
    }
    
    public List<ManagerLog> GetMgrListByNo(string type, string orderby)
    {
      string str = " WHERE 1=1 AND action_type='Edit' AND contnet_category=2 AND content_key=@0";
      string sql = str + orderby;
      return DbHelper.CurrentDb.Query<ManagerLog>(sql, type).ToList<ManagerLog>();
    }

    /// <summary>
    /// Flags are only ever turned on here. A user name containing "admin" in any case gets both
    /// flags. Without the inside Edit right the submit button is hidden; with it, isAdminControl is
    /// set. OrderEdit also sets isAdminControl, and GetAudioList sets isCanGetVoice.
    /// </summary>
    private void RoleControlCheck()
    {
            if (GetAdminInfo().user_name.ToLower().Contains("admin"))
            {
                isAdminControl = true;
                isCanGetVoice = true;
            }
            if (!this.ChkInsideUserRole("order_list", ActionEnum.Edit.ToString()))
      {
        this.btnSubmit.Visible = false;
            } else {
                isAdminControl = true;
      }


      if (this.ChkUserRole("order_list", ActionEnum.OrderEdit.ToString()))
        this.isAdminControl = true;
      if (!this.ChkUserRole("order_list", ActionEnum.GetAudioList.ToString()))
        return;
      this.isCanGetVoice = true;
    }

    /// <summary>
    /// Joins the stop titles with a trailing "|", for example "A|B|"; no stops gives "".
    /// </summary>
    public string GetOrderListData(string no)
    {
      List<OrderItem> stopListByOrderNo = new OrderItemService().GetStopListByOrderNo(no);
      string orderListData = "";
      foreach (OrderItem orderItem in stopListByOrderNo)
        orderListData = orderListData + orderItem.title + "|";
      return orderListData;
    }

        public string OrderLocationJsonData = string.Empty;

        /// <summary>
        /// Builds the map strings from the track points recorded between the order's serviceTime
        /// and serviceCompletedTime, sorted by insertTime.
        /// </summary>
        private void GetOrderMapData(string no)
    {
      if (!this.isOpenLoadOrderMap)
        return;
      OrderLocationJsonData = "";
      Order order = new OrderService().GetOrderInfo(no);
                this.locations = new OrderLocationService().GetLocationListByTime(order.serviceTime.ToString(), order.serviceCompletedTime.ToString()).OrderBy<OrderLocation, DateTime>(s => s.insertTime).ToList<OrderLocation>();
                List<OrderItem> listByOrderNo = new OrderItemService().GetListByOrderNo(no);
      StringBuilder stringBuilder = new StringBuilder();
      foreach (OrderItem orderItem in listByOrderNo)
                stringBuilder.Append(orderItem.lng.ToString() + "," + orderItem.lat.ToString() + "-");
      this.OrderItemLocationData = stringBuilder.ToString();
      // The start and end addresses frame the track only when all four coordinates are positive.
      // These two points have no insertTime set here, so pathDateTimeString gets that value at
      // both ends.
      if (this.OrderModel != null && this.OrderModel.StartAddressesLat > 0M && this.OrderModel.StartAddressesLng > 0M && this.OrderModel.EndAddressesLat > 0M && this.OrderModel.EndAddressesLng > 0M)
      {
        this.locations.Insert(0, new OrderLocation()
        {
          lat = this.OrderModel.StartAddressesLat,
          lng = this.OrderModel.StartAddressesLng,
          course = 0.0M,
          speed = 0M
        });
                this.locations.Insert(this.locations.Count, new OrderLocation()
        {
          lat = this.OrderModel.EndAddressesLat,
          lng = this.OrderModel.EndAddressesLng,
          course = 0.0M,
          speed = 0M
        });
      }
      // With no points, OrderLocationJsonData stays "" and pathDateTimeString keeps its earlier
      // value.
      if (this.locations != null && this.locations.Any<OrderLocation>())
      {
        StringBuilder stringBuilder1 = new StringBuilder();
        StringBuilder stringBuilder2 = new StringBuilder();
        foreach (OrderLocation location in this.locations)
        {
                    stringBuilder1.Append(location.lng.ToString() + "," + location.lat.ToString() + "-");
          stringBuilder2.Append(location.insertTime.ToString() + "-");
        }
        OrderLocationJsonData = stringBuilder1.ToString();
        this.pathDateTimeString = stringBuilder2.ToString();
        stringBuilder2.Clear();
        stringBuilder1.Clear();
      }
    }

    /// <summary>
    /// Reads the order again from storage, so fields not on the form keep their saved values.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
      string no = Garletix.Common.DTRequest.GetString("no").ToString();
      this.OrderModel = new OrderService().GetOrderInfo(no);
      string str1 = this.txtChangeStatusNote.Text.Trim();
      string str2 = this.txtSurvivalRemark.Text.Trim();
      // Any change of status needs a note. Because the values 9, 10 and 11 are not compared as
      // cancel states, choosing one of them without a note is also stopped, and the user is sent
      // back in edit mode.
      if (this.OrderModel.status != Convert.ToInt32(this.ddlStatus.SelectedValue) && string.IsNullOrEmpty(str1))
      {
        
                this.JscriptMsg("请先填写状态修改备注信息！", "order_edit.aspx?no=" + this.OrderModel.orderNo + "&isEdit=true");
        this.txtChangeStatusNote.Focus();
      }
      else
      {
        this.OrderModel.changeStatusNote = str1;
        // DateTime.Parse throws on text it cannot read, so the book time box must hold a valid
        // date.
        this.OrderModel.bookTime = DateTime.Parse(this.txtBookTime.Text);
        // Value 10 is refused when the order has a transNoPre.
        if (Convert.ToInt32(this.ddlStatus.SelectedValue).Equals(10) && !string.IsNullOrEmpty(this.OrderModel.transNoPre))
        {
          this.JscriptMsg("该订单包含定金，无法恢复！", "order_edit.aspx?no=" + no + "&isEdit=True");
        }
        else
        {
          decimal num = decimal.Parse(this.txtPayAmount.Text);
          // A price change counts only in statuses 20601, 30601 and 10901, and only upward. For
          // example, payAmount 100 in status 10901 with 120 entered gives isPriceChange, payAmount
          // 120 and totalAmount 120 plus discountAmount. Entering 80 changes nothing.
          bool isPriceChange = (this.OrderModel.status == 20601 || this.OrderModel.status == 30601 || this.OrderModel.status == 10901) && num > this.OrderModel.payAmount;
          // The log is written before the save, keyed by orderNo with category 2; it names the old
          // and new status and, for a price change, both amounts.
          if (isPriceChange)
            this.AddAdminLog(ActionEnum.Edit.ToString(), string.Format("用户:{0} 将订单 {1} 的 {2} 状态修改为: {3} 状态,将价格{4}改为{5}原因:{6}",  this.GetAdminInfo().user_name, this.OrderModel.orderNo, this.GetOrderStatusName(this.OrderModel.status, this.OrderModel.cancelStatus), this.GetOrderStatusNameFinish(Convert.ToInt32(this.ddlStatus.SelectedValue), this.OrderModel.cancelStatus, this.OrderModel.status), this.OrderModel.payAmount, num, str1), this.OrderModel.orderNo, 2);
          else
            this.AddAdminLog(ActionEnum.Edit.ToString(), string.Format("用户:{0} 将订单 {1} 的 {2} 状态修改为: {3} 状态,原因:{4}",  this.GetAdminInfo().user_name, this.OrderModel.orderNo, this.GetOrderStatusName(this.OrderModel.status, this.OrderModel.cancelStatus), this.GetOrderStatusNameFinish(Convert.ToInt32(this.ddlStatus.SelectedValue), this.OrderModel.cancelStatus, this.OrderModel.status), str1), this.OrderModel.orderNo, 2);
          // FollowUser becomes the current admin only for orders whose isPay is not 1.
          if (this.OrderModel.isPay != 1)
            this.OrderModel.FollowUser =GetAdminInfo().user_name;
          this.OrderModel.channel = this.txtChannel.Text;
          this.OrderModel.channelPos = this.txtFollowTag.Text;
          // Values 11, 9 and 10 set cancelStatus to 1, 3 and 0 (0 only without transNoPre) and
          // leave status as it is. Any other non-negative value becomes the new status, and a
          // negative value changes nothing.
          if (Convert.ToInt32(this.ddlStatus.SelectedValue).Equals(11))
            this.OrderModel.cancelStatus = 1;
          else if (Convert.ToInt32(this.ddlStatus.SelectedValue).Equals(9))
          {
            this.OrderModel.cancelStatus = 3;
          }
          else
          {
            if (Convert.ToInt32(this.ddlStatus.SelectedValue).Equals(10))
            {
              if (string.IsNullOrEmpty(this.OrderModel.transNoPre))
                this.OrderModel.cancelStatus = 0;
            }
            else if (Convert.ToInt32(this.ddlStatus.SelectedValue) >= 0)
            {
              int status = Convert.ToInt32(this.ddlStatus.SelectedValue);
              // A selected 10502 is stored as 10600. The values 11000, 20700 and 30700 set
              // finishTime to now, but only when no finishTime exists yet.
              if (status == 10502)
                status = 10600;
              else if ((status == 11000 || status == 20700 || status == 30700) && !this.OrderModel.finishTime.HasValue)
                this.OrderModel.finishTime = new DateTime?(DateTime.Now);
              this.OrderModel.status = status;
            }
          }
          if (isPriceChange)
          {
            this.OrderModel.payAmount = num;
            this.OrderModel.totalAmount = num + this.OrderModel.discountAmount;
          }
          // The remaining dropdowns are written back every time, whether or not they changed.
          this.OrderModel.ReasonType = Convert.ToInt32(this.ddlReasonType.SelectedValue);
          this.OrderModel.LockStatus = Convert.ToInt32(this.ddltousu.SelectedValue);
          this.OrderModel.IsMatchOrder = Convert.ToInt32(this.ddlmatch.SelectedValue);
          this.OrderModel.FollowOrder = Convert.ToInt32(this.ddlFollowOrder.SelectedValue);
          this.OrderModel.OffLine = Convert.ToInt32(this.ddlOffline.SelectedValue);
          this.OrderModel.reviewStatus = Convert.ToInt32(this.ddlReview.SelectedValue);
          this.OrderModel.paidCheck = Convert.ToInt32(this.ddlShipperCheck.SelectedValue);
          // Concatenates jobcheckStr then driverTelStr from the hidden inputs.
          this.OrderModel.TelRecord = this.jobcheckStr.Value + this.driverTelStr.Value;
          this.OrderModel.survivalRemark = str2;
          // survivalState is 1 when a survival remark was entered, else 0.
          this.OrderModel.survivalState = this.txtSurvivalRemark.Text.Trim() == "" ? 0 : 1;
          this.OrderModel.remark2 = this.tbremark.Text.Trim();
          
                    // Saved before any snap, so the snap calls see the updated order.
                    new OrderService().Save(this.OrderModel);
          // A special phone assigns the order: it looks up a worker for Convey orders, otherwise a
          // driver, and snaps only when that person has a stored point. Exceptions from the snap
          // call are caught and ignored, so the success message still shows.
          if (this.txtSpecialTel.Text.Trim() != "")
          {
            if (this.OrderModel.OrderTypes == (int)OrderTypeEnum.Convey)
            {
              UserWorker byTel =new UserWorkerService().GetByTel(this.txtSpecialTel.Text.Trim());
              if (byTel != null)
              {
                WorkerPoint workerPoint =new WorkerPointService().GetWorkerPoint(byTel.id.ToString());
                if (workerPoint != null)
                {
                  try
                  {
                    new OrderService().SnapWorkerOrderHt(byTel.id.ToString(), this.OrderModel.orderNo, this.OrderModel.totalDistance, workerPoint.lng, workerPoint.lat);
                  }
                  catch (Exception ex)
                  {
                  }
                }
              }
            }
            else
            {
              UserBusiness byTel =new UserBusinessService().GetByTel(this.txtSpecialTel.Text.Trim());
              if (byTel != null)
              {
                DriverPoint driverPoint =new DriverPointService().GetDriverPoint(byTel.id.ToString());
                if (driverPoint != null)
                {
                  try
                  {
                    new OrderService().SnapOrderHt(byTel.id.ToString(), this.OrderModel.orderNo, this.OrderModel.totalDistance, driverPoint.lng, driverPoint.lat);
                  }
                  catch (Exception ex)
                  {
                  }
                }
              }
            }
          }
          // Shows the success message and goes back to the order list.
          this.JscriptMsg("修改成功！", "../order/order_list.aspx");
        }
      }
    }

    /// <summary>
    /// A downloaded recording returns GetTempUrl for its saveUrl; otherwise it returns the original
    /// downloadUrl, which is null when the resource is null.
    /// </summary>
    public string GetOrderVoicePath(OrderPrivacyVoiceResource orderVoiceResource)
    {
      AliyunOSSHelper aliyunOssHelper = new AliyunOSSHelper(ConfigService.IsDev);
      return orderVoiceResource?.isDownload != true ? orderVoiceResource?.downloadUrl : aliyunOssHelper.GetTempUrl(orderVoiceResource?.saveUrl);
    }

    /// <summary>
    /// Same rule as GetOrderVoicePath, for the other voice resource type.
    /// </summary>
    public string GetOrderMoveVoicePath(OrderDyplsapiVoiceResource orderVoiceResource)
    {
      AliyunOSSHelper aliyunOssHelper = new AliyunOSSHelper(ConfigService.IsDev);
      return orderVoiceResource?.isDownload != true ? orderVoiceResource?.downloadUrl : aliyunOssHelper.GetTempUrl(orderVoiceResource?.saveUrl);
    }

    /// <summary>
    /// Copies a recording into OSS under upload/orderVoice/{orderNo}/{i}.mp3, for example
    /// "upload/orderVoice/A1/2.mp3". Replace turns Windows separators into "/". The record is
    /// marked downloaded and saved only when PutObject succeeds; otherwise it is left as it was.
    /// </summary>
    private void SavePathMoveToLocal(
      string orderNo,
      OrderDyplsapiVoiceResource voiceResource,
      int i)
    {
      AliyunOSSHelper aliyunOssHelper = new AliyunOSSHelper(ConfigService.IsDev);
      string str = Path.Combine("upload/orderVoice/", orderNo, i.ToString() + ".mp3").Replace('\\', '/');
      if (!aliyunOssHelper.PutObject(this.DownLoadFielToMemoryStream(voiceResource.downloadUrl), str))
        return;
      voiceResource.saveUrl = str;
      voiceResource.isDownload = true;
      voiceResource.remorks = "已保存";
      new OrderDyplsapiVoiceResourceService().Save(voiceResource);
    }

    /// <summary>
    /// Same steps as SavePathMoveToLocal, for the other resource type and its own service.
    /// </summary>
    private void SavePathToLocal(
      string orderNo,
      OrderPrivacyVoiceResource voiceResource,
      int i)
    {
      AliyunOSSHelper aliyunOssHelper = new AliyunOSSHelper(ConfigService.IsDev);
      string str = Path.Combine("upload/orderVoice/", orderNo, i.ToString() + ".mp3").Replace('\\', '/');
      if (!aliyunOssHelper.PutObject(this.DownLoadFielToMemoryStream(voiceResource.downloadUrl), str))
        return;
      voiceResource.saveUrl = str;
      voiceResource.isDownload = true;
      voiceResource.remorks = "已保存";
      new OrderPrivacyVoiceResourceService().Save(voiceResource);
    }

    /// <summary>
    /// For ordertypes 3 it looks up worker names, otherwise driver names. Each found name is
    /// followed by ",", and empty or unknown ids are skipped, so "a,,b" gives "NameA,NameB,". Null
    /// or empty input gives "".
    /// </summary>
    public string GetSnapWorkers(string snapdriverids, int ordertypes)
    {
      string snapWorkers = "";
      if (string.IsNullOrEmpty(snapdriverids))
        return "";
      if (ordertypes == 3)
      {
        foreach (string id in snapdriverids.Split(','))
        {
          if (!(id == ""))
          {
            UserWorker byID = new UserWorkerService().GetById(id);
            if (byID != null)
              snapWorkers = snapWorkers + byID.name + ",";
          }
        }
      }
      else
      {
        foreach (string id in snapdriverids.Split(','))
        {
          if (!(id == ""))
          {
            UserBusiness byID = new UserBusinessService().GetById(id);
            if (byID != null)
              snapWorkers = snapWorkers + byID.name + ",";
          }
        }
      }
      return snapWorkers;
    }

    /// <summary>
    /// Reads the whole response into a buffer sized by ContentLength. Each Read fills from the
    /// current offset until one returns 0; for 1000 bytes, reads of 600 and 400 fill it, and then a
    /// Read asking for 0 bytes ends the loop. The MemoryStream wraps that buffer.
    /// </summary>
    private MemoryStream DownLoadFielToMemoryStream(string url)
    {
      HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
      HttpWebResponse response = request.GetResponse() as HttpWebResponse;
      MemoryStream memoryStream = null;
      using (Stream responseStream = response.GetResponseStream())
      {
        byte[] buffer = new byte[response.ContentLength];
        int num1 = 0;
        int num2;
        do
        {
          num2 = responseStream.Read(buffer, num1, buffer.Length - num1);
          num1 += num2;
        }
        while (num2 > 0);
        memoryStream = new MemoryStream(buffer);
      }
      response.Close();
      return memoryStream;
    }
  }
}
