<%@ WebHandler Language="C#" CodeBehind="systembacklist.ashx.cs" Class="Garletix.Web.admin.ajax.systembacklist" %>
