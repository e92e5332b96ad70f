/*
 * Code-behind for the BusinessCooperation admin page. Page_Load is empty, so no server-side logic
 * runs here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Garletix.Web.admin.cyvaria
{
    public partial class BusinessCooperation : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
