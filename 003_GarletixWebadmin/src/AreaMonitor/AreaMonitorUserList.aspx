<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaMonitorUserList.aspx.cs" Inherits="Garletix.Web.admin.AreaMonitor.AreaMonitorUserList" %>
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
    <title>区域班长申请</title>
</head>
<body>
    <h3>区域班长申请</h3>
    城市 <select id="city"><option value="">全部</option></select>
    手机号/姓名 <input id="sereaKwd" />
    状态 <select id="status"><option value="">全部</option></select>
    申请日期 <input id="createDate" type="date" />
    保障金 <select id="payStatus"><option value="">全部</option><option value="true">已缴</option><option value="false">未缴</option></select>
    <button type="button" onclick="page=1;load()">查询</button>
    <table>
        <thead><tr><th>姓名</th><th>手机</th><th>城市</th><th>区域</th><th>经纬度</th><th>范围(公里)</th><th>保障金</th><th>申请时间</th><th>通过时间</th><th>备注</th><th>状态</th><th>操作</th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <div id="pager"></div>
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
        var STATUS = { '0': '已申请', '1': '已缴费', '-1': '待审核', '2': '已通过' };
        function options(map, selected) {
            return Object.keys(map).map(function (k) { return '<option value="' + k + '"' + (k == selected ? ' selected' : '') + '>' + map[k] + '</option>'; }).join('');
        }
        document.getElementById('status').innerHTML += options(STATUS);
        api('citylist').then(function (r) {
            document.getElementById('city').innerHTML += r.data.map(function (c) { return '<option>' + h(c) + '</option>'; }).join('');
        });
        var users = [];
        function load() {
            api('userlist', { city: val('city'), sereaKwd: val('sereaKwd'), status: val('status'), createDate: val('createDate'), payStatus: val('payStatus'), page: page, limit: LIMIT }).then(function (r) {
                users = r.data;
                document.getElementById('rows').innerHTML = users.map(function (u, i) {
                    return '<tr><td>' + h(u.Name) + '</td><td>' + h(u.Mobile) + '</td><td>' + h(u.City) + '</td><td>' + h(u.Area) + '</td><td>' + u.AreaLng + ',' + u.AreaLat
                        + '</td><td>' + u.DistributionRange + '</td><td>' + (u.IsPayCost ? '已缴' : '未缴') + '</td><td>' + h(u.CreateTime) + '</td><td>' + h(u.PassTime)
                        + '</td><td>' + h(u.Remark) + ' <button type="button" onclick="remark(' + i + ')">备注</button></td><td><select id="s' + i + '">' + options(STATUS, u.Status)
                        + '</select><button type="button" onclick="setStatus(' + i + ')">保存</button></td><td><button type="button" onclick="conflict(' + i + ')">检查区域冲突</button></td></tr>';
                }).join('');
                pager(r.dataCount);
            });
        }
        // 冲突检查没有冲突时回空
        function conflict(i) {
            return api('checkareaisconflict', { userId: users[i].UserId }).then(function (r) { alert(r ? r.msg : '区域无冲突'); return r; });
        }
        function setStatus(i) {
            var status = val('s' + i);
            var check = status == '2' ? api('checkareaisconflict', { userId: users[i].UserId }) : Promise.resolve(null);
            check.then(function (c) {
                if (c && !confirm(c.msg + '，仍要通过吗？')) return;
                api('changestatus', { userId: users[i].UserId, status: status }).then(function (r) { alert(r.code == 0 ? '操作成功' : '操作失败'); load(); });
            });
        }
        function remark(i) {
            var text = prompt('备注', users[i].Remark || '');
            if (text != null) api('remark', { userId: users[i].UserId, remark: text }).then(function (r) { if (r.code != 0) alert('操作失败'); load(); });
        }
        load();
    </script>
</body>
</html>
