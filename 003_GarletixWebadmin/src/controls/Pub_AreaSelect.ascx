<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Pub_AreaSelect.ascx.cs" Inherits="Garletix.Web.admin.controls.Pub_AreaSelect" %>
<% if (ShowCity) { %><select name="areaCity"><option value="0">城市</option><% foreach (var c in new Garletix.Content.Service.CityService().GetList()) { %><option value="<%= c.id %>"><%= HttpUtility.HtmlEncode(c.name) %></option><% } %></select><% } %>
<% if (ShowCounty) { %><input type="text" name="areaCounty" placeholder="区县" /><% } %>
