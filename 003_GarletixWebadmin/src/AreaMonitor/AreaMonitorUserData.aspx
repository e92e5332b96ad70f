<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaMonitorUserData.aspx.cs" Inherits="Garletix.Web.admin.AreaMonitor.AreaMonitorUserData" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <style>
        body { font: 13px sans-serif; margin: 12px; }
        table { border-collapse: collapse; margin-top: 8px; }
        th, td { border: 1px solid #ddd; padding: 4px 6px; }
        th { background: #f3f3f3; }
        input, select, button { margin: 2px; }
    </style>
    <title>区域统计</title>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false">
    <h3>区域统计</h3>
    城市 <select id="city"><option value="">全部</option></select>
    手机号/姓名 <input id="sereaKwd" />
    日期 <input id="startDate" type="date" /> 至 <input id="endDate" type="date" />
    <button type="button" onclick="page=1;load()">查询</button>
    <table>
        <thead><tr><th>区域</th><th>班长</th><th>手机</th><th>通过日期</th><th>分配订单</th><th>分配金额</th><th>扫码下单</th><th>扫码金额</th><th>扫码完成</th><th>扫码完成额</th>
            <th>复用单</th><th>复用金额</th><th>派单率%</th><th>派单金额</th><th>派单办结率%</th><th>派单办结额</th><th>团队成员</th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <div id="pager"></div>
    </form>
    <script>
        var HANDLER = 'AreaMonitor.ashx';
        // 调用 AreaMonitor.ashx：未登录时它回一段脚本，这里把整个后台送回登录页
        function api(action, p) {
            return fetch(HANDLER + '?action=' + action, { method: 'POST', body: new URLSearchParams(p || {}), credentials: 'same-origin' })
                .then(function (r) { return r.text(); })
                .then(function (t) {
                    if (t.indexOf('<script') == 0) { top.location.href = '/admin/login.aspx'; throw t; }
                    return t ? JSON.parse(t) : null;
                });
        }
        function h(s) { return s == null ? '' : String(s).replace(/[&<>"']/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        // 翻页：page 从 1 开始，每页 LIMIT 条
        var page = 1, LIMIT = 20;
        function pager(count) {
            var pages = Math.max(1, Math.ceil(count / LIMIT));
            document.getElementById('pager').innerHTML = '共 ' + count + ' 条，第 ' + page + '/' + pages + ' 页 '
                + (page > 1 ? '<button type="button" onclick="page--;load()">上一页</button>' : '')
                + (page < pages ? '<button type="button" onclick="page++;load()">下一页</button>' : '');
        }
        function val(id) { return document.getElementById(id).value; }
        api('citylist').then(function (r) {
            document.getElementById('city').innerHTML += r.data.map(function (c) { return '<option>' + h(c) + '</option>'; }).join('');
        });
        var COLUMNS = ['AreaName', 'UserName', 'UserMobile', 'PassTime', 'OrderCount', 'OrderAmount', 'QrOrderCount', 'QrOrderAmount', 'QrCompleteOrderCount', 'QrCompleteOrderAmount',
            'UsedOrderCount', 'UsedOrderAmount', 'DistributeOrderRate', 'DistributeOrderAmount', 'DistributeOrderCompleteRate', 'DistributeOrderCompleteAmount', 'MemberCount'];
        function load() {
            api('staticlist', { city: val('city'), sereaKwd: val('sereaKwd'), startDate: val('startDate'), endDate: val('endDate'), page: page, limit: LIMIT }).then(function (r) {
                document.getElementById('rows').innerHTML = r.data.map(function (s) {
                    return '<tr>' + COLUMNS.map(function (c) { return '<td>' + h(s[c]) + '</td>'; }).join('') + '</tr>';
                }).join('');
                pager(r.dataCount);
            });
        }
        load();
    </script>
</body>
</html>
