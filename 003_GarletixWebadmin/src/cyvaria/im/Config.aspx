<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Config.aspx.cs" Inherits="Garletix.Web.admin.cyvaria.im.Config" %>
