<%@ WebHandler Language="C#" CodeBehind="Deposit.ashx.cs" Class="Garletix.Web.admin.cyvaria.Deposit" %>
