<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Order_CancelRemark.ascx.cs" Inherits="Garletix.Web.admin.controls.Order_CancelRemark" %>
<asp:DropDownList ID="sel_CancelRemork" runat="server" />
