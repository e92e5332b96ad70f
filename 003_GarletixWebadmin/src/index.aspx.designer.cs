namespace Garletix.Web.admin
{
    public partial class index
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.LinkButton lbtnExit;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl waterstream;
    }
}
