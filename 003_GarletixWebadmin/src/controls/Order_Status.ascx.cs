/*
 * Code-behind for the ddlStatus order-status drop-down control. Page_Load is empty, so nothing
 * here binds its items.
 */
using System;
using Garletix.Content.Model;
using Garletix.Content.Model.Common;
using Garletix.Content.Service;

namespace Garletix.Web.admin.controls
{
    public partial class Order_Status : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
