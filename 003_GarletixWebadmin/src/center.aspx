<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="center.aspx.cs" Inherits="Garletix.Web.admin.center" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>欢迎</title>
    <style>
        body { font-family: sans-serif; margin: 20px; }
        h2 { font-size: 16px; border-bottom: 1px solid #ddd; padding-bottom: 4px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <h1>欢迎使用管理后台</h1>
        <p>当前管理员：<%= HttpUtility.HtmlEncode(GetAdminInfo().real_name) %>（<%= HttpUtility.HtmlEncode(GetAdminInfo().user_name) %>），
            登录IP：<%= Garletix.Common.DTRequest.GetIP() %></p>
        <h2>系统升级</h2>
        <div><asp:Literal ID="LitUpgrade" runat="server" /></div>
        <h2>通知公告</h2>
        <div><asp:Literal ID="LitNotice" runat="server" /></div>
    </form>
</body>
</html>
