<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Order_TerminalType.ascx.cs" Inherits="Garletix.Web.admin.controls.Order_TerminalType" %>
<asp:DropDownList ID="ddlTerminalType" runat="server">
    <asp:ListItem Value="-1">下单终端</asp:ListItem>
    <asp:ListItem Value="1">安卓</asp:ListItem>
    <asp:ListItem Value="2">苹果</asp:ListItem>
    <asp:ListItem Value="3">小程序</asp:ListItem>
    <asp:ListItem Value="4">后台</asp:ListItem>
    <asp:ListItem Value="8">抖音</asp:ListItem>
</asp:DropDownList>
