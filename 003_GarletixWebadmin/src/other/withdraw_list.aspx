<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="withdraw_list.aspx.cs" Inherits="Garletix.Web.admin.other.withdraw_list" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>提现列表</title>
    <style>
        body { font-family: sans-serif; margin: 20px; font-size: 13px; }
        table { border-collapse: collapse; width: 100%; margin-top: 10px; }
        th, td { border: 1px solid #ddd; padding: 4px 6px; text-align: left; }
        th { background: #f5f5f5; }
        .totals span { margin-right: 20px; }
        .pager a, .pager span { margin: 0 3px; }
        .pager .current { font-weight: bold; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>提现列表</h2>
        <div>
            姓名 <asp:TextBox ID="txtKey" runat="server" />
            提现至 <asp:DropDownList ID="ddlbankName" runat="server">
                <asp:ListItem Value="0">全部</asp:ListItem>
                <asp:ListItem Value="支付宝">支付宝</asp:ListItem>
                <asp:ListItem Value="微信">微信</asp:ListItem>
            </asp:DropDownList>
            申请状态 <asp:DropDownList ID="ddlApplyStatus" runat="server">
                <asp:ListItem Value="0">全部</asp:ListItem>
                <asp:ListItem Value="1">待审核</asp:ListItem>
                <asp:ListItem Value="2">同意</asp:ListItem>
                <asp:ListItem Value="3">拒绝</asp:ListItem>
            </asp:DropDownList>
            时间 <asp:TextBox ID="txtStar" runat="server" placeholder="yyyy-MM-dd" /> 至 <asp:TextBox ID="txtEnd" runat="server" placeholder="yyyy-MM-dd" />
            <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
            <asp:Button ID="btnExport" runat="server" Text="导出Excel" OnClick="btnExport_Click" />
        </div>
        <div class="totals">
            <span>总佣金：<%= totalBrokeage.ToString("0.00") %></span>
            <span>总提现：<%= totalWithdraw.ToString("0.00") %></span>
            <span>总奖励：<%= totalAmount.ToString("0.00") %></span>
            <span>已提现：<%= getWithdraw.ToString("0.00") %></span>
            <span>未提现：<%= noGetWithdraw.ToString("0.00") %></span>
        </div>
        <table>
            <tr><th>姓名</th><th>手机号</th><th>城市</th><th>钱包总额</th><th>线上余额</th><th>线下余额</th><th>提现金额</th><th>提现至</th><th>提现账户</th><th>账户持有人</th><th>时间</th><th>申请状态</th><th>处理状态</th><th>操作时间</th></tr>
            <% foreach (var v in withList) { %>
            <tr>
                <td><%= HttpUtility.HtmlEncode(v.name) %></td>
                <td><%= HttpUtility.HtmlEncode(v.tel) %></td>
                <td><%= HttpUtility.HtmlEncode(GetDriverCity(v.userId)) %></td>
                <td><%= v.totalBalance %></td>
                <td><%= v.onAmount %></td>
                <td><%= v.offAmount %></td>
                <td><%= v.amount %></td>
                <td><%= HttpUtility.HtmlEncode(v.bankName) %></td>
                <td><%= HttpUtility.HtmlEncode(v.bankNo) %></td>
                <td><%= HttpUtility.HtmlEncode(v.bankUser) %></td>
                <td><%= v.createTime.ToString("yyyy-MM-dd HH:mm:ss") %></td>
                <td><%= GetApplyName(v.applyStatus.ToString()) %></td>
                <td><%= GetDealName(v.dealStatus.ToString()) %></td>
                <td><%= v.dealTime %></td>
            </tr>
            <% } %>
        </table>
        <div class="pager">
            每页 <asp:TextBox ID="txtPageNum" runat="server" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" Width="40" /> 条
            <div id="PageContent" runat="server" style="display:inline"></div>
        </div>
    </form>
</body>
</html>
