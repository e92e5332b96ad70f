namespace Garletix.Web.admin.cyvaria.im
{
    public partial class Reports
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
