/*
 * A one-way WPF multi-value converter that decides whether a field's type may be edited, given the
 * field name in values[0] and an ItemInstance in values[1]. It returns false for a fixed set of
 * predefined column names from the resources, and false for a name equal to the DisplayName of any
 * child of an item of JournalTypes.BaseAlarmType in the project cache. It returns true when the
 * cache lookup produced a collection and nothing matched. In every other case it returns
 * Binding.DoNothing, so the bound target keeps its value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using SelbeLia.View.Common;
using SelbeLia.View.Properties;

namespace SelbeLia.View.UI
{
    using Resources = SelbeLia.View.Properties.Resources;

    public class CanEditFieldSTType : IMultiValueConverter
    {
        /// <summary>
        /// The single-value form never converts and always leaves the target untouched, so only
        /// multi-bindings get a result.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Fewer than two inputs, or inputs of the wrong type, give Binding.DoNothing instead of
        /// throwing.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
                return Binding.DoNothing;

            var val = values[0] as string;
            var val1 = values[1] as ItemInstance;
            if (val == null || val1 == null)
                return Binding.DoNothing;

            // An empty name skips every check and falls through to Binding.DoNothing.
            if (!string.IsNullOrEmpty(val))
            {
                //Для предопределеннных колонок поле "Тип" запрещено редактировать
                if (val==Resources.FieldValueService_StandardValues_Ack)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_Icon)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_EventFullObjectName)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_EventObjectName)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_EventSourceName)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_EventState)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_ClientUserId)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_ClientAddress)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_UpdateType)
                {
                    return false;
                }
                if (val == Resources.FieldValueService_StandardValues_TimeDT)
                {
                    return false;
                }

                // If there is no ProjectInstance or no cache service, the chain yields null and
                // the result is Binding.DoNothing, not true.
                var item = val1.ProjectInstance;
                var projService = item?.GetService<ProjectCacheService>();
                var folderCommonJournalInst = projService?.GetItemsByType(JournalTypes.BaseAlarmType);
                if (folderCommonJournalInst != null)
                {
                    // For example, if an alarm journal item has a child named "Priority", then the
                    // name "Priority" gives false.
                    foreach (var itemCommJ in folderCommonJournalInst)
                    {
                        foreach (var elem in itemCommJ.Childs)
                        {
                            if (elem.DisplayName == val)
                            {
                                return false;
                            }
                        }
                    }

                    // Reached when the lookup returned a collection, even an empty one, and no
                    // child name matched.
                    return true;
                }
            }

            return Binding.DoNothing;
        }

        /// <summary>
        /// Only one-way bindings are supported, because the reverse conversion throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
