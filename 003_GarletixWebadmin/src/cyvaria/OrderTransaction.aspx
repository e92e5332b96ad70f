<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OrderTransaction.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.OrderTransaction" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>抖音支付记录</title>
    <style>
        body { font-family: sans-serif; margin: 16px; font-size: 13px; }
        table { border-collapse: collapse; width: 100%; margin: 10px 0; }
        th, td { border: 1px solid #ddd; padding: 4px 6px; text-align: left; }
        th { background: #f5f5f5; }
    </style>
</head>
<body>
    <a href="DyOrder.aspx">返回抖音订单</a> <b id="orderno"></b> <span id="msg"></span>
    <table>
        <thead><tr><th>支付流水号</th><th>支付状态</th><th>支付金额</th><th>支付时间</th><th>已退款</th><th>退款时间</th><th></th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <script>
        var orderno = new URLSearchParams(location.search).get('orderno') || '';
        document.getElementById('orderno').textContent = orderno;
        function esc(v) { return String(v == null ? '' : v).replace(/[&<>"]/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        function call(url, body) {
            return fetch(url, { method: body ? 'POST' : 'GET', body: body, credentials: 'same-origin' }).then(function (r) { return r.text(); }).then(function (t) {
                try { return JSON.parse(t); } catch (e) { parent.location.href = '/admin/login.aspx'; throw e; }
            });
        }
        function load() {
            return call('../ajax/DyOrder.ashx?action=alist&orderno=' + encodeURIComponent(orderno)).then(function (res) {
                document.getElementById('rows').innerHTML = res.data.map(function (t) {
                    return '<tr><td>' + esc(t.transactionNo) + '</td><td>' + esc(t.status) + '</td><td>' + esc(t.payAmount) + '</td><td>' + esc(t.insertTime) +
                        '</td><td>' + (t.isRefund ? '是' : '否') + '</td><td>' + esc(t.refundTime) + '</td><td>' +
                        (t.isRefund || t.status != 1 ? '' : '<button onclick="refund(\'' + esc(t.id) + '\')">退款</button>') + '</td></tr>';
                }).join('');
                return res.data;
            });
        }
        function refund(id) {
            if (!confirm('确定退款？')) return;
            call('../ajax/DyOrder.ashx?action=refund', new URLSearchParams({ transactionId: id })).then(load).then(function (data) {
                var row = data.filter(function (t) { return t.id == id; })[0];
                document.getElementById('msg').textContent = row && row.isRefund ? '退款成功' : '退款未成功';
            });
        }
        load();
    </script>
</body>
</html>
