<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Reports.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.im.Reports" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>聊天举报</title></head>
<body><form id="form1" runat="server"></form></body>
</html>
