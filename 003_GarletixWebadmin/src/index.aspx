<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="index.aspx.cs" Inherits="Garletix.Web.admin.index" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>管理后台</title>
    <style>
        html, body, form { height: 100%; margin: 0; font-family: sans-serif; }
        .top { height: 44px; line-height: 44px; background: #23262e; color: #fff; padding: 0 16px; }
        .top .user { float: right; }
        .top a { color: #fff; margin-left: 12px; }
        .side { position: absolute; top: 44px; bottom: 0; left: 0; width: 200px; overflow-y: auto; background: #f5f5f5; border-right: 1px solid #ddd; font-size: 14px; }
        .side h3 { font-size: 14px; margin: 12px 10px 4px; color: #555; }
        .side a { display: block; padding: 4px 20px; color: #222; text-decoration: none; }
        .side a:hover { background: #e6e6e6; }
        .main { position: absolute; top: 44px; bottom: 0; left: 201px; right: 0; }
        .main iframe { width: 100%; height: 100%; border: 0; }
        .waterstream { position: fixed; top: 50%; left: 40%; font-size: 60px; color: rgba(200,0,0,.15); pointer-events: none; transform: rotate(-20deg); z-index: 10; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <div class="top">
            <b>管理后台</b>
            <span class="user">
                您好，<%= HttpUtility.HtmlEncode(admin_info?.real_name) %>（<%= HttpUtility.HtmlEncode(admin_info?.user_name) %>）
                <asp:LinkButton ID="lbtnExit" runat="server" OnClick="lbtnExit_Click">退出</asp:LinkButton>
            </span>
        </div>
        <div class="side">
            <a href="center.aspx" target="mainframe">首页</a>
            <a href="user/worker_list.aspx" target="mainframe">工人列表</a>
            <a href="other/memberCenter/WorkermemberNoOrder_list.aspx" target="mainframe">未接单会员</a>
            <a href="other/memberCenter/UserVipSnapBuyMember_list.aspx" target="mainframe">会员购买记录</a>
            <%-- 其它页面的链接随各页面加入 --%>
        </div>
        <div class="main"><iframe name="mainframe" src="center.aspx"></iframe></div>
        <div id="waterstream" runat="server" visible="false" class="waterstream">测试环境</div>
    </form>
</body>
</html>
