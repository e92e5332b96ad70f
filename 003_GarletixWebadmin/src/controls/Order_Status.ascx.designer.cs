namespace Garletix.Web.admin.controls
{
    public partial class Order_Status
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
    }
}
