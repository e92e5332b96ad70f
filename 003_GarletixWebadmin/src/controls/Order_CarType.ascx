<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Order_CarType.ascx.cs" Inherits="Garletix.Web.admin.controls.Order_CarType" %>
<asp:DropDownList ID="ddlCar" runat="server" />
