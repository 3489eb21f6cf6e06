<%@ Page Language="C#" AutoEventWireup="true" Inherits="InternetClient.Migrated_MainWindow" %>
<!DOCTYPE html>
<html>
<head>
    <%= Charset %>
    <title>SelbeLia: интернет-клиент</title>
    <%= Styles %>
</head>
<body>
    <form id="Form1" runat="server">
        <miu:Timer ID="_timer" runat="server" />
        <miu:Timer ID="_synchronizationTimer" runat="server" />
        <table>
            <tr>
                <td valign="top">
                    <asp:CheckBox ID="_showTree" runat="server" Text="Дерево объектов" AutoPostBack="true" OnCheckedChanged="_showTree_CheckedChanged" />
                    <asp:TreeView ID="_objectTree" runat="server" OnSelectedNodeChanged="_objectTree_SelectedNodeChanged" />
                </td>
                <td valign="top">
                    <asp:Label ID="Label1" runat="server" Text="Документ:" />
                    <asp:DropDownList ID="_documents" runat="server" AutoPostBack="true" OnSelectedIndexChanged="_documents_SelectedIndexChanged" />
                    <asp:DropDownList ID="_requests" runat="server" AutoPostBack="true" OnSelectedIndexChanged="_requests_SelectedIndexChanged" />
                    <asp:PlaceHolder ID="_requestPanel" runat="server" />
                    <asp:Button ID="_new" runat="server" Text="Новый" OnClick="_new_Click" />
                    <asp:CheckBox ID="_autoUpdate" runat="server" Text="Автообновление" AutoPostBack="true" OnCheckedChanged="_autoUpdate_CheckedChanged" />
                    <asp:HyperLink ID="_linkOnDocument" runat="server" Target="_blank" Text="Открыть в отдельном окне" />
                    <asp:Button ID="_Exit" runat="server" Text="Выход" OnClick="_Exit_Click" />
                    <asp:Panel ID="_panel" runat="server" BorderStyle="Solid" BorderColor="Gray" BorderWidth="1px" />
                    <asp:Panel ID="_settingsPanel" runat="server">
                        <asp:Label ID="Label4" runat="server" Text="Настройки документов" />
                        <asp:DataGrid ID="_documentSettings" runat="server" AutoGenerateColumns="false">
                            <Columns>
                                <asp:BoundColumn DataField="Name" HeaderText="Документ" />
                                <asp:TemplateColumn HeaderText="Период обновления, с">
                                    <ItemTemplate><asp:TextBox ID="_refreshPeriod" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "RefreshPeriod") %>' /></ItemTemplate>
                                </asp:TemplateColumn>
                                <asp:TemplateColumn HeaderText="Учитывать актуальность">
                                    <ItemTemplate><asp:CheckBox ID="_useActualPeriod" runat="server" Checked='<%# DataBinder.Eval(Container.DataItem, "UseActualPeriod") %>' /></ItemTemplate>
                                </asp:TemplateColumn>
                                <asp:TemplateColumn HeaderText="Период актуальности, с">
                                    <ItemTemplate><asp:TextBox ID="_actualPeriod" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "ActualPeriod") %>' /></ItemTemplate>
                                </asp:TemplateColumn>
                                <asp:TemplateColumn Visible="false">
                                    <ItemTemplate><asp:Label ID="_key" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Key") %>' /></ItemTemplate>
                                </asp:TemplateColumn>
                            </Columns>
                        </asp:DataGrid>
                        <asp:Button ID="_applySettings" runat="server" Text="Применить" OnClick="_applySettings_Click" />
                    </asp:Panel>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
