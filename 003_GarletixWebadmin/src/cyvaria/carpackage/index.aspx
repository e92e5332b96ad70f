<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="index.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.carpackage.index" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>车型套餐分组</title>
    <style>body { font-family: sans-serif; margin: 20px; } table { border-collapse: collapse; margin-top: 10px; } td, th { border: 1px solid #ddd; padding: 4px 8px; }</style>
</head>
<body>
    <div>车型 <select id="car" onchange="load(1)"><option value="">全部</option></select>
        套餐分组 <select id="group"></select> <button onclick="add()">添加</button></div>
    <table><thead><tr><th>Id</th><th>车型</th><th>套餐分组</th><th>操作</th></tr></thead><tbody id="rows"></tbody></table>
    <div id="pager"></div>
    <script>
        var url = 'index.ashx', cars = {}, page = 1, limit = 20;
        function esc(s) { return String(s == null ? '' : s).replace(/[&<>"]/g, function (c) { return '&#' + c.charCodeAt(0) + ';'; }); }
        function get(q, done) { var x = new XMLHttpRequest(); x.open('GET', url + '?' + q); x.onload = function () { done(JSON.parse(x.responseText)); }; x.send(); }
        function post(action, body, done) { var x = new XMLHttpRequest(); x.open('POST', url + '?action=' + action); x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded'); x.onload = done; x.send(body); }
        function load(p) {
            page = p;
            get('action=list&page=' + p + '&limit=' + limit + '&carTypeId=' + encodeURIComponent(document.getElementById('car').value), function (r) {
                document.getElementById('rows').innerHTML = r.data.map(function (d) {
                    return '<tr><td>' + d.Id + '</td><td>' + esc(cars[String(d.CarTypeId).toLowerCase()] || d.CarTypeId) + '</td><td>' + esc(d.PackageGroupName) + '</td><td><button onclick="del(' + d.Id + ')">删除</button></td></tr>';
                }).join('');
                var pages = Math.ceil(r.dataCount / limit), h = '共 ' + r.dataCount + ' 条 ';
                for (var i = 1; i <= pages; i++) h += i == page ? ' ' + i + ' ' : ' <a href="javascript:load(' + i + ')">' + i + '</a> ';
                document.getElementById('pager').innerHTML = h;
            });
        }
        function add() {
            var car = document.getElementById('car').value, group = document.getElementById('group').value;
            if (!car || !group) { alert('请选择车型和套餐分组'); return; }
            post('add', 'carTypeId=' + encodeURIComponent(car) + '&groupName=' + encodeURIComponent(group), function () { load(1); });
        }
        function del(id) { if (confirm('确定删除？')) post('del', 'configId=' + id, function () { load(page); }); }
        get('action=carlist', function (r) {
            r.data.forEach(function (c) { cars[c.id.toLowerCase()] = c.name; document.getElementById('car').innerHTML += '<option value="' + esc(c.id) + '">' + esc(c.name) + '</option>'; });
            get('action=grouplist', function (g) { document.getElementById('group').innerHTML = g.data.map(function (n) { return '<option>' + esc(n) + '</option>'; }).join(''); load(1); });
        });
    </script>
</body>
</html>
