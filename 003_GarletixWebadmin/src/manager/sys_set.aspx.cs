/*
 * Edits site-wide settings kept by SettingService. On the first load, the eight web:* values are
 * copied into the form's boxes and radio list. On submit, all eight fields are collected into a
 * new dictionary and passed to SaveValues together, then a success script is written and an admin
 * log entry is added.
 */
using System;
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Model.Common;
using System.Collections.Generic;
using static Garletix.Content.Service.AppService;

namespace Garletix.Web.admin.manager
{
    /// <summary>
    /// sys_set 的摘要说明。
    /// </summary>
    public partial class sys_set : ManagePage
    {
        private string action = Garletix.Common.DTEnums.ActionEnum.Edit.ToString(); //操作类型


        protected void Page_Load(object sender, EventArgs e)
        {
            if ((!Page.IsPostBack))
            {
                Dictionary<string, string> setting = SettingService.GetValues();

               
                    // Everything sits inside one try block, so a missing key throws at that field:
                    // earlier boxes stay filled, later ones stay empty, and no error is shown.
                    try
                    {

                        this.txtTel.Text = setting["web:tel"];
                        this.txtEmail.Text = setting["web:email"];
                        this.txtBank.Text = setting["web:bank"];
                        this.txtBank1.Text = setting["web:bank1"];
                        this.txtBankNo.Text = setting["web:bankno"];
                        this.txtAccount.Text = setting["web:account"];
                        this.txtPercen.Text = setting["web:percen"];
                        // The assignment works only when the stored value matches one of rbOpen's
                        // items; otherwise it throws and the catch swallows the error.
                        this.rbOpen.SelectedValue = setting["web:open"];
                    }
                    catch { }
                
               

            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // Every save passes all eight keys, each taken from the control's current text or
            // selection, so a blank box is passed as an empty string.
            Dictionary<string, string> setting = new Dictionary<string, string>();

            setting["web:tel"] = this.txtTel.Text;
            setting["web:email"] = this.txtEmail.Text;
            setting["web:bank"] = this.txtBank.Text;
            setting["web:bank1"] = this.txtBank1.Text;
            setting["web:bankno"] = this.txtBankNo.Text;
            setting["web:account"] = this.txtAccount.Text;
            setting["web:percen"] = this.txtPercen.Text;
            setting["web:open"] = this.rbOpen.SelectedValue;
            SettingService.SaveValues(setting);
            JscriptMsg("修改成功！", "sys_set.aspx");
            AddAdminLog("Edit", "修改系统设置");
        }
    }
}
