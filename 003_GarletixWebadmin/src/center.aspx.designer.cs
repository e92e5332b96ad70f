namespace Garletix.Web.admin
{
    public partial class center
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Literal LitUpgrade;

        protected global::System.Web.UI.WebControls.Literal LitNotice;
    }
}
