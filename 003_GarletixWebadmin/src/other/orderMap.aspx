<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="orderMap.aspx.cs" Inherits="Garletix.Web.admin.other.orderMap" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>订单地址分布</title>
    <style>
        body { font-family: sans-serif; font-size: 13px; margin: 10px; }
        td, th { border: 1px solid #ddd; padding: 3px 6px; }
        table { border-collapse: collapse; }
    </style>
</head>
<body>
    <%-- 地址类型 addressType：OrderItem.type（1 始发地，2 经停地，3 目的地）；不连地图服务，只列出坐标 --%>
    <h3>订单地址分布（地址类型：<span id="addressType"><%= HttpUtility.HtmlEncode(addresstype) %></span>）</h3>
    <table id="points"><tr><th>#</th><th>经度</th><th>纬度</th></tr></table>
    <script>
        var points = <%= new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new Garletix.Content.Service.OrderItemService().GetStarOrEndAddressList(
            string.IsNullOrEmpty(addresstype) ? new System.Collections.Generic.Dictionary<string, string>() : new System.Collections.Generic.Dictionary<string, string> { { "type", addresstype } })) %>;
        var table = document.getElementById('points');
        points.forEach(function (p, i) {
            var ll = (p.lnglat || '').split(','), row = table.insertRow(-1);
            [i + 1, ll[0], ll[1]].forEach(function (v) { row.insertCell(-1).textContent = v; });
        });
    </script>
</body>
</html>
