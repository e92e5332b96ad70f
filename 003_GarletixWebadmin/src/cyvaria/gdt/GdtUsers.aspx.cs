/*
 * Code-behind whose load handler is empty, so loading the page runs no server-side code of its
 * own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Garletix.Content;
using Garletix.Repository;

namespace Garletix.Web.admin.cyvaria.gdt
{
    public partial class GdtUsers : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
