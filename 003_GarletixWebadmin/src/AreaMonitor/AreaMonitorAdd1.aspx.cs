/*
 * Code-behind for AreaMonitorAdd1; Page_Load is empty, so loading the page runs no server-side
 * logic here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Garletix.Common.Redis;
using Garletix.Content;
using Garletix.Content.Service;
using Garletix.Repository;

namespace Garletix.Web.admin.AreaMonitor
{
    public partial class AreaMonitorAdd1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
