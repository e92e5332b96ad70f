/*
 * Base class for admin WebForms pages. OnInit turns away requests with no logged-in manager before
 * the page's own initialisation runs. The helper methods read the current manager from
 * ManagerUtils on each call; they check role permissions through ManagerRoleService and write
 * audit entries through ManagerLogService. Other helpers turn status codes into display labels,
 * emit alert scripts, and stream a DataTable to the browser as an .xls file built with NPOI.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Garletix.Content;
using Garletix.Content.Model;
using Garletix.Content.Service;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Garletix.Web.admin
{
    /// <summary>
    /// 管理后台页面基类：登录检查、当前管理员、权限、日志、导出
    /// </summary>
    public class ManagePage : System.Web.UI.Page
    {
        /// <summary>
        /// 未登录的请求转到登录页
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // base.OnInit is only reached after this check, so derived page setup never runs for
            // anonymous requests. The script sets parent.location, so a page shown inside a frame
            // sends the containing page to the login screen.
            if (!IsAdminLogin())
            {
                Response.Write("<script>parent.location.href='/admin/login.aspx'</script>");
                Response.End();
                return;
            }
            base.OnInit(e);
        }

        #region 管理员============================================
        /// <summary>
        /// 判断管理员是否已经登录
        /// </summary>
        public bool IsAdminLogin()
        {
            // Being logged in only means GetCurrentUser returns a manager; nothing is cached on
            // the page, so each call asks again.
            return ManagerUtils.GetCurrentUser() != null;
        }

        /// <summary>
        /// 取得当前登录管理员信息
        /// </summary>
        public Manager GetAdminInfo()
        {
            return ManagerUtils.GetCurrentUser();
        }

        /// <summary>
        /// 当前管理员的角色是否有该页面的某一权限
        /// </summary>
        /// <param name="nav_name">页面（导航）名称</param>
        /// <param name="action_type">操作类型</param>
        public bool ChkUserRole(string nav_name, string action_type)
        {
            Manager model = GetAdminInfo();
            // With no logged-in manager this returns false without querying the role service.
            return model != null && new ManagerRoleService().Exists(model.role_id, nav_name, action_type);
        }

        /// <summary>
        /// 页面内的操作权限：是否有该页面的某一权限
        /// </summary>
        public bool ChkInsideUserRole(string nav_name, string action_type)
        {
            return ChkUserRole(nav_name, action_type);
        }

        /// <summary>
        /// 检查管理员权限，没有权限时提示并结束请求
        /// </summary>
        /// <param name="nav_name">页面（导航）名称</param>
        /// <param name="action_type">操作类型</param>
        public void ChkAdminLevel(string nav_name, string action_type)
        {
            // On denial the browser shows an alert and goes back one page, and Response.End stops
            // the rest of the page from rendering.
            if (!ChkUserRole(nav_name, action_type))
            {
                Response.Write("<script>alert('您没有管理该页面的权限，请勿非法进入！');history.back();</script>");
                Response.End();
            }
        }

        /// <summary>
        /// 写入管理日志
        /// </summary>
        /// <param name="action_type">操作类型</param>
        /// <param name="remark">备注</param>
        /// <param name="content_key">关联内容（如订单号）</param>
        /// <param name="contnet_category">关联内容类别</param>
        public void AddAdminLog(string action_type, string remark, string content_key = null, int contnet_category = 0)
        {
            // With no logged-in manager, nothing is written and no error is raised.
            Manager model = GetAdminInfo();
            if (model != null)
            {
                new ManagerLogService().Add(model.id, model.user_name, action_type, remark, content_key, contnet_category);
            }
        }
        #endregion

        #region JS提示============================================
        /// <summary>
        /// 提示信息后跳转到指定页面
        /// </summary>
        /// <param name="msgtitle">提示文字</param>
        /// <param name="url">返回地址</param>
        protected void JscriptMsg(string msgtitle, string url)
        {
            // JavaScriptStringEncode escapes quotes and control characters, so a message or URL
            // containing ' cannot end the script string early.
            string msbox = "alert('" + HttpUtility.JavaScriptStringEncode(msgtitle) + "');";
            if (!string.IsNullOrEmpty(url))
            {
                msbox += "location.href='" + HttpUtility.JavaScriptStringEncode(url) + "';";
            }
            // Every call uses the key "JsPrint", and ClientScriptManager keeps only the first
            // block registered under a type and key, so one message per request reaches the page.
            ClientScript.RegisterClientScriptBlock(GetType(), "JsPrint", msbox, true);
        }
        #endregion

        #region 名称转换============================================
        /// <summary>
        /// 订单状态名称（先看取消状态）
        /// </summary>
        public string GetOrderStatusName(int status, int cancelStatus)
        {
            // The cancel state takes precedence over status. Values other than 1, 2 and 3
            // (including 0 and 4) fall through to the status labels.
            switch (cancelStatus)
            {
                case 1: return "货主取消";
                case 2: return "司机取消";
                case 3: return "系统取消";
            }
            // Codes 1xxxx, 2xxxx and 3xxxx belong to the three order families. Equivalent stages
            // share a label; for example, 11200, 20800 and 30800 all read "订单完成". Any unlisted
            // code shows "--".
            switch (status)
            {
                case 0: return "待抢单";
                case -1: return "待支付定金";
                case 10100: case 20100: return "已抢单";
                case 10200: case 20200: return "司机沟通完成";
                case 10300: case 20300: return "司机开始出发";
                case 10400: case 20400: return "司机到达现场";
                case 10500: return "确认搬运需求";
                case 10501: return "司机核对服务项";
                case 10502: return "用户确认服务项";
                case 10503: return "用户拒绝服务项";
                case 10600: return "开始装车并计时";
                case 10700: return "装车完成";
                case 10702: return "司机到达经停地";
                case 10703: return "司机核对大件";
                case 10800: return "开始卸车";
                case 10900: return "卸车完成";
                case 10901: case 20601: case 30601: return "待支付";
                case 11000: case 20700: case 30700: return "支付完成";
                case 11200: case 20800: case 30800: return "订单完成";
                case 20099: return "已支付预付款";
                case 20500: return "开始服务";
                case 20599: return "司机点击无附加费用等待客户确认";
                case 20600: return "结束服务";
                case 30100: return "工人已抢单";
                case 30200: return "沟通完成";
                case 30400: return "工人赶往现场";
                case 30401: return "工人到达现场";
                case 30402: return "工人核对货物";
                case 30403: return "用户确认";
                case 30404: return "用户拒绝";
                case 30500: return "工人开始服务";
                case 30600: return "工人结束服务";
                default: return "--";
            }
        }

        /// <summary>
        /// 修改订单后的状态名称：选项 11 为货主取消，9 为系统取消，10 为恢复，其它非负值为新状态
        /// </summary>
        /// <param name="selected">状态下拉框选中的值</param>
        /// <param name="cancelStatus">修改前的取消状态</param>
        /// <param name="status">修改前的状态</param>
        public string GetOrderStatusNameFinish(int selected, int cancelStatus, int status)
        {
            // Options 11, 9 and 10 are tested before the general branch, so they always mean
            // cancel-by-owner, system cancel and restore. For example, selected 9 with status
            // 20500 shows "系统取消", and selected 10 shows the old status as uncancelled.
            if (selected == 11) return GetOrderStatusName(status, 1);
            if (selected == 9) return GetOrderStatusName(status, 3);
            if (selected == 10) return GetOrderStatusName(status, 0);
            // Any other non-negative option is the new status, labelled with the old cancel state;
            // 10502 is displayed with the 10600 label. A negative option keeps the original status
            // and cancel state.
            if (selected >= 0) return GetOrderStatusName(selected == 10502 ? 10600 : selected, cancelStatus);
            return GetOrderStatusName(status, cancelStatus);
        }

        /// <summary>
        /// 车型（工种）名称
        /// </summary>
        public string GetCarName(int code)
        {
            // Car types are searched before worker types, so a code present in both gets the car
            // name; a code in neither gives "".
            var car = new CarTypeDictionaryService().GetModelByCache().FirstOrDefault(t => t.code == code);
            if (car != null) return car.name;
            return new WorkerTypeDictionaryService().GetModelByCache().FirstOrDefault(t => t.code == code)?.name ?? "";
        }

        /// <summary>
        /// 审核状态名称
        /// </summary>
        public string GetUserPassName(int status)
        {
            switch (status)
            {
                case 1: return "已认证";
                case 2: return "未通过";
                case 3: return "审核中";
                // 0 and any value outside 1–3 read as not yet submitted.
                default: return "未提交认证";
            }
        }

        /// <summary>
        /// 冻结状态名称
        /// </summary>
        public string GetUserLockName(bool isBlock)
        {
            return isBlock ? "已冻结" : "正常";
        }
        #endregion

        #region 导出Excel============================================
        /// <summary>
        /// 把数据表导出为Excel(.xls)下载
        /// </summary>
        /// <param name="dt">数据表，列名为表头</param>
        /// <param name="fileName">文件名（不含扩展名）</param>
        public void ExportExcel(DataTable dt, string fileName)
        {
            // HSSF writes the legacy .xls format, which holds at most 65,536 rows per sheet,
            // header included.
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet(string.IsNullOrEmpty(dt.TableName) ? "Sheet1" : dt.TableName);
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Row 0 holds the column names, so data row r is written to sheet row r+1.
                header.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);
            }
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    // Every value is written as text; DBNull becomes an empty string, and numbers
                    // and dates become strings rather than numeric cells.
                    row.CreateCell(i).SetCellValue(Convert.ToString(dt.Rows[r][i]));
                }
            }
            using (MemoryStream ms = new MemoryStream())
            {
                book.Write(ms);
                // Clear drops any page output already buffered, so the download body holds only
                // the workbook bytes. The file name is URL-encoded as UTF-8 so non-ASCII names
                // survive, and spaces become '+'.
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(fileName + ".xls", System.Text.Encoding.UTF8));
                Response.BinaryWrite(ms.ToArray());
            }
            // ms.ToArray copies the bytes before the stream is disposed; End then stops the page
            // so no HTML is appended to the file.
            Response.End();
        }
        #endregion
    }
}
