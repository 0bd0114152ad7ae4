<%@ Application Codebehind="Global.asax.cs" Inherits="tellera.buyer.WebApiApplication" Language="C#" %>
