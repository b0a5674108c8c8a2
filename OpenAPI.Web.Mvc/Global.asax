<%@ Application Codebehind="Global.asax.cs" Inherits="OpenAPI.Web.Mvc.MvcApplication" Language="C#" %>
