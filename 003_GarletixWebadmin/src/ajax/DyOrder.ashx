<%@ WebHandler Language="C#" CodeBehind="DyOrder.ashx.cs" Class="Garletix.Web.admin.ajax.DyOrder" %>
