<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Pub_DateRang.ascx.cs" Inherits="Garletix.Web.admin.controls.Pub_DateRang" %>
<asp:TextBox ID="txtStar" runat="server" placeholder="开始日期" /> - <asp:TextBox ID="txtEnd" runat="server" placeholder="结束日期" />
