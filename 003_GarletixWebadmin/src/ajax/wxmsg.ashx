<%@ WebHandler Language="C#" CodeBehind="wxmsg.ashx.cs" Class="Garletix.Web.admin.ajax.wxmsg" %>
