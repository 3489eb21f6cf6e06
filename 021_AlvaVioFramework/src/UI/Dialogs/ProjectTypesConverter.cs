/*
 * Filters a sequence of project template types down to those marked Browsable, for display through
 * a WPF binding. It works one way only, since ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Dialogs
{
    public class ProjectTypesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Any value that is not an enumerable of ProjectTemplateType yields
                // Binding.DoNothing, which leaves the target unchanged.
                if (value is IEnumerable<ProjectTemplateType> projectTypes)
                {
                    // The new list keeps the input order: inputs A (Browsable), B (not Browsable)
                    // and C (Browsable) give [A, C], and an empty input gives an empty list.
                    var projectTypesList = new List<ProjectTemplateType>();
                    foreach (var projectType in projectTypes)
                    {
                        if (projectType.Browsable)
                        {
                            projectTypesList.Add(projectType);
                        }
                    }

                    return projectTypesList;
                }
                return Binding.DoNothing;
            }
            catch (Exception e)
            {
                // An exception, such as one from enumerating the source, is traced, and the target
                // is left unchanged instead of failing the binding.
                TimedTrace.WriteException(e);
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
