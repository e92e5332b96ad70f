<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="gongfu_manage.aspx.cs" Inherits="Garletix.Web.admin.other.gongfu_manage" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>功夫管理</title>
    <style>body { font-family: sans-serif; margin: 20px; font-size: 14px; }</style>
</head>
<body>
    <h2>功夫管理</h2>
    <p>暂无内容。</p>
</body>
</html>
