<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OrderRefuse.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.order.OrderRefuse" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>拒单记录</title>
    <style>
        body { font: 14px sans-serif; margin: 12px; }
        table { border-collapse: collapse; width: 100%; margin: 8px 0; }
        th, td { border: 1px solid #ddd; padding: 4px 6px; text-align: left; vertical-align: top; }
        th { background: #f5f5f5; }
        .tag { color: #fff; background: #1e9fff; border-radius: 2px; padding: 0 4px; font-size: 12px; }
    </style>
</head>
<body>
    <h3>拒单记录</h3>
    <form id="search">
        订单号 <input type="text" name="searchKwd" />
        拒单端 <select name="port"><option value="0">全部</option><option value="2">接单端</option><option value="3">服务者端</option></select>
        <button type="submit">查询</button>
    </form>
    <table>
        <thead><tr><th>订单号</th><th>金额</th><th>地区</th><th>下单时间</th><th>拒单次数</th><th>拒单记录</th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <div id="pager"></div>
    <script>
        var url = '../../ajax/orderrefuse.ashx', page = 1, limit = 20;
        function esc(s) { return s == null ? '' : String(s).replace(/[&<>"']/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        // 调用处理程序；未登录时处理程序返回跳转脚本
        function call(query, form) {
            return fetch(url + '?' + query, form ? { method: 'POST', body: new URLSearchParams(form) } : {}).then(function (r) { return r.text(); }).then(function (t) {
                if (t.indexOf('<script') == 0) { top.location.href = '/admin/login.aspx'; throw t; }
                return JSON.parse(t);
            });
        }
        function load(p) {
            page = p || 1;
            var q = new URLSearchParams(new FormData(document.getElementById('search')));
            q.set('action', 'list'); q.set('page', page); q.set('limit', limit);
            call(q).then(function (r) {
                var list = r.data || [], n = Math.max(1, Math.ceil(r.dataCount / limit));
                document.getElementById('rows').innerHTML = list.map(row).join('') || '<tr><td colspan="6">暂无数据</td></tr>';
                document.getElementById('pager').innerHTML = '共 ' + r.dataCount + ' 条，第 ' + page + '/' + n + ' 页 '
                    + (page > 1 ? '<a href="javascript:load(' + (page - 1) + ')">上一页</a> ' : '')
                    + (page < n ? '<a href="javascript:load(' + (page + 1) + ')">下一页</a>' : '');
            });
        }
        function row(d) {
            var children = d.Children.map(function (c) { return esc(c.CreateTime) + ' ' + esc(c.Port) + ' ' + esc(c.Tel) + '：' + esc(c.Content); }).join('<br />');
            return '<tr>' + '<td>' + esc(d.OrderNo) + '</td><td>' + d.Amount + '</td><td>' + esc(d.OnsiteName) + '</td><td>' + d.CreateTime + '</td><td>' + d.RefuseCount + '</td><td>' + children + '</td>' + '</tr>';
        }
        document.getElementById('search').onsubmit = function (e) { e.preventDefault(); load(1); };
        load(1);
    </script>
</body>
</html>
