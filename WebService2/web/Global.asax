<%@ Application Codebehind="Global.asax.cs" Inherits="WebService2.Global" %>
