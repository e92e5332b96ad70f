<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="orderFollow_list.aspx.cs" Inherits="Garletix.Web.admin.other.orderFollow_list" %>
<%@ Import Namespace="System.Linq" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>跟进订单列表</title>
    <style>
        body { font-family: sans-serif; font-size: 13px; margin: 10px; }
        .search div, .search select, .search input { display: inline-block; margin: 2px; }
        table { border-collapse: collapse; width: 100%; margin-top: 8px; }
        td, th { border: 1px solid #ddd; padding: 3px 5px; }
        .pager a, .pager span { margin: 0 3px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <div class="search">
            <asp:DropDownList ID="ddlSurvivalState" runat="server">
                <asp:ListItem Value="-1">存活状态</asp:ListItem>
                <asp:ListItem Value="0">未跟进</asp:ListItem>
                <asp:ListItem Value="1">已跟进</asp:ListItem>
                <asp:ListItem Value="2">取消未跟进</asp:ListItem>
                <asp:ListItem Value="3">待跟进</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlStatus" runat="server">
                <asp:ListItem Value="-2">订单状态</asp:ListItem>
                <asp:ListItem Value="0">待抢单</asp:ListItem>
                <asp:ListItem Value="20099">已支付预付款</asp:ListItem>
                <asp:ListItem Value="10100">搬家已抢单</asp:ListItem>
                <asp:ListItem Value="20100">货运已抢单</asp:ListItem>
                <asp:ListItem Value="30100">工人已抢单</asp:ListItem>
                <asp:ListItem Value="18">未支付</asp:ListItem>
                <asp:ListItem Value="1">搬家已完成</asp:ListItem>
                <asp:ListItem Value="2">货运已完成</asp:ListItem>
                <asp:ListItem Value="3">工人已完成</asp:ListItem>
                <asp:ListItem Value="11">货主取消</asp:ListItem>
                <asp:ListItem Value="10">司机取消</asp:ListItem>
                <asp:ListItem Value="9">系统取消</asp:ListItem>
                <asp:ListItem Value="12">全部取消</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlTerminalType" runat="server">
                <asp:ListItem Value="-1">下单终端</asp:ListItem>
                <asp:ListItem Value="1">安卓</asp:ListItem>
                <asp:ListItem Value="2">苹果</asp:ListItem>
                <asp:ListItem Value="3">小程序</asp:ListItem>
                <asp:ListItem Value="4">后台</asp:ListItem>
                <asp:ListItem Value="8">抖音</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="carTypeDropDown" runat="server">
                <asp:ListItem Value="-1">车型编码</asp:ListItem>
                <asp:ListItem Value="1">1</asp:ListItem>
                <asp:ListItem Value="2">2</asp:ListItem>
                <asp:ListItem Value="3">3</asp:ListItem>
                <asp:ListItem Value="4">4</asp:ListItem>
                <asp:ListItem Value="5">5</asp:ListItem>
            </asp:DropDownList>
            <div id="ddlCar1" runat="server"><asp:DropDownList ID="ddlCar" runat="server" /></div>
            <asp:DropDownList ID="dllOrderWay" runat="server">
                <asp:ListItem Value="1">按创建时间</asp:ListItem>
                <asp:ListItem Value="2">按预约时间</asp:ListItem>
                <asp:ListItem Value="3">按完成时间</asp:ListItem>
            </asp:DropDownList>
            <div id="ddlCancelStatus1" runat="server">
                <asp:DropDownList ID="ddlCancelStatus" runat="server">
                    <asp:ListItem Value="-1">是否取消</asp:ListItem>
                    <asp:ListItem Value="0">未取消</asp:ListItem>
                    <asp:ListItem Value="1">已取消</asp:ListItem>
                </asp:DropDownList>
            </div>
            <div id="Div1" runat="server">
                <asp:DropDownList ID="ddlMoveHomeType" runat="server">
                    <asp:ListItem Value="-1">搬家类型</asp:ListItem>
                    <asp:ListItem Value="0">普通搬家</asp:ListItem>
                    <asp:ListItem Value="1">居民搬家</asp:ListItem>
                    <asp:ListItem Value="2">公司搬家</asp:ListItem>
                </asp:DropDownList>
            </div>
            <div id="Div2" runat="server">
                <asp:DropDownList ID="ddlCuohe" runat="server">
                    <asp:ListItem Value="-1">是否撮合</asp:ListItem>
                    <asp:ListItem Value="0">未撮合</asp:ListItem>
                    <asp:ListItem Value="1">已撮合</asp:ListItem>
                </asp:DropDownList>
            </div>
            <div id="Div3" runat="server">
                <asp:DropDownList ID="ddlGendan" runat="server">
                    <asp:ListItem Value="-1">是否跟单</asp:ListItem>
                    <asp:ListItem Value="0">未跟单</asp:ListItem>
                    <asp:ListItem Value="1">已跟单</asp:ListItem>
                </asp:DropDownList>
            </div>
            <div id="Div4" runat="server">
                <asp:DropDownList ID="ddlDistinct" runat="server">
                    <asp:ListItem Value="">不去重</asp:ListItem>
                    <asp:ListItem Value="1">按客户去重</asp:ListItem>
                </asp:DropDownList>
            </div>
            <asp:CheckBox ID="isCheckArea" runat="server" Text="按城市" />
            <select id="selCity" runat="server" onchange="document.getElementById('hfCity').value=this.value"><option value="0">城市</option></select>
            <asp:HiddenField ID="hfCity" runat="server" Value="0" />
            <asp:HiddenField ID="hfId" runat="server" />
            <asp:HiddenField ID="hfChan" runat="server" Value="-1" />
            <div id="Div6" runat="server">
                <asp:DropDownList ID="ddlFollowUser" runat="server"><asp:ListItem Value="-1">跟进客服</asp:ListItem></asp:DropDownList>
                <asp:DropDownList ID="ddlReview" runat="server">
                    <asp:ListItem Value="-1">审核状态</asp:ListItem>
                    <asp:ListItem Value="0">无需审核</asp:ListItem>
                    <asp:ListItem Value="1">审核通过</asp:ListItem>
                    <asp:ListItem Value="2">待审核</asp:ListItem>
                    <asp:ListItem Value="3">审核未通过</asp:ListItem>
                </asp:DropDownList>
            </div>
            <asp:DropDownList ID="ddlTousu" runat="server">
                <asp:ListItem Value="-1">投诉状态</asp:ListItem>
                <asp:ListItem Value="0">无投诉</asp:ListItem>
                <asp:ListItem Value="1">投诉中</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="txtKey" runat="server" placeholder="电话/订单号" />
            <asp:DropDownList ID="ddlCancelRemork" runat="server" />
            <asp:TextBox ID="txtStar" runat="server" placeholder="开始日期" />
            <asp:TextBox ID="txtEnd" runat="server" placeholder="结束日期" />
            <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="lbtnSearch_Click" />
            <asp:Button ID="btnExport" runat="server" Text="导出" OnClick="btnExport_Click" />
        </div>
        <div id="toggleDivData" runat="server">
            订单数：<%= ordercount %>，订单总额：<%= totalAmount %>，实付总额：<%= totalPayAmount %>
        </div>
        <table>
            <tr><th>订单号</th><th>客户</th><th>电话</th><th>城市</th><th>类型</th><th>金额</th><th>实付</th><th>状态</th><th>创建时间</th><th>预约时间</th><th>司机/工人</th><th>跟进</th><th>操作</th></tr>
            <% foreach (var o in orderList) { %>
            <tr>
                <td><%= HttpUtility.HtmlEncode(o.orderNo) %></td>
                <td><%= HttpUtility.HtmlEncode(o.shipperName) %></td>
                <td><%= HttpUtility.HtmlEncode(o.shipperTel) %></td>
                <td><%= HttpUtility.HtmlEncode(o.areaName) %></td>
                <td><%= HttpUtility.HtmlEncode(GetCarName(o.carType)) %></td>
                <td><%= o.totalAmount %></td>
                <td><%= o.payAmount %></td>
                <td><%= GetOrderStatusName(o.status, o.cancelStatus) %></td>
                <td><%= o.createTime.ToString("yyyy-MM-dd HH:mm") %></td>
                <td><%= o.bookTime.ToString("yyyy-MM-dd HH:mm") %></td>
                <td><%= HttpUtility.HtmlEncode(o.businessName) %></td>
                <td><%= HttpUtility.HtmlEncode(o.FollowUser) %></td>
                <td><a href="order_edit.aspx?no=<%= HttpUtility.UrlEncode(o.orderNo) %>">查看</a>
                    <% if (isAdminControl) { %><a href="order_edit.aspx?no=<%= HttpUtility.UrlEncode(o.orderNo) %>&isEdit=true">编辑</a><% } %></td>
            </tr>
            <% } %>
        </table>
        <div class="pager">
            每页 <asp:DropDownList ID="ddltxtPageNum" runat="server" onchange="location.href='orderFollow_list.aspx?pageSize='+this.value">
                <asp:ListItem>10</asp:ListItem>
                <asp:ListItem>20</asp:ListItem>
                <asp:ListItem>30</asp:ListItem>
                <asp:ListItem>50</asp:ListItem>
                <asp:ListItem>100</asp:ListItem>
            </asp:DropDownList> 条
            <span id="PageContent" runat="server"></span>
        </div>
    </form>
    <script>
        (function () {
            var sel = document.getElementById('selCity'), hf = document.getElementById('hfCity');
            var cities = <%= new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new Garletix.Content.Service.CityService().GetList().Select(c => new { c.id, c.name })) %>;
            cities.forEach(function (c) { sel.add(new Option(c.name, c.id, false, String(c.id) === hf.value)); });
        })();
    </script>
</body>
</html>
