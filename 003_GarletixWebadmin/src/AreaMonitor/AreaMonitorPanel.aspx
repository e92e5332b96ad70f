<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AreaMonitorPanel.aspx.cs" Inherits="Garletix.Web.admin.AreaMonitor.AreaMonitorPanel" %>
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
    <title>区域班长面板</title>
</head>
<body>
    <h3>区域班长面板 <a href="AreaMonitorAreaList.aspx">返回</a></h3>
    <table><tbody id="panel"></tbody></table>
    <h4>修改区域</h4>
    城市 <input id="city" /> 区域 <input id="areaName" /> 经度 <input id="lng" size="12" /> 纬度 <input id="lat" size="12" />
    <button type="button" onclick="updateArea()">保存</button>
    <h4>订单趋势（近 120 天，范围内下单数）</h4>
    <table><tbody id="orderChart"></tbody></table>
    <h4>在线时长（近 5 天）</h4>
    <table><tbody id="onlineChart"></tbody></table>
    <h4>区域订单</h4>
    <table>
        <thead><tr><th>订单号</th><th>下单时间</th><th>金额</th><th>状态</th><th>起点</th><th>终点</th></tr></thead>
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
        var page = 1, LIMIT = 10;
        function pager(count) {
            var pages = Math.max(1, Math.ceil(count / LIMIT));
            document.getElementById('pager').innerHTML = '共 ' + count + ' 条，第 ' + page + '/' + pages + ' 页 '
                + (page > 1 ? '<button type="button" onclick="page--;load()">上一页</button>' : '')
                + (page < pages ? '<button type="button" onclick="page++;load()">下一页</button>' : '');
        }
        function val(id) { return document.getElementById(id).value; }
        var query = new URLSearchParams(location.search), USER = query.get('userId');
        document.getElementById('city').value = query.get('city');
        var FIGURES = { AreaName: '区域', Range: '范围(公里)', OrderCount: '区域订单', OrderAmount: '区域订单金额', DistributeOrderCount: '派单数', DistributeOrderAmount: '派单金额',
            CompleteOrderCount: '完成数', CompleteOrderAmount: '完成金额', CompleteRate: '完成率', GoodsComment: '评分', GoodsCommentRate: '好评率' };
        function panel() {
            api('mypanel', { userId: USER }).then(function (r) {
                var d = r.data;
                document.getElementById('panel').innerHTML = Object.keys(FIGURES).map(function (k) { return '<tr><th>' + FIGURES[k] + '</th><td>' + h(d[k]) + '</td></tr>'; }).join('');
                document.getElementById('areaName').value = d.AreaName; document.getElementById('lng').value = d.Lng; document.getElementById('lat').value = d.Lat;
            });
        }
        // 折线图的数据（xAxis.data 与 series[0].data）画成横条
        function bars(id, r) {
            var xs = r.data.xAxis.data, ys = r.data.series[0].data, max = Math.max.apply(null, ys.concat([1]));
            document.getElementById(id).innerHTML = xs.map(function (x, i) {
                return '<tr><td>' + h(x) + '</td><td><div style="background:#1e78dc;height:10px;width:' + Math.round(ys[i] * 300 / max) + 'px;display:inline-block"></div> ' + ys[i] + '</td></tr>';
            }).join('');
        }
        function load() {
            api('myareaorder', { userId: USER, page: page, limit: LIMIT }).then(function (r) {
                document.getElementById('rows').innerHTML = r.data.map(function (o) {
                    return '<tr><td>' + h(o.orderNo) + '</td><td>' + h(o.createTime) + '</td><td>' + o.totalAmount + '</td><td>' + o.status + '</td><td>' + h(o.startAddress) + '</td><td>' + h(o.endAddress) + '</td></tr>';
                }).join('');
                pager(r.dataCount);
            });
        }
        function updateArea() {
            api('updatearea', { userId: USER, city: val('city'), areaName: val('areaName'), lng: val('lng'), lat: val('lat') }).then(function (r) {
                alert(r.code == 0 && r.data ? '修改成功' : r.msg); panel();
            });
        }
        panel();
        api('myareaorderchart', { userId: USER }).then(function (r) { bars('orderChart', r); });
        api('getonline', { userId: USER }).then(function (r) { bars('onlineChart', r); });
        load();
    </script>
</body>
</html>
