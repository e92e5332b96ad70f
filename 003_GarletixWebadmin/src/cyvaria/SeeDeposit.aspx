<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SeeDeposit.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.SeeDeposit" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>工人保证金</title>
    <style>
        body { font-family: sans-serif; margin: 12px; font-size: 13px; }
        table { border-collapse: collapse; margin-top: 8px; }
        th, td { border: 1px solid #ddd; padding: 3px 6px; text-align: left; }
        fieldset { margin-top: 10px; }
    </style>
</head>
<body>
    <div id="info"></div>
    <fieldset>
        <legend>扣除保证金</legend>
        金额 <input id="consumeBalance" type="number" step="0.01" /> 原因 <input id="reson" />
        <button type="button" onclick="post('setbalance', { consumeBalance: val('consumeBalance'), reson: val('reson') })">扣款</button>
    </fieldset>
    <fieldset>
        <legend>是否需要缴纳保证金</legend>
        <select id="needPay"><option value="1">需要缴纳</option><option value="0">不需要缴纳</option></select> 原因 <input id="needReson" />
        <button type="button" onclick="post('changeneedpay', { needPay: val('needPay'), reson: val('needReson') })">设置</button>
    </fieldset>
    <div id="msg" style="color:#c00;margin-top:8px"></div>
    <table>
        <thead><tr><th>交易号</th><th>类型</th><th>金额</th><th>交易前余额</th><th>交易后余额</th><th>支付方式</th><th>支付状态</th><th>支付单号</th><th>操作人</th><th>备注</th><th>时间</th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <script>
        var id = new URLSearchParams(location.search).get('id') || '';
        function val(n) { return document.getElementById(n).value; }
        function esc(s) { return String(s == null ? '' : s).replace(/[&<>"]/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        function call(method, action, data, done) {
            var x = new XMLHttpRequest();
            var url = 'Deposit.ashx?action=' + action + '&id=' + encodeURIComponent(id);
            x.open(method, url);
            x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            x.onload = function () { done(JSON.parse(x.responseText)); };
            var body = 'id=' + encodeURIComponent(id);
            for (var k in data || {}) body += '&' + k + '=' + encodeURIComponent(data[k]);
            x.send(method == 'POST' ? body : null);
        }
        function load() {
            call('GET', 'info', null, function (r) {
                var w = r.data || {};
                document.getElementById('info').innerHTML = '工人：' + esc(w.name) + ' ' + esc(w.tel) + '，保证金余额：<b id="balance">' + esc(w.DepositBalance) +
                    '</b>，保证金状态：' + esc(w.DepositStatus) + ' ' + esc(w.DepositStatusMsg);
            });
            call('GET', 'list', null, function (r) {
                document.getElementById('rows').innerHTML = (r.data || []).map(function (t) {
                    return '<tr>' + [t.TransactionNo, t.TransactionType, t.Amount, t.BeforeBalance, t.AfterBalance, t.PayMethod, t.PayStatus, t.PayNo, t.Operator, t.Remark, t.CreateTime]
                        .map(function (v) { return '<td>' + esc(v) + '</td>'; }).join('') + '</tr>';
                }).join('');
            });
        }
        function post(action, data) {
            call('POST', action, data, function (r) { document.getElementById('msg').textContent = r.msg; load(); });
        }
        load();
    </script>
</body>
</html>
