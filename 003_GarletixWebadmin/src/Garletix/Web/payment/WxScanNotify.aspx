<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WxScanNotify.aspx.cs" Inherits="Garletix.Web.payment.WxScanNotify" %>
<form id="form1" runat="server"></form>
