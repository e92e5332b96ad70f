<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="worker_list.aspx.cs" Inherits="Garletix.Web.admin.user.worker_list" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Garletix.Common" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>工人列表</title>
    <style>
        body { font-family: sans-serif; margin: 12px; font-size: 13px; }
        .search span, .search select, .search input { margin: 2px 4px 2px 0; }
        table.list { border-collapse: collapse; width: 100%; margin-top: 8px; }
        table.list th, table.list td { border: 1px solid #ddd; padding: 3px 5px; text-align: left; }
        .black { color: #c00; font-weight: bold; }
        .pages a, .pages span { margin-right: 6px; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <div>会员工人已买保险：<b id="safeCount"><%= safeCount %></b>（<%= safePer %>），已领工服：<b id="clothesCount"><%= clothesCount %></b>（<%= clotherPer %>）</div>
        <div class="search">
            <asp:DropDownList ID="ddlBaseInfoStatus" runat="server">
                <asp:ListItem Value="-1">基础信息审核</asp:ListItem><asp:ListItem Value="0">未提交</asp:ListItem><asp:ListItem Value="1">已认证</asp:ListItem><asp:ListItem Value="2">未通过</asp:ListItem><asp:ListItem Value="3">审核中</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlWorkertype" runat="server"><asp:ListItem Value="0">工种</asp:ListItem></asp:DropDownList>
            <asp:DropDownList ID="ddlTrainStatus" runat="server">
                <asp:ListItem Value="-1">培训</asp:ListItem><asp:ListItem Value="0">未提交</asp:ListItem><asp:ListItem Value="1">已认证</asp:ListItem><asp:ListItem Value="2">未通过</asp:ListItem><asp:ListItem Value="3">审核中</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlPass" runat="server">
                <asp:ListItem Value="-1">认证</asp:ListItem><asp:ListItem Value="0">未提交</asp:ListItem><asp:ListItem Value="1">已认证</asp:ListItem><asp:ListItem Value="2">未通过</asp:ListItem><asp:ListItem Value="3">审核中</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlSkillPass" runat="server">
                <asp:ListItem Value="-1">技能培训</asp:ListItem><asp:ListItem Value="0">未提交</asp:ListItem><asp:ListItem Value="1">已认证</asp:ListItem><asp:ListItem Value="2">未通过</asp:ListItem><asp:ListItem Value="3">审核中</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlWorkerLeavel" runat="server"><asp:ListItem Value="00000000-0000-0000-0000-000000000000">推送等级</asp:ListItem></asp:DropDownList>
            <asp:DropDownList ID="ddlWorkerOrderCounts" runat="server">
                <asp:ListItem Value="0">注册时间</asp:ListItem><asp:ListItem Value="1">收入从高到低</asp:ListItem><asp:ListItem Value="2">收入从低到高</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlLock" runat="server">
                <asp:ListItem Value="-1">冻结状态</asp:ListItem><asp:ListItem Value="0">正常</asp:ListItem><asp:ListItem Value="1">已冻结</asp:ListItem>
            </asp:DropDownList>
            <span id="ddlCarType1" runat="server"><asp:DropDownList ID="ddlCarType" runat="server"><asp:ListItem Value="-1">车型</asp:ListItem></asp:DropDownList></span>
            <asp:DropDownList ID="ddValidateStatus" runat="server">
                <asp:ListItem Value="-1">验证状态</asp:ListItem><asp:ListItem Value="1">待验证</asp:ListItem><asp:ListItem Value="2">验证通过</asp:ListItem><asp:ListItem Value="3">验证不通过</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddIsValidate" runat="server">
                <asp:ListItem Value="-1">验证图片</asp:ListItem><asp:ListItem Value="0">未上传</asp:ListItem><asp:ListItem Value="1">已上传</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddIsBlock" runat="server">
                <asp:ListItem Value="-1">启用状态</asp:ListItem><asp:ListItem Value="0">正常</asp:ListItem><asp:ListItem Value="1">已冻结</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddIsVipUser" runat="server">
                <asp:ListItem Value="-1">会员</asp:ListItem><asp:ListItem Value="0">非会员</asp:ListItem><asp:ListItem Value="1">会员</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlBondStatus" runat="server">
                <asp:ListItem Value="-1">保证金</asp:ListItem><asp:ListItem Value="0">未缴纳</asp:ListItem><asp:ListItem Value="1">已缴纳</asp:ListItem>
            </asp:DropDownList>
            <br />
            <asp:CheckBox ID="isCheckArea" runat="server" Text="按区域" />
            <select id="selProvince" runat="server" onchange="setArea()"><option value="-1">省</option></select>
            <select id="selCity" runat="server" onchange="setArea()"><option value="-1">市</option></select>
            <select id="selVil" runat="server" onchange="setArea()"><option value="0">区</option></select>
            <asp:HiddenField ID="hfProvince" runat="server" />
            <asp:HiddenField ID="hfCity" runat="server" />
            <asp:HiddenField ID="hfId" runat="server" />
            <asp:HiddenField ID="hfVillage" runat="server" />
            <asp:HiddenField ID="hfVid" runat="server" />
            <asp:TextBox ID="txtKey" runat="server" placeholder="姓名/手机" />
            注册 <asp:TextBox ID="txtStar" runat="server" placeholder="开始日期" Width="90" />-<asp:TextBox ID="txtEnd" runat="server" placeholder="结束日期" Width="90" />
            <asp:DropDownList ID="ddlRecentDay" runat="server">
                <asp:ListItem Value="">最近天数</asp:ListItem><asp:ListItem Value="7">7天</asp:ListItem><asp:ListItem Value="15">15天</asp:ListItem><asp:ListItem Value="30">30天</asp:ListItem>
            </asp:DropDownList>
            订单少于<asp:TextBox ID="txtNum" runat="server" Width="40" />单
            <asp:CheckBox ID="cbvip" runat="server" Text="首次购买会员" />
            <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="lbtnSearch_Click" />
            <asp:Button ID="btnExport" runat="server" Text="导出" OnClick="btnExport_Click" />
            <asp:Button ID="btnExportAll" runat="server" Text="导出全部" OnClick="btnExportAll_Click" />
            <asp:Button ID="btnReshedWorkerLeavel" runat="server" Text="刷新工人等级" OnClick="btnReshedWorkerLeavel_Click" />
        </div>
        <table class="list">
            <tr><th>姓名</th><th>手机</th><th>城市</th><th>工种</th><th>等级</th><th>星级</th><th>完成订单</th><th>基础信息</th><th>保证金</th><th>培训</th><th>认证</th><th>启用状态</th><th>会员</th><th>注册时间</th><th>操作</th></tr>
            <% foreach (var item in workerList) { bool black = blakMobileList.Contains(item.tel); %>
            <tr>
                <td><%= HttpUtility.HtmlEncode(item.name) %></td>
                <td><%= HttpUtility.HtmlEncode(item.tel) %><% if (black) { %> <span class="black">黑名单</span><% } %></td>
                <td><%= HttpUtility.HtmlEncode(item.city) %></td>
                <td><%= GetCarName(item.workerType) %></td>
                <td><%= HttpUtility.HtmlEncode(GetWorkerLeavel(item.id)) %></td>
                <td><%= GetWorkerScore(item.id) %></td>
                <td><%= GetFinishedCount(item.id.ToString()) %></td>
                <td><%= GetUserPassName(item.baseInfoStatus) %></td>
                <td><%= GetUserPassName(item.bondStatus) %></td>
                <td><%= GetUserPassName(item.trainStatus) %></td>
                <td><%= GetUserPassName(item.status) %></td>
                <td><%= GetUserLockName(item.isBlock) %></td>
                <td><%= item.isVIPUser ? "是" : "否" %></td>
                <td><%= item.createTime.ToString("yyyy-MM-dd HH:mm") %></td>
                <td><a href="javascript:;" onclick="toggleBlack('<%= HttpUtility.JavaScriptStringEncode(item.tel) %>')"><%= black ? "移出黑名单" : "加入黑名单" %></a>
                    <a href="../cyvaria/SeeDeposit.aspx?id=<%= item.id %>">保证金</a></td>
            </tr>
            <% } %>
        </table>
        <div class="pages">
            每页 <asp:DropDownList ID="ddltxtPageNum" runat="server" onchange="location.href='worker_list.aspx?pageSize='+this.value">
                <asp:ListItem>10</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>30</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>100</asp:ListItem>
            </asp:DropDownList> 条
            <div id="PageContent" runat="server"></div>
        </div>
    </form>
    <script>
        function setArea() {
            document.getElementById('hfProvince').value = document.getElementById('selProvince').value;
            document.getElementById('hfCity').value = document.getElementById('selCity').value;
            document.getElementById('hfVillage').value = document.getElementById('selVil').value;
        }
        function toggleBlack(mobile) {
            var x = new XMLHttpRequest();
            x.open('GET', '../ajax/systembacklist.ashx?action=change&mobile=' + encodeURIComponent(mobile));
            x.onload = function () { location.href = 'worker_list.aspx'; };
            x.send();
        }
    </script>
    <script>
        // 省、市、区：City 表按 level（1 省，2 市，3 区）的编号与名称
        (function () {
            var cities = <%= new Garletix.Content.Service.CityService().GetList().Select(c => new { c.id, c.name, c.level }).ToJson() %>;
            [['selProvince', 1, 'hfProvince'], ['selCity', 2, 'hfCity'], ['selVil', 3, 'hfVillage']].forEach(function (a) {
                var sel = document.getElementById(a[0]), value = document.getElementById(a[2]).value;
                cities.filter(function (c) { return c.level == a[1]; }).forEach(function (c) { sel.options.add(new Option(c.name, c.id)); });
                if (value) sel.value = value;
            });
        })();
    </script>
</body>
</html>
