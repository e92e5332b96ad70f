<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="UserVipSnapBuyMember_list.aspx.cs" Inherits="Garletix.Web.admin.other.memberCenter.UserVipSnapBuyMember_list" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Garletix.Common" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>会员购买记录</title>
    <style>
        body { font-family: sans-serif; margin: 12px; font-size: 13px; }
        table.list { border-collapse: collapse; width: 100%; margin-top: 8px; }
        table.list th, table.list td { border: 1px solid #ddd; padding: 3px 5px; text-align: left; }
        .pages a, .pages span { margin-right: 6px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <div class="search">
            <asp:CheckBox ID="isCheckArea" runat="server" Text="按区域" />
            <select id="selProvince" runat="server"><option value="">省</option></select>
            <select id="selCity" runat="server" onchange="document.getElementById('hfCity').value=this.value"><option value="">市</option></select>
            <asp:HiddenField ID="hfCity" runat="server" />
            <asp:HiddenField ID="hfId" runat="server" />
            <asp:DropDownList ID="ddlOpenCar" runat="server"><asp:ListItem Value="00000000-0000-0000-0000-000000000000">请选择工种</asp:ListItem></asp:DropDownList>
            <asp:DropDownList ID="ddlFreeType" runat="server">
                <asp:ListItem Value="-1">订单类型</asp:ListItem><asp:ListItem Value="1">搬家</asp:ListItem><asp:ListItem Value="2">货运</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="txtKey" runat="server" placeholder="手机" />
            购买 <asp:TextBox ID="txtStar" runat="server" placeholder="开始日期" Width="90" />-<asp:TextBox ID="txtEnd" runat="server" placeholder="结束日期" Width="90" />
            <asp:DropDownList ID="ddlRecentDay" runat="server">
                <asp:ListItem Value="">最近天数</asp:ListItem><asp:ListItem Value="7">7天</asp:ListItem><asp:ListItem Value="15">15天</asp:ListItem><asp:ListItem Value="30">30天</asp:ListItem>
            </asp:DropDownList>
            订单少于<asp:TextBox ID="txtNum" runat="server" Width="40" />单
            <asp:CheckBox ID="cbvip" runat="server" Text="首次购买会员" />
            <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
            <asp:Button ID="btnExport" runat="server" Text="导出" OnClick="btnExport_Click" />
        </div>
        <div>会员总数：<b id="totalUserVipCount"><%= totalUserVipCount %></b>，总金额：<b id="totalSumAmount"><%= totalSumAmount %></b>，搜索金额：<b id="totalSumAmountAsSo"><%= totalSumAmountAsSo %></b>
        </div>
        <table class="list">
            <tr><th>姓名</th><th>手机</th><th>类型</th><th>城市</th><th>注册时间</th><th>剩余加拍</th><th>完成订单</th><th>抢单</th><th>天数</th><th>金额</th><th>购买时间</th></tr>
            <% foreach (var item in WorkerVIPSetting) { string uid = item.userId.ToString(); %>
            <tr>
                <td><%= HttpUtility.HtmlEncode(GetDeviceNameByUserid(uid)) %></td>
                <td><%= HttpUtility.HtmlEncode(GetDeviceTelByUserid(uid)) %></td>
                <td><%= HttpUtility.HtmlEncode(GetDeviceWorkerTypeByUserid(uid)) %></td>
                <td><%= HttpUtility.HtmlEncode(GetDriverCity(item.userId)) %></td>
                <td><%= GetDeviceTimeByUserid(uid).ToString("yyyy-MM-dd") %></td>
                <td><%= GetDriverSnapCount(item.userId) %></td>
                <td><%= GetDriverFinishedCount(uid) %></td>
                <td><%= GetDriverSnapCount(uid) %></td>
                <td><%= item.serviceDays %></td>
                <td><%= item.amount %></td>
                <td><%= item.createTime.ToString("yyyy-MM-dd HH:mm") %></td>
            </tr>
            <% } %>
        </table>
        <div class="pages">
            每页 <asp:TextBox ID="txtPageNum" runat="server" Width="40" AutoPostBack="true" OnTextChanged="txtPageNum_TextChanged" /> 条
            <div id="PageContent" runat="server"></div>
        </div>
    </form>
    <script>
        // 城市：City 表的编号与名称
        (function () {
            var sel = document.getElementById('selCity'), cities = <%= new Garletix.Content.Service.CityService().GetList().Select(c => new { c.id, c.name }).ToJson() %>;
            for (var i = 0; i < cities.length; i++) sel.options.add(new Option(cities[i].name, cities[i].id));
            if (document.getElementById('hfCity').value) sel.value = document.getElementById('hfCity').value;
        })();
    </script>
</body>
</html>
