namespace Garletix.Web.admin.manager
{
    public partial class sys_set
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtTel;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.TextBox txtBank;

        protected global::System.Web.UI.WebControls.TextBox txtBank1;

        protected global::System.Web.UI.WebControls.TextBox txtAccount;

        protected global::System.Web.UI.WebControls.TextBox txtBankNo;

        protected global::System.Web.UI.WebControls.TextBox txtPercen;

        protected global::System.Web.UI.WebControls.RadioButtonList rbOpen;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
