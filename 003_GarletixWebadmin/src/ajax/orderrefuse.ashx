<%@ WebHandler Language="C#" CodeBehind="orderrefuse.ashx.cs" Class="Garletix.Web.admin.ajax.orderrefuse" %>
