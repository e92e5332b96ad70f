<%@ WebHandler Language="C#" CodeBehind="index.ashx.cs" Class="Garletix.Web.admin.cyvaria.carpackage.index1" %>
