<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Ctrl_SurvivalState.ascx.cs" Inherits="Garletix.Web.admin.controls.Ctrl_SurvivalState" %>
<asp:DropDownList ID="ddlSurvivalState" runat="server">
    <asp:ListItem Value="-1">存活状态</asp:ListItem>
    <asp:ListItem Value="0">未跟进</asp:ListItem>
    <asp:ListItem Value="1">已跟进</asp:ListItem>
    <asp:ListItem Value="2">取消未跟进</asp:ListItem>
    <asp:ListItem Value="3">待跟进</asp:ListItem>
</asp:DropDownList>
