<%@ WebHandler Language="C#" CodeBehind="pushhtml.ashx.cs" Class="Garletix.Web.admin.ajax.pushhtml" %>
