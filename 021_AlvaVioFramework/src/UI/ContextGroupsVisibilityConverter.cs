/*
 * Connects a context group's expanded state to the list of collapsed group names in the host panel
 * settings. Both directions climb from the element passed as the converter parameter to its
 * HostControl. They then take the HostService of the VisualInstance in its DataContext and work on
 * that one list. Convert reports whether the bound group name is absent from it, and ConvertBack
 * adds or removes the element's Tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI
{
    /// <summary>
    /// Класс конвертора видимости контекстной группы.
    /// </summary>
    public class ContextGroupsVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация.
        /// </summary>
        /// <param name="parameter">Источник.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is the group's name, the key looked up in the collapsed list.
            var collection = value as string;
            if (collection == null)
                return Binding.DoNothing;
            var groupTag = parameter as FrameworkElement;
            if (groupTag == null)
                return Binding.DoNothing;
            var hostControl = VisualHelper.FindAncestor<HostControl>(groupTag);
            if (hostControl == null)
                return Binding.DoNothing;
            
            var context = (VisualInstance)hostControl.DataContext;
            List<string> collapsedContextGroups = context.GetService<HostService>().PanelSettings.CollapsedContextGroups;

            // Yields true when the group is not collapsed; if the settings hold no list, the
            // null-conditional makes the result null.
            return !collapsedContextGroups?.Contains(collection);
        }

        /// <summary>
        /// Конвертация.
        /// </summary>
        /// <param name="parameter">Источник.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is an expanded flag, so false means the group is being collapsed.
            var newIsCollapsed = !(bool)value;

            var groupTag = parameter as FrameworkElement;
            if (groupTag == null)
                return Binding.DoNothing;
            var hostControl = VisualHelper.FindAncestor<HostControl>(groupTag);
            if (hostControl == null)
                return Binding.DoNothing;

            var context = (VisualInstance)hostControl.DataContext;
            List<string> collapsedContextGroups = context.GetService<HostService>().PanelSettings.CollapsedContextGroups;
            // Here the name comes from the parameter element's Tag rather than from the bound
            // value.
            var groupName = (string) groupTag.Tag;
            if (newIsCollapsed)
                collapsedContextGroups?.Add(groupName);
            else
                collapsedContextGroups?.Remove(groupName);

            return Binding.DoNothing;
        }
    }
}
