<%@ WebHandler Language="C#" CodeBehind="MsgLog.ashx.cs" Class="Garletix.Web.admin.cyvaria.im.MsgLog1" %>
