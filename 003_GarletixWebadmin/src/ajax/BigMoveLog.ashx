<%@ WebHandler Language="C#" CodeBehind="BigMoveLog.ashx.cs" Class="Garletix.Web.admin.ajax.BigMoveLog1" %>
