/*
 * Code-behind for the ddlTerminalType drop-down control. Page_Load is empty and binds nothing.
 */
using Garletix.Content.Service;
using System;

namespace Garletix.Web.admin.controls
{
    public partial class Order_TerminalType : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
