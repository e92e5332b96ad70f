/*
 * Code-behind for AreaMonitorAreaList; Page_Load is empty, so no server-side work happens on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Garletix.Content;

namespace Garletix.Web.admin.AreaMonitor
{
    public partial class AreaMonitorAreaList : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
