/*
 * Code-behind of the admin center page; it derives from ManagePage and calls that base class's
 * GetAdminInfo only on the first, non-postback load.
 */
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Service;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Garletix.Common;
using FastReflectionLib;

namespace Garletix.Web.admin
{
    public partial class center : ManagePage
    {
     
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                var mangerInfo = GetAdminInfo();
                  
            }
        }
   
    }
}
