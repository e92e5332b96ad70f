<%@ WebHandler Language="C#" CodeBehind="workerclothes1.ashx.cs" Class="Garletix.Web.admin.ajax.workerclothes1" %>
