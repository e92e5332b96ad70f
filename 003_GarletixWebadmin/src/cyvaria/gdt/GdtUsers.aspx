<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GdtUsers.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.gdt.GdtUsers" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>广点通用户</title>
    <style>body { font-family: sans-serif; margin: 20px; } table { border-collapse: collapse; margin-top: 10px; } td, th { border: 1px solid #ddd; padding: 4px 8px; }</style>
</head>
<body>
    <div>新用户 <select id="isNewUser"><option value="-1">全部</option><option value="1">是</option><option value="0">否</option></select>
        注册日期 <input id="startDate" type="date" /> 至 <input id="endDate" type="date" /> <button onclick="load(1)">查询</button></div>
    <p id="statics"></p>
    <table><thead><tr><th>手机号</th><th>注册时间</th><th>订单数</th><th>订单金额</th><th>完成订单数</th><th>完成订单金额</th><th></th></tr></thead><tbody id="rows"></tbody></table>
    <div id="pager"></div>
    <h3 id="ordersOf"></h3>
    <table><thead><tr><th>订单号</th><th>城市</th><th>下单时间</th><th>金额</th><th>状态</th><th>取消原因</th></tr></thead><tbody id="orders"></tbody></table>
    <script>
        var page = 1, limit = 20;
        function esc(s) { return String(s == null ? '' : s).replace(/[&<>"']/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        function get(q, done) { var x = new XMLHttpRequest(); x.open('GET', 'gdt.ashx?' + q); x.onload = function () { done(JSON.parse(x.responseText)); }; x.send(); }
        function filter() { return '&isNewUser=' + document.getElementById('isNewUser').value + '&startDate=' + document.getElementById('startDate').value + '&endDate=' + document.getElementById('endDate').value; }
        function load(p) {
            page = p;
            get('action=statics' + filter(), function (r) {
                var d = r.data;
                document.getElementById('statics').textContent = '订单数 ' + d.OrderCount + '，订单金额 ' + d.OrderAmount + '，完成订单数 ' + d.CompleteOrderCount + '，完成订单金额 ' + d.CompleteOrderAmount;
            });
            get('action=userlist&page=' + p + '&limit=' + limit + filter(), function (r) {
                document.getElementById('rows').innerHTML = r.data.map(function (d) {
                    return '<tr><td>' + esc(d.UserMobile) + '</td><td>' + esc(d.CreateTime) + '</td><td>' + d.OrderCount + '</td><td>' + d.OrderAmount + '</td><td>' + d.CompleteOrderCount + '</td><td>' + d.CompleteOrderAmount
                        + '</td><td><a href="javascript:orders(\'' + esc(d.UserMobile) + '\')">订单</a></td></tr>';
                }).join('');
                var pages = Math.ceil(r.dataCount / limit), h = '共 ' + r.dataCount + ' 条 ';
                for (var i = 1; i <= pages; i++) h += i == page ? ' ' + i + ' ' : ' <a href="javascript:load(' + i + ')">' + i + '</a> ';
                document.getElementById('pager').innerHTML = h;
            });
        }
        function orders(mobile) {
            get('action=orderlist&page=1&limit=100&userMobile=' + encodeURIComponent(mobile), function (r) {
                document.getElementById('ordersOf').textContent = mobile + ' 的订单（' + r.dataCount + '）';
                document.getElementById('orders').innerHTML = r.data.map(function (d) {
                    return '<tr><td>' + esc(d.orderNo) + '</td><td>' + esc(d.areaName) + '</td><td>' + esc(d.createTime) + '</td><td>' + d.totalAmount + '</td><td>' + d.status + '</td><td>' + esc(d.CancelRemarks) + '</td></tr>';
                }).join('');
            });
        }
        load(1);
    </script>
</body>
</html>
