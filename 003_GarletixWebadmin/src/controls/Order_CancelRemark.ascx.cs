/*
 * Fills the sel_CancelRemork drop-down with cancel reasons from OrderDictionaryService on every
 * load, postbacks included, with a placeholder prompt entry placed ahead of them.
 */
using Garletix.Content.Model;
using Garletix.Content.Service;
using System;

namespace Garletix.Web.admin.controls
{
    public partial class Order_CancelRemark : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var list = new OrderDictionaryService().GetCancelList();
            // Inserting at index 0 makes the prompt the first and default item. Both text and
            // value bind to value, so choosing it posts the prompt text itself.
            list.Insert(0, new OrderDictionary { value = "::取消原因::" });
            this.sel_CancelRemork.DataSource = list;
            this.sel_CancelRemork.DataTextField = "value";
            this.sel_CancelRemork.DataValueField = "value";
            this.sel_CancelRemork.DataBind();
        }
    }
}
