<%@ WebHandler Language="C#" CodeBehind="BusinessCooperation.ashx.cs" Class="Garletix.Web.admin.ajax.BusinessCooperation" %>
