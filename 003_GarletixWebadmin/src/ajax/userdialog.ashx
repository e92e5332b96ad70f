<%@ WebHandler Language="C#" CodeBehind="userdialog.ashx.cs" Class="Garletix.Web.admin.ajax.UserDialog" %>
