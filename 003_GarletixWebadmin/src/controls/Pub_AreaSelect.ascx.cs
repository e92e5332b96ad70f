/*
 * Area-selection user control with two public flags, ShowCity and ShowCounty, that a hosting page
 * can set. Page_Load does no work with them.
 */
using System;

namespace Garletix.Web.admin.controls
{
    public partial class Pub_AreaSelect : System.Web.UI.UserControl
    {
        /// <summary>
        /// 是否显示城市
        /// </summary>
        public bool ShowCity { get; set; }
        /// <summary>
        /// 是否显示区
        /// </summary>
        public bool ShowCounty { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
