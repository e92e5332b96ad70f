/*
 * Plain page whose load handler is empty, so it only renders its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Garletix.Web.admin.other
{
    public partial class gongfu_manage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
