<%@ Page Language="C#" AutoEventWireup="true" Inherits="InternetClient.Login" %>
<!DOCTYPE html>
<html>
<head>
    <%= Charset %>
    <title>SelbeLia: вход в систему</title>
</head>
<body>
    <form id="Form1" runat="server">
        <h3><asp:Label ID="Label3" runat="server" Text="Вход в систему" /></h3>
        <table>
            <tr>
                <td><asp:Label ID="_serverLabel" runat="server" Text="Сервер:" /></td>
                <td><asp:Label ID="_serverName" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="_projectLabel" runat="server" Text="Проект:" /></td>
                <td><asp:Label ID="_projectName" runat="server" /></td>
            </tr>
            <tr>
                <td colspan="2"><asp:Label ID="_message" runat="server" ForeColor="Red" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label1" runat="server" Text="Пользователь:" /></td>
                <td><asp:TextBox ID="_userName" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label2" runat="server" Text="Пароль:" /></td>
                <td><asp:TextBox ID="_password" runat="server" /></td>
            </tr>
            <tr>
                <td colspan="2"><asp:CheckBox ID="_remeberMeOnThisComp" runat="server" Text="Запомнить меня на этом компьютере" /></td>
            </tr>
            <tr>
                <td colspan="2"><asp:Button ID="_login" runat="server" Text="Войти" OnClick="_login_Click" /></td>
            </tr>
        </table>
    </form>
</body>
</html>
