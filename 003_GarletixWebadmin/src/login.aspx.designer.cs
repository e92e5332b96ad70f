namespace Garletix.Web.admin
{
    public partial class login
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtUserName;

        protected global::System.Web.UI.WebControls.TextBox txtCode;

        protected global::System.Web.UI.WebControls.Button btnSendCode;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl msgtip;
    }
}
