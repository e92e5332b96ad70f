<%@ WebHandler Language="C#" CodeBehind="AreaMonitor.ashx.cs" Class="Garletix.Web.admin.AreaMonitor.AreaMonitor" %>
