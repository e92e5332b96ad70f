<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Order_Status.ascx.cs" Inherits="Garletix.Web.admin.controls.Order_Status" %>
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
