<%@ Application Codebehind="Global.asax.cs" Inherits="ZENTEVEL.MvcApplication" Language="C#" %>
