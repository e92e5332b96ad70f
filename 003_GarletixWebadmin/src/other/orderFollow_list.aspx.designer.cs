namespace Garletix.Web.admin.other
{
    public partial class orderFollow_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlSurvivalState;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlTerminalType;
        protected global::System.Web.UI.WebControls.DropDownList carTypeDropDown;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ddlCar1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCar;
        protected global::System.Web.UI.WebControls.DropDownList dllOrderWay;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ddlCancelStatus1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCancelStatus;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected global::System.Web.UI.WebControls.DropDownList ddlMoveHomeType;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div2;
        protected global::System.Web.UI.WebControls.DropDownList ddlCuohe;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div3;
        protected global::System.Web.UI.WebControls.DropDownList ddlGendan;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div4;
        protected global::System.Web.UI.WebControls.DropDownList ddlDistinct;
        protected global::System.Web.UI.WebControls.CheckBox isCheckArea;
        protected global::System.Web.UI.HtmlControls.HtmlSelect selCity;
        protected global::System.Web.UI.WebControls.HiddenField hfCity;
        protected global::System.Web.UI.WebControls.HiddenField hfId;
        protected global::System.Web.UI.WebControls.HiddenField hfChan;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div6;
        protected global::System.Web.UI.WebControls.DropDownList ddlFollowUser;
        protected global::System.Web.UI.WebControls.DropDownList ddlReview;
        protected global::System.Web.UI.WebControls.DropDownList ddlTousu;
        protected global::System.Web.UI.WebControls.TextBox txtKey;
        protected global::System.Web.UI.WebControls.DropDownList ddlCancelRemork;
        protected global::System.Web.UI.WebControls.TextBox txtStar;
        protected global::System.Web.UI.WebControls.TextBox txtEnd;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl toggleDivData;
        protected global::System.Web.UI.WebControls.DropDownList ddltxtPageNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageContent;
    }
}
