namespace Garletix.Web.admin.controls
{
    public partial class Pub_DateRang
    {
        protected global::System.Web.UI.WebControls.TextBox txtStar;

        protected global::System.Web.UI.WebControls.TextBox txtEnd;
    }
}
