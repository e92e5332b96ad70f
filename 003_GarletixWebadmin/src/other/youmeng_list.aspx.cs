/*
 * Code-behind of an admin page derived from ManagePage whose load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using Garletix.Content.Model;
using Garletix.Content.Service;
using Garletix.Repository;

namespace Garletix.Web.admin.other
{
    public partial class youmeng_list : ManagePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }
    }
}
