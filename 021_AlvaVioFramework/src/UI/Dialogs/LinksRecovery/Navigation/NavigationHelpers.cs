using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.Dialogs.ProjectDialogs.LinksRecovery.Navigation
{
    /// <summary>
    /// Действия с элементами диалога восстановления связей в очереди диспетчера (после разметки)
    /// </summary>
    internal static class NavigationManager
    {
        internal static class Focus
        {
            /// <summary>
            /// Выполняет action над элементом и, если focus, передаёт ему фокус
            /// </summary>
            public static void WithDispatcher<T>(T control, Action<T> action = null, bool focus = true) where T : UIElement
            {
                control.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
                {
                    action?.Invoke(control);
                    if (focus)
                        control.Focus();
                }));
            }
        }

        internal static class Do
        {
            public static void WithDispatcher<T>(T control, Action<T> action) where T : UIElement
            {
                control.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => action(control)));
            }
        }

        internal static class Get
        {
            /// <summary>
            /// Поле ввода строки списка index (-1 - выбранной строки)
            /// </summary>
            public static TextBox SelectedTextBox(ListView listview, int index)
            {
                return Row(listview, index)?.FindChildren<TextBox>().FirstOrDefault();
            }

            /// <summary>
            /// Флажок строки списка index (-1 - выбранной строки)
            /// </summary>
            public static CheckBox SelectedCheckBox(ListView listview, int index)
            {
                return Row(listview, index)?.FindChildren<CheckBox>().FirstOrDefault();
            }

            private static DependencyObject Row(ListView listview, int index)
            {
                if (index < 0)
                    index = listview.SelectedIndex;
                if (index < 0)
                    return null;
                return listview.ItemContainerGenerator.ContainerFromIndex(index);
            }
        }
    }
}
