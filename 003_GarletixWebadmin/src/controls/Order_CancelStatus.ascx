<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Order_CancelStatus.ascx.cs" Inherits="Garletix.Web.admin.controls.Order_CancelStatus" %>
<asp:DropDownList ID="ddlCancelStatus" runat="server">
    <asp:ListItem Value="-1">是否取消</asp:ListItem>
    <asp:ListItem Value="0">未取消</asp:ListItem>
    <asp:ListItem Value="1">已取消</asp:ListItem>
</asp:DropDownList>
