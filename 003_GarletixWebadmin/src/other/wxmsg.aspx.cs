/*
 * Code-behind for a page whose load handler does nothing; it derives from the plain Page class
 * rather than ManagePage.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Newtonsoft.Json;

namespace Garletix.Web.admin.other
{
    public class wxmsg : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
