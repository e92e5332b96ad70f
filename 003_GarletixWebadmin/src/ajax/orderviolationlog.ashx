<%@ WebHandler Language="C#" CodeBehind="orderviolationlog.ashx.cs" Class="Garletix.Web.admin.ajax.OrderViolationLog" %>
