/*
 * Builds ribbon menu item collections from two kinds of bound lists. Command objects become
 * MenuItems that all share one editor command, and MenuData entries become TextButtons that run
 * their own delegate when clicked. Anything that is not the expected sequence leaves the target
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.UI.Commands;
using AlvaVio.Framework.UI.Controls;

namespace AlvaVio.Framework.UI
{
    public class CommandsToMenuItems : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as IEnumerable<Command>;
            if (data == null)
                return Binding.DoNothing;
            var result = new Ribbon.Controls.MenuItemCollection();
            foreach (var command in data)
            {
                // Every item runs EditorCommands.AddDocCommand; the Command itself is kept in Tag
                // and is the only thing that tells the items apart.
                var item = new MenuItem() { Header = command.DisplayName, Command = EditorCommands.AddDocCommand, Tag = command };
                result.Add(item);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class MenuDataToMenuItems : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as IEnumerable<MenuData>;
            if (data == null)
                return Binding.DoNothing;

            var result = new Ribbon.Controls.MenuItemCollection();
            foreach (var item in data)
            {
                var command = item;
                var menuItem = new TextButton() { Content = command.Name };
                // Each button calls the Method of its own entry, captured through the local copy
                // above.
                menuItem.Click += (o, e) => { command.Method(); };
                result.Add(menuItem);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
