<%@ Application Codebehind="Global.asax.cs" Inherits="LantaBex.WEB.MvcApplication" Language="C#" %>
