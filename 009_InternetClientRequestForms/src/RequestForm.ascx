<%@ Control Language="C#" AutoEventWireup="true" Inherits="InternetClient.RequestForms.RequestForm" %>
