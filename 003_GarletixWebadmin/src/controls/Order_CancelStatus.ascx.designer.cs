namespace Garletix.Web.admin.controls
{
    public partial class Order_CancelStatus
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlCancelStatus;
    }
}
