<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="sysRubbishWords_Edit.aspx.cs" Inherits="Garletix.Web.admin.manager.sysRubbishWords_Edit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>敏感词设置</title>
    <style>body { font-family: sans-serif; margin: 20px; font-size: 14px; }</style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>敏感词设置</h2>
        <p><asp:TextBox ID="txtTel" runat="server" TextMode="MultiLine" Rows="20" Columns="80" /></p>
        <p><asp:Button ID="btnSubmit" runat="server" Text="提交保存" OnClick="btnSubmit_Click" /></p>
    </form>
</body>
</html>
