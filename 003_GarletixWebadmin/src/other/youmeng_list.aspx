<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="youmeng_list.aspx.cs" Inherits="Garletix.Web.admin.other.youmeng_list" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>友盟统计</title>
    <style>body { font-family: sans-serif; margin: 20px; font-size: 14px; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>友盟统计</h2>
        <p>应用的统计数据请到友盟统计后台查看。</p>
    </form>
</body>
</html>
