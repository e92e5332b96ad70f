namespace Garletix.Web.admin.AreaMonitor
{
    public partial class AreaMonitorUserData
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
