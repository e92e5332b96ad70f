<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaMonitorEdit.aspx.cs" Inherits="Garletix.Web.admin.AreaMonitor.AreaMonitorEdit" %>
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
    <title>编辑区域班长城市</title>
</head>
<body>
    <h3>编辑区域班长城市</h3>
    <p>城市 <input id="City" /></p>
    <p>默认范围(公里) <input id="DefaultRange" value="5" /></p>
    <p>保障金(元) <input id="Deposit" value="0" /></p>
    <p>运营电话 <input id="OperationMobile" /></p>
    <p>运营二维码 <input id="OperationQrUrl" size="50" /></p>
    <p><label><input type="checkbox" id="IsEnable" checked /> 启用</label></p>
    <button type="button" onclick="save()">保存</button> <a href="../cyvaria/AreaMonitor_Config.aspx">返回</a>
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
        var ID = new URLSearchParams(location.search).get('id');
        var names = ['City', 'DefaultRange', 'Deposit', 'OperationMobile', 'OperationQrUrl'];
        function save() {
            var p = { IsEnable: document.getElementById('IsEnable').checked };
            names.forEach(function (n) { p[n] = document.getElementById(n).value; });
            if (ID) p.Id = ID;
            api(ID ? 'edit' : 'add', p).then(function (r) {
                if (r.code == 0) location.href = '../cyvaria/AreaMonitor_Config.aspx'; else alert('保存失败');
            });
        }
        api('info', { id: ID }).then(function (r) {
            names.forEach(function (n) { document.getElementById(n).value = r.data[n]; });
            document.getElementById('IsEnable').checked = r.data.IsEnable;
        });
    </script>
</body>
</html>
