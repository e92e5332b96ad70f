namespace Garletix.Web.admin.AreaMonitor
{
    public partial class AreaMonitorAreaList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
