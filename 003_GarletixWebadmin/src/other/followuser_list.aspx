<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="followuser_list.aspx.cs" Inherits="Garletix.Web.admin.other.followuser_list" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Garletix.Common" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>发票列表</title>
    <style>
        body { font-family: sans-serif; margin: 20px; font-size: 13px; }
        table { border-collapse: collapse; width: 100%; margin-top: 10px; }
        th, td { border: 1px solid #ddd; padding: 4px 6px; text-align: left; }
        th { background: #f5f5f5; }
        .pager a, .pager span { margin: 0 3px; }
        .pager .current { font-weight: bold; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>发票列表</h2>
        <div>
            关键字 <asp:TextBox ID="txtKey" runat="server" placeholder="抬头/电话/处理人" />
            时间 <asp:TextBox ID="txtStar" runat="server" placeholder="yyyy-MM-dd" /> 至 <asp:TextBox ID="txtEnd" runat="server" placeholder="yyyy-MM-dd" />
            <asp:CheckBox ID="isCheckArea" runat="server" Text="按城市" />
            <select id="selCity" runat="server" onchange="document.getElementById('hfCity').value=this.value"><option value="0">全部城市</option></select>
            <asp:HiddenField ID="hfCity" runat="server" Value="0" />
            <asp:HiddenField ID="hfId" runat="server" />
            <asp:HiddenField ID="hidValue" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
            <asp:Button ID="btnExport" runat="server" Text="导出Excel" OnClick="btnExport_Click" />
        </div>
        <div>发票总额：<%= totalAmount.ToString("0.00") %> 元</div>
        <table>
            <tr><th>发票抬头</th><th>发票类型</th><th>发票内容</th><th>发票种类</th><th>发票总额(元)</th><th>收件人</th><th>联系电话</th><th>收件地址</th><th>发票申请时间</th><th>处理发票时间</th><th>状态</th><th>备注</th></tr>
            <asp:Repeater ID="rptList" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# HttpUtility.HtmlEncode(Eval("title")) %></td>
                        <td><%# GetInvoiceTypeName(Eval("type").ToString()) %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("content")) %></td>
                        <td><%# GetInvoiceCategoryname(Eval("category")) %></td>
                        <td><%# Eval("amount") %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("userName")) %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("userTel")) %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("userAddress")) %></td>
                        <td><%# Eval("createTime", "{0:yyyy-MM-dd HH:mm:ss}") %></td>
                        <td><%# Eval("dealTime", "{0:yyyy-MM-dd HH:mm:ss}") %></td>
                        <td><%# GetInvoiceStatusName(Eval("status").ToString()) %></td>
                        <td><%# HttpUtility.HtmlEncode(Eval("remark")) %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <div class="pager">
            每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" Width="40" /> 条
            <div id="PageContent" runat="server" style="display:inline"></div>
        </div>
        <script>
            // 城市：City 表的编号与名称
            (function () {
                var sel = document.getElementById('selCity'), cities = <%= new Garletix.Content.Service.CityService().GetList().Select(c => new { c.id, c.name }).ToJson() %>;
                for (var i = 0; i < cities.length; i++) sel.options.add(new Option(cities[i].name, cities[i].id));
                sel.value = document.getElementById('hfCity').value;
            })();
        </script>
    </form>
</body>
</html>
