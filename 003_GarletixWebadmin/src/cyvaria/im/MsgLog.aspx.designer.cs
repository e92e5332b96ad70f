namespace Garletix.Web.admin.cyvaria.im
{
    public partial class MsgLog
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
