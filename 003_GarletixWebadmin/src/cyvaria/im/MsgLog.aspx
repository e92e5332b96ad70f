<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MsgLog.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.im.MsgLog" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>聊天记录</title>
    <style>body { font-family: sans-serif; margin: 20px; } table { border-collapse: collapse; margin-top: 10px; } td, th { border: 1px solid #ddd; padding: 4px 8px; vertical-align: top; }</style>
</head>
<body>
    <form id="form1" runat="server" onsubmit="load(1); return false;">
        订单号 <input id="searchKwd" /> <button type="submit">查询</button>
        <table><thead><tr><th>Id</th><th>订单号</th><th>创建时间</th><th>货主</th><th>师傅</th><th>已结束</th><th></th></tr></thead><tbody id="rows"></tbody></table>
        <div id="pager"></div>
        <h3 id="cov"></h3>
        <table><thead><tr><th>时间</th><th>发送人</th><th>内容</th></tr></thead><tbody id="msgs"></tbody></table>
    </form>
    <script>
        var page = 1, limit = 20, names = {};
        function esc(s) { return String(s == null ? '' : s).replace(/[&<>"']/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        function send(method, q, body, done) {
            var x = new XMLHttpRequest(); x.open(method, 'MsgLog.ashx?' + q);
            if (body) x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.onload = function () { done(JSON.parse(x.responseText)); }; x.send(body);
        }
        function load(p) {
            page = p;
            send('GET', 'action=grouplist&page=' + p + '&limit=' + limit + '&searchKwd=' + encodeURIComponent(document.getElementById('searchKwd').value), null, function (r) {
                document.getElementById('rows').innerHTML = (r.data || []).map(function (d) {
                    var s = d.Shipper ? esc(d.Shipper.name) + ' ' + esc(d.Shipper.tel) : '';
                    var w = d.Workers.map(function (u) { return esc(u.name) + ' ' + esc(u.tel); }).join('<br>');
                    return '<tr><td>' + d.Id + '</td><td>' + esc(d.OrderNo) + '</td><td>' + esc(d.CreateTime) + '</td><td>' + s + '</td><td>' + w + '</td><td>' + (d.IsOver ? '是' : '否')
                        + '</td><td><a href="javascript:show(\'' + esc(d.GroupId) + '\',\'' + esc(d.OrderNo) + '\')">聊天记录</a></td></tr>';
                }).join('');
                var pages = Math.ceil(r.dataCount / limit), h = '共 ' + r.dataCount + ' 条 ';
                for (var i = 1; i <= pages; i++) h += i == page ? ' ' + i + ' ' : ' <a href="javascript:load(' + i + ')">' + i + '</a> ';
                document.getElementById('pager').innerHTML = h;
            });
        }
        function show(groupId, orderNo) {
            send('GET', 'action=covinfo&orderNo=' + encodeURIComponent(orderNo), null, function (c) {
                names = {};
                var info = c.data || { UserInfos: [] };
                info.UserInfos.forEach(function (u) { names[u.UserId.toLowerCase()] = (u.UserType == 1 ? '货主 ' : '师傅 ') + (u.NickName || '') + ' ' + u.FilterMobile; });
                document.getElementById('cov').textContent = '订单 ' + orderNo + (info.IsReport ? '（有举报）' : '');
                send('POST', 'action=msglist', 'groupId=' + encodeURIComponent(groupId) + '&page=1&limit=100', function (r) {
                    document.getElementById('msgs').innerHTML = r.data.map(function (m) {
                        var content = m.Msg.MsgType == 2 ? '<img src="' + esc(m.Msg.Content) + '" style="max-width:200px">' : esc(m.Msg.Content);
                        return '<tr><td>' + esc(m.CreateTime) + '</td><td>' + esc(names[String(m.FromUserId).toLowerCase()] || m.FromUserId) + '</td><td>' + content + '</td></tr>';
                    }).join('');
                });
            });
        }
        load(1);
    </script>
</body>
</html>
