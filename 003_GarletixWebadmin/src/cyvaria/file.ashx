<%@ WebHandler Language="C#" CodeBehind="file.ashx.cs" Class="Garletix.Web.admin.cyvaria.file" %>
