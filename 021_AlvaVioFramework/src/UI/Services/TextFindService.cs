/*
 * Runs find and replace on a visual element whose VisualCreator produced an ITextEditor.
 * CanExecuteCommand enables the four text commands only for a non-empty parameter and an
 * editor-backed element, and ExecuteCommand maps them onto FindText and ReplaceText, which forward
 * the string to the editor's FindNext, FindPrev or Replace. Both helpers run inside a
 * CursorChanger scope and always return null, so callers get no found item back. Commands other
 * than the four are passed to FindService.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Gui;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис текстового поиска
    /// </summary>
    [DisplayName("Сервис текстового поиска")]
    [Description("Сервис поиска в тексте")]
    [ServiceDefinition(typeof(FindServiceConfig))]
    public class TextFindService : FindService, IDisposable
    {
        #region Реализация виртуальных методов

        /// <summary>
        /// Возможно ли выполнить команду
        /// </summary>
        /// <param name="command">Команда</param>
        /// <param name="commandParameter">Параметр команды</param>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // The four names share one check: the parameter must be present, and its string form
            // must not be empty.
            switch (command)
            {
                case "Find":
                case "Replace":
                case "FindReverse":
                case "FindAll":
                    if (commandParameter == null)
                    {
                        return false;
                    }

                    if (commandParameter.ToString() == "")
                    {
                        return false;
                    }

                    // Even with valid text, the commands stay disabled unless the visual element
                    // implements ITextEditor.
                    return VisualInstance.VisualCreator.VisualElement is ITextEditor;
            }

            // Only commands not listed above reach FindService's own rules.
            return base.CanExecuteCommand(command, commandParameter);
        }

        /// <summary>
        /// Выполнить команду
        /// </summary>
        /// <param name="command">Команда</param>
        /// <param name="commandParameter">Параметр команды</param>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "Find":
                    return FindText(commandParameter, false);
                case "FindReverse":
                    return FindText(commandParameter, true);
                case "FindAll":
                    // FindAll runs the same single forward search as Find; it does not collect
                    // every match.
                    return FindText(commandParameter, false);
                case "Replace":
                    return ReplaceText(commandParameter);
                default:
                    return base.ExecuteCommand(command, commandParameter);
            }
        }

        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// Выполняет поиск для текстового представления
        /// </summary>
        public ItemInstance FindText(object value, bool reverse)
        {
            // The CursorChanger is disposed on every exit, including the early null return.
            using (new CursorChanger(false))
            {
                if (value == null)
                {
                    return null;
                }
                string findText = value.ToString();
                // The editor is looked up again on each call rather than cached, so it follows the
                // element's current visual.
                ITextEditor textEditor = VisualInstance.VisualCreator.VisualElement as ITextEditor;
                // If the element is not a text editor, the call has no effect and still returns
                // null.
                if (textEditor != null)
                {
                    if (reverse)
                    {
                        textEditor.FindPrev(findText);
                    }
                    else
                    {
                        textEditor.FindNext(findText);
                    }
                }
                // The result is always null; the position found lives only inside the editor.
                return null;
            }
        }

        /// <summary>
        /// Выполняет замену текстового представления
        /// </summary>
        /// <param name="value">Новое значение</param>
        public ItemInstance ReplaceText(object value)
        {
            // As in FindText, the cursor scope covers the whole call.
            using (new CursorChanger(false))
            {
                if (value == null)
                {
                    return null;
                }
                // The parameter is the replacement text; the search text is whatever the editor is
                // already holding.
                string replaceText = value.ToString();
                ITextEditor textEditor = VisualInstance.VisualCreator.VisualElement as ITextEditor;
                if (textEditor != null)
                {
                    textEditor.Replace(replaceText);
                }
                // Null is returned whether or not a replacement happened.
                return null;
            }
        }

        #endregion
    }
}
