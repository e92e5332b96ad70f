/*
 * Code-behind for a date-range control with the txtStar and txtEnd boxes. Page_Load is empty.
 */
using System;

namespace Garletix.Web.admin.controls
{
    public partial class Pub_DateRang : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
