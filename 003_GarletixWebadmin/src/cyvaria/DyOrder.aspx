<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DyOrder.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.DyOrder" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>抖音订单</title>
    <style>
        body { font-family: sans-serif; margin: 16px; font-size: 13px; }
        table { border-collapse: collapse; width: 100%; margin: 10px 0; }
        th, td { border: 1px solid #ddd; padding: 4px 6px; text-align: left; }
        th { background: #f5f5f5; }
    </style>
</head>
<body>
    <input id="searchKwd" placeholder="订单号/手机号" /> <button onclick="load(1)">搜索</button>
    <table>
        <thead><tr><th>订单号</th><th>手机号</th><th>计费方式</th><th>工种</th><th>状态</th><th>跟进人</th><th>订单匹配</th>
            <th>总金额</th><th>区县</th><th>起始地</th><th>目的地</th><th>预约时间</th><th>创建时间</th><th>可退款</th><th></th></tr></thead>
        <tbody id="rows"></tbody>
    </table>
    <button onclick="load(page - 1)">上一页</button> <span id="pager"></span> <button onclick="load(page + 1)">下一页</button>
    <script>
        var page = 1, limit = 20, pages = 1;
        function esc(v) { return String(v == null ? '' : v).replace(/[&<>"]/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        function load(p) {
            if (p < 1 || p > pages) return;
            var kwd = document.getElementById('searchKwd').value;
            fetch('../ajax/DyOrder.ashx?action=list&page=' + p + '&limit=' + limit + '&searchKwd=' + encodeURIComponent(kwd), { credentials: 'same-origin' })
                .then(function (r) { return r.text(); }).then(function (t) {
                    var res;
                    try { res = JSON.parse(t); } catch (e) { parent.location.href = '/admin/login.aspx'; return; }
                    page = p; pages = Math.max(1, Math.ceil(res.dataCount / limit));
                    document.getElementById('rows').innerHTML = res.data.map(function (o) {
                        return '<tr><td>' + esc(o.orderNo) + '</td><td>' + esc(o.shipperTel) + '</td><td>' + esc(o.amountType) + '</td><td>' + esc(o.JobName) +
                            '</td><td>' + esc(o.status) + '</td><td>' + esc(o.FollowUser) + '</td><td>' + esc(o.IsMatchOrder) + '</td><td>' + esc(o.totalAmount) +
                            '</td><td>' + esc(o.areaName) + '</td><td>' + esc(o.startAddress) + '</td><td>' + esc(o.endAddress) + '</td><td>' + esc(o.bookTime) +
                            '</td><td>' + esc(o.createTime) + '</td><td>' + (o.CanRefund ? '是' : '否') +
                            '</td><td><a href="OrderTransaction.aspx?orderno=' + encodeURIComponent(o.orderNo) + '">支付记录</a></td></tr>';
                    }).join('');
                    document.getElementById('pager').textContent = '第 ' + page + ' / ' + pages + ' 页，共 ' + res.dataCount + ' 条';
                });
        }
        load(1);
    </script>
</body>
</html>
