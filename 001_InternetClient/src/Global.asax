<%@ Application Language="C#" Inherits="InternetClient.Global" %>
