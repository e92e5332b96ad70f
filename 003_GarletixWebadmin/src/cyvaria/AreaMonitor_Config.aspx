<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaMonitor_Config.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.AreaMonitor_Config" %>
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
    <title>区域班长城市配置</title>
</head>
<body>
    <h3>区域班长城市配置</h3>
    <a href="../AreaMonitor/AreaMonitorAdd1.aspx">添加城市</a>
    <table>
        <thead><tr><th>编号</th><th>城市</th><th>保障金</th><th>默认范围(公里)</th><th>运营电话</th><th>运营二维码</th><th>启用</th><th>操作</th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <script>
        var HANDLER = '../AreaMonitor/AreaMonitor.ashx';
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
        function load() {
            api('list').then(function (r) {
                document.getElementById('rows').innerHTML = r.data.map(function (c) {
                    return '<tr><td>' + c.Id + '</td><td>' + h(c.City) + '</td><td>' + c.Deposit + '</td><td>' + c.DefaultRange + '</td><td>' + h(c.OperationMobile)
                        + '</td><td>' + h(c.OperationQrUrl) + '</td><td>' + (c.IsEnable ? '是' : '否') + '</td><td><a href="../AreaMonitor/AreaMonitorEdit.aspx?id=' + c.Id
                        + '">编辑</a> <button type="button" onclick="del(' + c.Id + ')">删除</button></td></tr>';
                }).join('');
            });
        }
        function del(id) {
            if (confirm('确定删除吗？')) api('del', { id: id }).then(function (r) { if (r.code != 0) alert('删除失败'); load(); });
        }
        load();
    </script>
</body>
</html>
