namespace Garletix.Web.admin.other
{
    public partial class withdraw_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtKey;
        protected global::System.Web.UI.WebControls.DropDownList ddlbankName;
        protected global::System.Web.UI.WebControls.DropDownList ddlApplyStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStar;
        protected global::System.Web.UI.WebControls.TextBox txtEnd;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.TextBox txtPageNum;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PageContent;
    }
}
