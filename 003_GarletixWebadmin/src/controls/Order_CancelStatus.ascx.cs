/*
 * Code-behind for the ddlCancelStatus drop-down control. Page_Load does no work.
 */
using System;

namespace Garletix.Web.admin.controls
{
    public partial class Order_CancelStatus : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
