<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaMonitorAreaList.aspx.cs" Inherits="Garletix.Web.admin.AreaMonitor.AreaMonitorAreaList" %>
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
    <title>区域列表</title>
</head>
<body>
    <form id="form1" runat="server" onsubmit="return false">
    <h3>区域列表（已通过的班长）</h3>
    城市 <select id="city"><option value="">全部</option></select>
    手机号/姓名 <input id="sereaKwd" />
    <button type="button" onclick="page=1;load()">查询</button>
    <table>
        <thead><tr><th>区域</th><th>班长</th><th>手机</th><th>范围(公里)</th><th>区域订单</th><th>派单</th><th>完成</th><th>完成率</th><th>团队成员</th><th>累计收入</th><th>余额</th><th>分红</th><th>提现</th><th>操作</th></tr></thead>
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
        var items = [];
        function load() {
            api('arealist', { city: val('city'), sereaKwd: val('sereaKwd'), page: page, limit: LIMIT }).then(function (r) {
                items = r.data;
                document.getElementById('rows').innerHTML = items.map(function (a, i) {
                    return '<tr><td>' + h(a.AreaName) + '</td><td>' + h(a.UserName) + '</td><td>' + h(a.UserMobile) + '</td><td>' + a.DistributionRange
                        + ' <button type="button" onclick="range(' + i + ')">修改</button></td><td>' + a.AreaOrderCount + '</td><td>' + a.DistributeOrderCount + '</td><td>'
                        + a.AreaOrderCompleteCount + '</td><td>' + a.AreaOrderCompleteRate + '</td><td>' + a.MemberCount + '</td><td>' + a.TotalAmount + '</td><td>' + a.TotalBalance
                        + '</td><td>' + a.DividendAmount + '</td><td>' + (a.DisableWithdraw ? '禁止 <button type="button" onclick="withdraw(' + i + ',\'cleardisablewithdraw\')">允许提现</button>'
                        : '允许 <button type="button" onclick="withdraw(' + i + ',\'setdisablewithdraw\')">禁止提现</button>')
                        + '</td><td><a href="AreaMonitorPanel.aspx?userId=' + encodeURIComponent(a.UserId) + '&city=' + encodeURIComponent(a.AreaName.split('_')[0]) + '">面板</a></td></tr>';
                }).join('');
                pager(r.dataCount);
            });
        }
        function range(i) {
            var km = prompt('派单范围(公里)', items[i].DistributionRange);
            if (km != null) api('changerange', { userId: items[i].UserId, range: km }).then(function (r) { if (r.code != 0) alert('操作失败'); load(); });
        }
        function withdraw(i, action) {
            api(action, { userId: items[i].UserId }).then(function (r) { if (r.code != 0) alert('操作失败'); load(); });
        }
        load();
    </script>
</body>
</html>
