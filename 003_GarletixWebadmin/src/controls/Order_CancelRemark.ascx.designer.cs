namespace Garletix.Web.admin.controls
{
    public partial class Order_CancelRemark
    {
        protected global::System.Web.UI.WebControls.DropDownList sel_CancelRemork;
    }
}
