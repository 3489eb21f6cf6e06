/*
 * Builds the context menu for a code editor view. It looks for the CodeEditor hosted in the visual
 * instance's ContentControl and adds Copy, Cut, Paste, Delete and Select All items, each routed to
 * that editor's text area. It also adds a Duplicate item whose repeat count follows a value the
 * user can edit on the item. If the visual element is not a ContentControl holding a CodeEditor,
 * an empty collection is returned.
 */
using System.ComponentModel;
using System.Windows;
using ICSharpCode.AvalonEdit.Editing;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.CustomControls.AutomateMenuItem;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Persistence;
using Command = AlvaVio.Framework.Core.Services.Base.Command;
using CommandManager = System.Windows.Input.CommandManager;
using ApplicationCommands = System.Windows.Input.ApplicationCommands;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис контекстного меню редактора кода
    /// </summary>
    [DisplayName("Сервис контекстного меню редактора кода")]
    [Core.Services.ServiceDefinition(typeof(CodeEditorContextMenuServiceConfig))]
    public class CodeEditorContextMenuService : ContextMenuService
    {
        /// <summary>Возвращает контекстное меню для выделений</summary>
        public override ControlsCollection GetSelectionMenu(VisualInstance editorInstance, MenuSource menusource)
        {
            var list = new ControlsCollection();

            // The `as` casts give null rather than throwing for any other kind of visual element,
            // so the editor check below falls through to the empty list.
            var presenter = editorInstance.VisualCreator.VisualElement as System.Windows.Controls.ContentControl;
            var editor = presenter?.Content as CodeEditor;
            if (editor != null)
            {
                DisposableMenuItem menu;
                // CommandTarget makes WPF ask this editor's text area whether the command can run,
                // and run it there. So the item acts on this editor even when keyboard focus is
                // elsewhere.
                menu = new DisposableMenuItem
                {
                    Header = Resources.CodeEditorContextMenuService_GetSelectionMenu_Копировать,
                    Command = ApplicationCommands.Copy,
                    CommandTarget = editor.textEditor
                };
                list.Add(menu);

                menu = new DisposableMenuItem
                {
                    Header = Resources.CodeEditorContextMenuService_GetSelectionMenu_Вырезать,
                    Command = ApplicationCommands.Cut,
                    CommandTarget = editor.textEditor
                };
                list.Add(menu);

                menu = new DisposableMenuItem
                {
                    Header = Resources.CodeEditorContextMenuService_GetSelectionMenu_Вставить,
                    Command = ApplicationCommands.Paste,
                    CommandTarget = editor.textEditor
                };
                list.Add(menu);

                menu = new DisposableMenuItem
                {
                    Header = Resources.CodeEditorContextMenuService_GetSelectionMenu_Удалить,
                    Command = ApplicationCommands.Delete,
                    CommandTarget = editor.textEditor
                };
                list.Add(menu);

                menu = new DisposableMenuItem
                {
                    Header = Resources.CodeEditorContextMenuService_GetSelectionMenu_Выделить_все,
                    Command = ApplicationCommands.SelectAll,
                    CommandTarget = editor.textEditor
                };
                list.Add(menu);
                // CommandParameter and AutomateParameter both start at 1, so by default Duplicate
                // copies once.
                menu = new AutomateMenuItem
                           {
                               Header = Resources.CodeEditorContextMenuService_GetSelectionMenu_Дублировать,
                               Command = EditorCommands.DublicateCommand,
                               CommandTarget = editor.textEditor,
                               CommandParameter = 1,
                               AutomateParameter = 1
                           };
                // The handler below captures the variable menu, not its current value. It works
                // only because menu is not reassigned after this point. Adding another item
                // through the same variable would make the handler cast and update the wrong
                // object.
                list.Add(menu);
                ((AutomateMenuItem) menu).PropertyChanged += (b, c) =>
                                                                 {
                    // On any property change, the AutomateParameter is parsed through its string
                    // form. Only an integer result replaces the command parameter, so a
                    // non-numeric entry keeps the previous count.
                    int count;
                    if (int.TryParse(((AutomateMenuItem) menu).AutomateParameter.ToString(), out count))
                        menu.CommandParameter = count;
                };
                
            }
            return list;
        }
    }
}
