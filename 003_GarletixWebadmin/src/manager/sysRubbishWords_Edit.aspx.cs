/*
 * Lets an admin view and replace a sensitive-words text file. On the first load, the file's whole
 * text is shown in txtTel. On submit, the box's text overwrites the file, a success script is
 * written, and an admin log entry is added.
 */
using System;
using Garletix.Common;
using Garletix.Content;
using Garletix.Content.Model.Common;
using Garletix.Content.Service;
using static Garletix.Content.Service.AppService;

namespace Garletix.Web.admin.manager
{
    /// <summary>
    /// sysRubbishWords_Edit 的摘要说明。
    /// </summary>
    public partial class sysRubbishWords_Edit : ManagePage
    {
        private string action = Garletix.Common.DTEnums.ActionEnum.Edit.ToString(); //操作类型


        protected void Page_Load(object sender, EventArgs e)
        {
            if ((!Page.IsPostBack))
            {
                // The SensitivePath setting is combined with the application's base directory, and
                // the built-in fallback applies when the setting is absent. If the value is an
                // absolute path, Path.Combine returns it unchanged.
                var sensitivePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Configs.AppSettingsValue("SensitivePath", "E:\\Apps\\obrelia_v6\\config\\sensitive.txt"));
                var content = System.IO.File.ReadAllText(sensitivePath);

               
                    try
                    {
                        this.txtTel.Text =content;
                    }
                    catch { }
                
               

            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var sensitivePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Configs.AppSettingsValue("SensitivePath", "E:\\Apps\\obrelia_v6\\config\\sensitive.txt"));
            // WriteAllText creates the file or truncates it, so the box's text becomes the file's
            // complete new content.
            System.IO.File.WriteAllText(sensitivePath, this.txtTel.Text);
            JscriptMsg("修改成功！", "sysRubbishWords_Edit.aspx");
            AddAdminLog("Edit", "修改系统设置");
        }
    }
}
