<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaMonitorMap.aspx.cs" Inherits="Garletix.Web.admin.AreaMonitor.AreaMonitorMap" %>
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
    <title>区域班长分布</title>
</head>
<body>
    <h3>区域班长分布</h3>
    城市 <select id="city"><option value="">全部</option></select>
    手机号/姓名 <input id="sereaKwd" />
    <button type="button" onclick="page=1;load()">查询</button>
    <div><svg id="map" width="800" height="500" style="border:1px solid #ddd;background:#fafafa"></svg></div>
    <table>
        <thead><tr><th>区域</th><th>班长</th><th>手机</th><th>经度</th><th>纬度</th><th>范围(公里)</th></tr></thead>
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
        var page = 1, LIMIT = 200;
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
        // 没有地图服务：按经纬度画出各班长的中心点和派单范围（圆，1 纬度约 111 公里；经度按纬度的余弦缩短）
        function draw(list) {
            var W = 800, H = 500, c = Math.cos((list.length ? list[0].AreaLat : 0) * Math.PI / 180), xs = [], ys = [];
            list.forEach(function (u) {
                var d = u.DistributionRange / 111 + 0.01;
                xs.push(u.AreaLng * c - d, u.AreaLng * c + d); ys.push(u.AreaLat - d, u.AreaLat + d);
            });
            var x0 = Math.min.apply(null, xs), y1 = Math.max.apply(null, ys);
            var k = Math.min(W / (Math.max.apply(null, xs) - x0), H / (y1 - Math.min.apply(null, ys)));
            document.getElementById('map').innerHTML = list.map(function (u) {
                var x = (u.AreaLng * c - x0) * k, y = (y1 - u.AreaLat) * k, r = u.DistributionRange / 111 * k;
                return '<circle cx="' + x + '" cy="' + y + '" r="' + r + '" fill="rgba(30,120,220,.15)" stroke="#1e78dc"/><circle cx="' + x + '" cy="' + y + '" r="3" fill="#d22"/>'
                    + '<text x="' + (x + 5) + '" y="' + (y - 5) + '" font-size="12">' + h(u.Area + ' ' + u.Name) + '</text>';
            }).join('');
        }
        function load() {
            api('mapuserlist', { city: val('city'), sereaKwd: val('sereaKwd'), page: page, limit: LIMIT }).then(function (r) {
                document.getElementById('rows').innerHTML = r.data.map(function (u) {
                    return '<tr><td>' + h(u.City + '_' + u.Area) + '</td><td>' + h(u.Name) + '</td><td>' + h(u.Mobile) + '</td><td>' + u.AreaLng + '</td><td>' + u.AreaLat + '</td><td>' + u.DistributionRange + '</td></tr>';
                }).join('');
                draw(r.data);
                pager(r.dataCount);
            });
        }
        load();
    </script>
</body>
</html>
