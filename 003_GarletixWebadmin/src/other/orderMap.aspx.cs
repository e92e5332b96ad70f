/*
 * Admin page that copies the addressType value from DTRequest into the public addresstype field
 * when the page loads.
 */
using System;
using Garletix.Common;

namespace Garletix.Web.admin.other
{
    public class orderMap : ManagePage
    {
        public string addresstype = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            string type = DTRequest.GetString("addressType");
            // Null or empty values leave addresstype at its empty-string default.
            if (!string.IsNullOrEmpty(type))
            {
                addresstype = type;
            }
        }
    }
}
