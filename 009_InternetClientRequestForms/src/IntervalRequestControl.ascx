<%@ Control Language="C#" AutoEventWireup="true" Inherits="InternetClient.RequestForms.RequestForms_IntervalRequestControl" %>
<asp:DropDownList ID="DropDownList1" runat="server" />
