/*
 * Code-behind for AreaMonitorPanel, whose empty Page_Load does no server-side work.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Garletix.Web.admin.AreaMonitor
{
    public partial class AreaMonitorPanel : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
