<%@ WebService Language="c#" Codebehind="Service1.asmx.cs" Class="WebService2.Service1" %>
