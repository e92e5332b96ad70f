<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="login.aspx.cs" Inherits="Garletix.Web.admin.login" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>管理员登录</title>
    <style>
        body { font-family: sans-serif; background: #f0f2f5; margin: 0; }
        .box { width: 340px; margin: 120px auto; background: #fff; padding: 24px 28px; border: 1px solid #ddd; }
        h1 { font-size: 20px; margin: 0 0 18px; }
        label { display: block; margin: 10px 0 4px; font-size: 14px; }
        input[type=text], input[type=password] { width: 100%; box-sizing: border-box; padding: 6px; }
        .code input[type=text] { width: 60%; }
        .btn { margin-top: 16px; width: 100%; padding: 8px; }
        .tip { color: #c00; margin-top: 12px; min-height: 18px; font-size: 14px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <div class="box">
            <h1>管理员登录</h1>
            <label for="txtUserName">用户名</label>
            <asp:TextBox ID="txtUserName" runat="server" MaxLength="50" />
            <label for="txtPassword">密码</label>
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" MaxLength="50" />
            <label for="txtCode">验证码（钉钉）</label>
            <div class="code">
                <asp:TextBox ID="txtCode" runat="server" MaxLength="10" autocomplete="off" />
                <asp:Button ID="btnSendCode" runat="server" Text="发送验证码" OnClick="btnSendCode_Click" />
            </div>
            <asp:Button ID="btnSubmit" runat="server" Text="登 录" CssClass="btn" OnClick="btnSubmit_Click" />
            <div id="msgtip" runat="server" class="tip"></div>
        </div>
    </form>
</body>
</html>
