<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserDialog.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.UserDialog" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>用户反馈</title>
    <style>
        body { font: 14px sans-serif; margin: 12px; }
        table { border-collapse: collapse; width: 100%; margin: 8px 0; }
        th, td { border: 1px solid #ddd; padding: 4px 6px; text-align: left; vertical-align: top; }
        th { background: #f5f5f5; }
        .tag { color: #fff; background: #1e9fff; border-radius: 2px; padding: 0 4px; font-size: 12px; }
    </style>
</head>
<body>
    <h3>用户反馈</h3>
    <form id="search">
        手机号 <input type="text" name="searchKwd" />
        状态 <select name="handleStatus"><option value="">全部</option><option value="false">未处理</option><option value="true">已处理</option></select>
        <button type="submit">查询</button>
    </form>
    <table>
        <thead><tr><th>手机号</th><th>标题</th><th>内容</th><th>提交时间</th><th>处理</th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <div id="pager"></div>
    <script>
        var url = '../ajax/userdialog.ashx', page = 1, limit = 20;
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
                document.getElementById('rows').innerHTML = list.map(row).join('') || '<tr><td colspan="5">暂无数据</td></tr>';
                document.getElementById('pager').innerHTML = '共 ' + r.dataCount + ' 条，第 ' + page + '/' + n + ' 页 '
                    + (page > 1 ? '<a href="javascript:load(' + (page - 1) + ')">上一页</a> ' : '')
                    + (page < n ? '<a href="javascript:load(' + (page + 1) + ')">下一页</a>' : '');
            });
        }
        function row(d) {
            return '<tr>' + '<td>' + esc(d.UserMobile) + '</td><td>' + esc(d.Title) + '</td><td>' + esc(d.Content) + '</td><td>' + d.CreateTime + '</td><td>' + (d.IsHandle ? '已处理：' + esc(d.HandleResult) : '<button onclick="handle(' + d.Id + ')">处理</button>') + '</td>' + '</tr>';
        }
        function handle(id) {
            var result = prompt('处理结果');
            if (result == null) return;
            call('action=handle', { id: id, result: result }).then(function () { load(page); });
        }
        document.getElementById('search').onsubmit = function (e) { e.preventDefault(); load(1); };
        load(1);
    </script>
</body>
</html>
