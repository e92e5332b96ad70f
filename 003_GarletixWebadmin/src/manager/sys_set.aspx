<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="sys_set.aspx.cs" Inherits="Garletix.Web.admin.manager.sys_set" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>系统设置</title>
    <style>
        body { font-family: sans-serif; margin: 20px; font-size: 14px; }
        dl { margin: 8px 0; } dt { float: left; width: 120px; text-align: right; padding-right: 10px; } dd { margin-left: 130px; }
        dd input[type=text] { width: 300px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <h2>系统设置</h2>
        <dl><dt>客服电话</dt><dd><asp:TextBox ID="txtTel" runat="server" /></dd></dl>
        <dl><dt>客服邮箱</dt><dd><asp:TextBox ID="txtEmail" runat="server" /></dd></dl>
        <dl><dt>开户银行</dt><dd><asp:TextBox ID="txtBank" runat="server" /></dd></dl>
        <dl><dt>开户支行</dt><dd><asp:TextBox ID="txtBank1" runat="server" /></dd></dl>
        <dl><dt>银行账号</dt><dd><asp:TextBox ID="txtBankNo" runat="server" /></dd></dl>
        <dl><dt>账户名</dt><dd><asp:TextBox ID="txtAccount" runat="server" /></dd></dl>
        <dl><dt>提成比例</dt><dd><asp:TextBox ID="txtPercen" runat="server" /></dd></dl>
        <dl><dt>是否开放</dt><dd>
            <asp:RadioButtonList ID="rbOpen" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                <asp:ListItem Value="1" Selected="True">开启</asp:ListItem>
                <asp:ListItem Value="0">关闭</asp:ListItem>
            </asp:RadioButtonList></dd></dl>
        <dl><dt></dt><dd><asp:Button ID="btnSubmit" runat="server" Text="提交保存" OnClick="btnSubmit_Click" /></dd></dl>
    </form>
</body>
</html>
