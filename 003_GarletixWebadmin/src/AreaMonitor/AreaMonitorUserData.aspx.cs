/*
 * Code-behind for AreaMonitorUserData; Page_Load is empty, so loading runs no server-side logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Garletix.Web.admin.AreaMonitor
{
    public partial class AreaMonitorUserData : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
