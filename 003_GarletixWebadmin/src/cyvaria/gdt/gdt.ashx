<%@ WebHandler Language="C#" CodeBehind="gdt.ashx.cs" Class="Garletix.Web.admin.cyvaria.gdt.gdt" %>
