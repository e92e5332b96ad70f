<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="order_edit.aspx.cs" Inherits="Garletix.Web.admin.other.order_edit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>订单详情</title>
    <style>
        body { font-family: sans-serif; font-size: 13px; margin: 10px; }
        h3 { font-size: 14px; border-bottom: 1px solid #ddd; margin: 14px 0 4px; }
        table { border-collapse: collapse; }
        td, th { border: 1px solid #ddd; padding: 3px 6px; }
        img { max-width: 120px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <h3>订单信息</h3>
        <table>
            <tr><th>订单号</th><td><%= HttpUtility.HtmlEncode(OrderModel.orderNo) %></td><th>类型</th><td><%= OrderModel.OrderTypes %> / <%= HttpUtility.HtmlEncode(GetCarName(OrderModel.carType)) %></td></tr>
            <tr><th>客户</th><td><%= HttpUtility.HtmlEncode(OrderModel.shipperName) %> <%= HttpUtility.HtmlEncode(OrderModel.shipperTel) %></td><th>城市</th><td><%= HttpUtility.HtmlEncode(OrderModel.areaName) %></td></tr>
            <tr><th>司机/工人</th><td><%= HttpUtility.HtmlEncode(OrderModel.businessName) %> <%= HttpUtility.HtmlEncode(OrderModel.businessTel) %> <%= distances %></td><th>状态</th><td><%= GetOrderStatusName(OrderModel.status, OrderModel.cancelStatus) %> <%= HttpUtility.HtmlEncode(OrderModel.CancelRemarks) %></td></tr>
            <tr><th>始发地</th><td><%= HttpUtility.HtmlEncode(OrderModel.startAddress) %></td><th>目的地</th><td><%= HttpUtility.HtmlEncode(OrderModel.endAddress) %></td></tr>
            <tr><th>金额</th><td><%= OrderModel.totalAmount %>（优惠 <%= OrderModel.discountAmount %>）</td><th>创建时间</th><td><%= OrderModel.createTime %></td></tr>
            <tr><th>完成时间</th><td><%= OrderModel.finishTime %></td><th>IM群聊</th><td><%= IsHasImGroup ? "有" : "无" %></td></tr>
            <tr><th>经停地</th><td colspan="3"><%= HttpUtility.HtmlEncode(GetOrderListData(OrderModel.orderNo)) %>
                <% foreach (var s in OrderStopAddressInfoModel) { %><%= s.lng %>,<%= s.lat %>（<%= s.insertTime %>） <% } %></td></tr>
            <tr><th>预估</th><td colspan="3">里程 <%= OrderEstimateModel.totalDistance %>，金额 <%= OrderEstimateModel.totalAmount %>，运费 <%= OrderEstimateModel.freight %>，人工 <%= OrderEstimateModel.manualPrice %></td></tr>
            <tr><th>抢单司机</th><td colspan="3"><%= HttpUtility.HtmlEncode(GetSnapWorkers(OrderModel.snapDriverIds, OrderModel.OrderTypes)) %></td></tr>
        </table>
        <h3>修改</h3>
        <div id="Div1" runat="server">
            状态 <asp:DropDownList ID="ddlStatus" runat="server">
                <asp:ListItem Value="0">待抢单</asp:ListItem>
                <asp:ListItem Value="20099">已支付预付款</asp:ListItem>
                <asp:ListItem Value="10100">已抢单(搬家)</asp:ListItem>
                <asp:ListItem Value="10300">司机开始出发</asp:ListItem>
                <asp:ListItem Value="10400">司机到达现场</asp:ListItem>
                <asp:ListItem Value="10502">开始装车并计时</asp:ListItem>
                <asp:ListItem Value="10900">卸车完成</asp:ListItem>
                <asp:ListItem Value="10901">待支付(搬家)</asp:ListItem>
                <asp:ListItem Value="11000">支付完成(搬家)</asp:ListItem>
                <asp:ListItem Value="20100">已抢单(货运)</asp:ListItem>
                <asp:ListItem Value="20601">待支付(货运)</asp:ListItem>
                <asp:ListItem Value="20700">支付完成(货运)</asp:ListItem>
                <asp:ListItem Value="30100">工人已抢单</asp:ListItem>
                <asp:ListItem Value="30601">待支付(工人)</asp:ListItem>
                <asp:ListItem Value="30700">支付完成(工人)</asp:ListItem>
                <asp:ListItem Value="30800">订单完成</asp:ListItem>
                <asp:ListItem Value="9">系统取消</asp:ListItem>
                <asp:ListItem Value="10">恢复订单</asp:ListItem>
                <asp:ListItem Value="11">货主取消</asp:ListItem>
                <asp:ListItem Value="-1">待支付定金</asp:ListItem>
                <asp:ListItem Value="10200">司机沟通完成</asp:ListItem>
                <asp:ListItem Value="10500">确认搬运需求</asp:ListItem>
                <asp:ListItem Value="10501">司机核对服务项</asp:ListItem>
                <asp:ListItem Value="10503">用户拒绝服务项</asp:ListItem>
                <asp:ListItem Value="10600">开始装车并计时</asp:ListItem>
                <asp:ListItem Value="10700">装车完成</asp:ListItem>
                <asp:ListItem Value="10702">司机到达经停地</asp:ListItem>
                <asp:ListItem Value="10703">司机核对大件</asp:ListItem>
                <asp:ListItem Value="10800">开始卸车</asp:ListItem>
                <asp:ListItem Value="11200">订单完成(搬家)</asp:ListItem>
                <asp:ListItem Value="20200">司机沟通完成(货运)</asp:ListItem>
                <asp:ListItem Value="20300">司机开始出发(货运)</asp:ListItem>
                <asp:ListItem Value="20400">司机到达现场(货运)</asp:ListItem>
                <asp:ListItem Value="20500">开始服务</asp:ListItem>
                <asp:ListItem Value="20599">等待客户确认</asp:ListItem>
                <asp:ListItem Value="20600">结束服务</asp:ListItem>
                <asp:ListItem Value="20800">订单完成(货运)</asp:ListItem>
                <asp:ListItem Value="30200">沟通完成(工人)</asp:ListItem>
                <asp:ListItem Value="30400">工人赶往现场</asp:ListItem>
                <asp:ListItem Value="30401">工人到达现场</asp:ListItem>
                <asp:ListItem Value="30402">工人核对货物</asp:ListItem>
                <asp:ListItem Value="30403">用户确认</asp:ListItem>
                <asp:ListItem Value="30404">用户拒绝</asp:ListItem>
                <asp:ListItem Value="30500">工人开始服务</asp:ListItem>
                <asp:ListItem Value="30600">工人结束服务</asp:ListItem>
            </asp:DropDownList>
            状态修改备注 <asp:TextBox ID="txtChangeStatusNote" runat="server" /><br />
            实付金额 <asp:TextBox ID="txtPayAmount" runat="server" />
            预约时间 <asp:TextBox ID="txtBookTime" runat="server" />
            套餐数量 <asp:TextBox ID="txtPackageCount" runat="server" /><br />
            原因类型 <asp:DropDownList ID="ddlReasonType" runat="server">
                <asp:ListItem Value="0">无</asp:ListItem><asp:ListItem Value="1">客户原因</asp:ListItem><asp:ListItem Value="2">司机原因</asp:ListItem><asp:ListItem Value="3">平台原因</asp:ListItem>
            </asp:DropDownList>
            投诉 <asp:DropDownList ID="ddltousu" runat="server"><asp:ListItem Value="0">无投诉</asp:ListItem><asp:ListItem Value="1">投诉中</asp:ListItem></asp:DropDownList>
            撮合 <asp:DropDownList ID="ddlmatch" runat="server"><asp:ListItem Value="0">未撮合</asp:ListItem><asp:ListItem Value="1">已撮合</asp:ListItem></asp:DropDownList>
            跟单 <asp:DropDownList ID="ddlFollowOrder" runat="server"><asp:ListItem Value="0">未跟单</asp:ListItem><asp:ListItem Value="1">已跟单</asp:ListItem></asp:DropDownList>
            线下 <asp:DropDownList ID="ddlOffline" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList>
            审核 <asp:DropDownList ID="ddlReview" runat="server">
                <asp:ListItem Value="0">无需审核</asp:ListItem><asp:ListItem Value="1">审核通过</asp:ListItem><asp:ListItem Value="2">待审核</asp:ListItem><asp:ListItem Value="3">审核未通过</asp:ListItem>
            </asp:DropDownList>
            货主确认 <asp:DropDownList ID="ddlShipperCheck" runat="server"><asp:ListItem Value="0">未确认</asp:ListItem><asp:ListItem Value="1">已确认</asp:ListItem></asp:DropDownList><br />
            渠道 <asp:TextBox ID="txtChannel" runat="server" />
            跟进标签 <asp:TextBox ID="txtFollowTag" runat="server" />
            跟进备注 <asp:TextBox ID="txtSurvivalRemark" runat="server" />
            后台备注 <asp:TextBox ID="tbremark" runat="server" /><br />
            指派司机/工人电话 <asp:TextBox ID="txtSpecialTel" runat="server" />
            <input type="hidden" id="driverTelStr" runat="server" />
            <input type="hidden" id="jobcheckStr" runat="server" />
            <input type="hidden" id="Hidden1" runat="server" />
            <asp:Button ID="btnSubmit" runat="server" Text="提交修改" OnClick="btnSubmit_Click" />
        </div>
        <asp:Panel ID="Panel1" runat="server">
            <h3>附近<%= OrderModel.OrderTypes == 3 ? "工人" : "司机" %></h3>
            <% foreach (var d in driverList) { %><%= HttpUtility.HtmlEncode(d.name) %> <%= HttpUtility.HtmlEncode(d.tel) %>；<% } %>
            <% foreach (var w in workerList) { %><%= HttpUtility.HtmlEncode(w.name) %> <%= HttpUtility.HtmlEncode(w.tel) %>；<% } %>
        </asp:Panel>
        <h3>抢单记录</h3>
        <table><% foreach (var r in enterSnapList) { %><tr><td><%= HttpUtility.HtmlEncode(r.ReceiveName) %></td><td><%= HttpUtility.HtmlEncode(r.ReceiveTel) %></td><td><%= HttpUtility.HtmlEncode(r.Remark) %></td><td><%= r.CreateTime %></td></tr><% } %></table>
        <h3>议价记录</h3>
        <table><% foreach (var b in orderBargainList) { %><tr><td><%= b.DriverId %></td><td><%= b.WorkAmount %></td><td><%= b.InitPrice %></td><td><%= b.PriceTime %></td></tr><% } %></table>
        <h3>拒单记录</h3>
        <table><% foreach (var r in RefuseList) { %><tr><td><%= HttpUtility.HtmlEncode(r.Name) %></td><td><%= HttpUtility.HtmlEncode(r.Tel) %></td><td><%= HttpUtility.HtmlEncode(r.RefuseContent) %></td><td><%= r.CreateTime %></td></tr><% } %></table>
        <h3>照片</h3>
        <div><%= OrderPhotoShipper %><%= WorkerPhoto %><%= BackOrderPhoto %><%= CommentPic %></div>
        <h3>轨迹</h3>
        <div id="track"><%= HttpUtility.HtmlEncode(OrderLocationJsonData) %></div>
        <div><%= HttpUtility.HtmlEncode(OrderItemLocationData) %></div>
        <h3>通话记录</h3>
        <table><% foreach (var c in VirtualMobileCallLogList) { %><tr><td><%= HttpUtility.HtmlEncode(c.Caller) %></td><td><%= HttpUtility.HtmlEncode(c.Called) %></td><td><%= c.StartTime %></td><td><%= c.Duration %></td></tr><% } %></table>
        <h3>修改记录</h3>
        <table><% foreach (var l in ManagerLog) { %><tr><td><%= HttpUtility.HtmlEncode(l.user_name) %></td><td><%= HttpUtility.HtmlEncode(l.remark) %></td><td><%= l.add_time %></td></tr><% } %></table>
    </form>
    <% if (!IsPostBack) { %>
    <script>
        var v = { ddlReasonType: '<%= reasonType %>', ddltousu: '<%= tsType %>', ddlmatch: '<%= matchType %>', ddlFollowOrder: '<%= followOrder %>',
            ddlOffline: '<%= offLine %>', ddlReview: '<%= review %>', ddlShipperCheck: '<%= paidCheck %>' };
        for (var k in v) { if (v[k] !== '') document.getElementById(k).value = v[k]; }
    </script>
    <% } %>
</body>
</html>
