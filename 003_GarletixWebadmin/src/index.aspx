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
            <h3>订单</h3>
            <a href="order/order_list.aspx?ordertypes=0" target="mainframe">订单列表</a>
            <a href="order/order_list.aspx?ordertypes=1" target="mainframe">搬家订单</a>
            <a href="order/order_list.aspx?ordertypes=2" target="mainframe">货运订单</a>
            <a href="order/order_list.aspx?ordertypes=3" target="mainframe">工人订单</a>
            <a href="other/orderFollow_list.aspx?ordertypes=0" target="mainframe">跟进订单</a>
            <a href="other/orderMap.aspx?addressType=1" target="mainframe">订单地址分布</a>
            <a href="cyvaria/DyOrder.aspx" target="mainframe">抖音订单</a>
            <h3>工人与会员</h3>
            <a href="user/worker_list.aspx" target="mainframe">工人列表</a>
            <a href="other/memberCenter/WorkermemberNoOrder_list.aspx" target="mainframe">未接单会员</a>
            <a href="other/memberCenter/UserVipSnapBuyMember_list.aspx" target="mainframe">会员购买记录</a>
            <h3>资金与设置</h3>
            <a href="other/withdraw_list.aspx" target="mainframe">提现列表</a>
            <a href="other/followuser_list.aspx" target="mainframe">发票列表</a>
            <a href="manager/sys_set.aspx" target="mainframe">系统设置</a>
            <a href="manager/sysRubbishWords_Edit.aspx" target="mainframe">敏感词设置</a>
            <a href="other/youmeng_list.aspx" target="mainframe">友盟统计</a>
            <a href="other/gongfu_manage.aspx" target="mainframe">功夫管理</a>
            <h3>线索与反馈</h3>
            <a href="cyvaria/BigMoveLog.aspx" target="mainframe">大型搬迁需求</a>
            <a href="cyvaria/BusinessCooperation.aspx" target="mainframe">商业合作申请</a>
            <a href="cyvaria/UserDialog.aspx" target="mainframe">用户反馈</a>
            <a href="cyvaria/OrderViolationLog.aspx" target="mainframe">通话违规记录</a>
            <a href="cyvaria/order/OrderRefuse.aspx" target="mainframe">拒单记录</a>
            <a href="cyvaria/workerclothes.aspx" target="mainframe">工服照片审核</a>
            <a href="other/wxmsg.aspx" target="mainframe">公众号消息</a>
            <h3>区域班长</h3>
            <a href="cyvaria/AreaMonitor_Config.aspx" target="mainframe">城市配置</a>
            <a href="AreaMonitor/AreaMonitorUserList.aspx" target="mainframe">申请与班长</a>
            <a href="AreaMonitor/AreaMonitorAreaList.aspx" target="mainframe">区域列表</a>
            <a href="AreaMonitor/AreaMonitorMap.aspx" target="mainframe">班长分布</a>
            <a href="AreaMonitor/AreaMonitorUserData.aspx" target="mainframe">区域统计</a>
            <h3>其它工具</h3>
            <a href="cyvaria/carpackage/index.aspx" target="mainframe">车型套餐分组</a>
            <a href="cyvaria/gdt/GdtUsers.aspx" target="mainframe">广点通用户</a>
            <a href="cyvaria/im/MsgLog.aspx" target="mainframe">聊天记录</a>
            <a href="cyvaria/im/Config.html" target="mainframe">聊天设置</a>
            <a href="cyvaria/im/Reports.html" target="mainframe">聊天举报</a>
        </div>
        <div class="main"><iframe name="mainframe" src="center.aspx"></iframe></div>
        <div id="waterstream" runat="server" visible="false" class="waterstream">测试环境</div>
    </form>
</body>
</html>
