namespace Garletix.Web.admin.controls
{
    public partial class Order_CarType
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlCar;
    }
}
