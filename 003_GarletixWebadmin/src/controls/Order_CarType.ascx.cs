/*
 * Binds the ddlCar drop-down to the car-type dictionary from CarTypeDictionaryService on every
 * load. Each item shows its name and posts its code, and a placeholder entry comes first.
 */
using Garletix.Content.Model;
using Garletix.Content.Model.Common;
using Garletix.Content.Service;
using System;
using System.Linq;

namespace Garletix.Web.admin.controls
{
    public partial class Order_CarType : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var service = new CarTypeDictionaryService();
            var items = service.GetList().ToList();
            // ToList above gives a list that accepts Insert. The placeholder carries code -1, so
            // choosing it posts -1.
            items.Insert(0, new CarTypeDictionary { code = -1, name = "::用车类型::" });
            this.ddlCar.DataSource = items;
            this.ddlCar.DataTextField = "name";
            this.ddlCar.DataValueField = "code";
            this.ddlCar.DataBind();
        }
    }
}
