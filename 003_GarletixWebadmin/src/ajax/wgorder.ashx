<%@ WebHandler Language="C#" CodeBehind="wgorder.ashx.cs" Class="Garletix.Web.admin.ajax.wgOrder" %>
