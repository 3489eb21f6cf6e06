/*
 * Exposes one property of an item instance, the one named by JournalProperties.MessageField, as an
 * editable field, and supplies the lists of allowed choices for it. Choices come from one of two
 * places: a parent data table's bound array structure, or a fixed list of localized built-in event
 * fields plus entries gathered from alarm type items found through the project cache. Both the
 * item's change event and ResetInitialValue raise PropertyChanged for Value, ValueString and the
 * lists, so bindings reread them after each change. Static helpers map a localized label back to a
 * stable field name, and map that name to a type string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using SelbeLia.View.Model.Helpers;
using SelbeLia.View.Properties;
using FieldValueServiceConfig = SelbeLia.Scheme.Services.ValueType.FieldValueServiceConfig;

namespace SelbeLia.View.Services
{
    using Resources = SelbeLia.View.Properties.Resources;
    /// <summary>
    /// The config type registered here is the one ServiceConfig is cast to below when
    /// ShowStandartTypes is read, and that flag switches every list between its two modes.
    /// </summary>
    [ServiceDefinition(typeof (FieldValueServiceConfig))]
    public class FieldValueService : ItemService, INotifyPropertyChanged, IPropertiesObjectProvider
    {
        /// <summary>
        /// The name of the item property this service edits. It is compared with the name passed to
        /// FindProperty and with the TypeName of changed properties in the change handler.
        /// </summary>
        public string ValueProperty
        {
            get
            {
                return JournalProperties.MessageField;
            }
        }

        /// <summary>
        /// A change to this property type is treated like a change to ValueProperty, so the handler
        /// refreshes all bound values for it too.
        /// </summary>
        public PropertyType OldValueProperty => JournalProperties.Field;

        /// <summary>
        /// Each read builds a new wrapper around this service, so callers do not share one
        /// instance.
        /// </summary>
        public object PropertiesObject => new FieldServicePropertiesObject(this);

        /// <summary>
        /// Only the ValueProperty name yields a descriptor; any other name gets null.
        /// </summary>
        public PropertyDescriptor FindProperty(string name)
        {
            if (name == ValueProperty)
            {
                return new FieldPropertyDescriptor(this);
            }

            return null;
        }

        public object Value
        {
            // Value is read straight from the item on every access and is not cached, so each
            // getter below that reads Value asks the item again.
            get { return ItemInstance.GetBoxedPropertyValue(ValueProperty, true); }
            set
            {
                ItemInstance.SetProperty(ValueProperty, value);
                // Only the selection list is announced here. Value and ValueString are announced
                // by ItemInstance_ItemPropertyChanged when the item reports a matching change.
                NotifyPropertyChanged(nameof(StandardValuesOfSelection));

            }
        }

        /// <summary>
        /// Runs when an item instance is attached. ItemInstance is used by every member below.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Subscribing after the base call ties notifications to the attached instance, so item
            // edits made from elsewhere also refresh the bindings.
            ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
        }

        void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // A null PropertyType counts as a change of any property. The old property is matched
            // by PropertyType, the current one by its TypeName string.
            if (e.PropertyType == null || e.PropertyType == OldValueProperty || e.PropertyType.TypeName == ValueProperty)
            {
                NotifyPropertyChanged(nameof(Value));
                NotifyPropertyChanged(nameof(ValueString));
                NotifyPropertyChanged(nameof(StandardValues));
                NotifyPropertyChanged(nameof(StandardValuesOfSelection));
            }
            
        }

        /// <summary>
        /// Resets the stored value and raises all four notifications itself, so bindings refresh
        /// without depending on the item raising its own change event.
        /// </summary>
        public void ResetInitialValue()
        {
            ItemInstance.ResetProperty(ValueProperty, false);
            NotifyPropertyChanged(nameof(Value));
            NotifyPropertyChanged(nameof(ValueString));
            NotifyPropertyChanged(nameof(StandardValues));
            NotifyPropertyChanged(nameof(StandardValuesOfSelection));
        }

        public string ValueString
        {
            get
            {
                var v = Value;
                // A null value is shown as an empty string rather than null, so text bindings
                // always get a string.
                return (v == null) ? "" : v.ToString();
            }
        }

        /// <summary>
        /// Values that suit the field chosen in Value. The localized UpdateType label yields the
        /// three localized choices On, Off and Ack. Any other label yields the StandartValues of
        /// the first alarm child whose RefName or DisplayName equals it. The result is null with no
        /// instance, no value, no cache, ShowStandartTypes set, or no match.
        /// </summary>
        public ObservableCollection<string> StandardValuesOfSelection
        {
            get
            {
                if (ItemInstance != null && Value != null)
                {
                    var cache = ItemInstance.ProjectInstance.GetService<ProjectCacheService>();

                    if (cache != null)
                    {
                        var alarms = cache.GetItemsByType(JournalTypes.BaseAlarmType);

                        // Value-specific choices are offered only when standard types are hidden.
                        // With the flag set the property always returns null.
                        if (!(ServiceConfig as FieldValueServiceConfig).ShowStandartTypes)
                        {
                            var stValue = (Value)?.ToString();

                            if (stValue != null)
                            {
                                if (stValue == Resources.FieldValueService_StandardValues_UpdateType)
                                    return
                                        new ObservableCollection<string>()
                                        {Resources.FieldValueService_On, Resources.FieldValueService_Off, Resources.FieldValueService_Ack};

                                // Alarms and their ordered children are searched in cache order. A
                                // child that matches but has no ValueTypeService does not end the
                                // search.
                                foreach (var alarm in alarms)
                                {
                                    foreach (var c in alarm.OrderedChilds)
                                    {
                                        if (c.RefName == stValue || c.DisplayName == stValue)
                                        {
                                            var typeService = c.GetService<ValueTypeService>();

                                            if (typeService != null)
                                                return typeService.StandartValues;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Turns a label chosen from the lists back into a stable field name. An empty string is
        /// returned unchanged. Built-in localized labels map to fixed identifiers, which are the
        /// names GetFieldSTType switches on. Any other label is looked up among alarm children by
        /// DisplayName. inst is only used after the built-in checks, so for built-in labels it is
        /// not read.
        /// </summary>
        public static string UnlocalizeAlarmField(ItemInstance inst, string value)
        {
            if (value == "")
                return value;

            if (value == Resources.FieldValueService_StandardValues_Ack)
                return "Ack";

            if (value == Resources.FieldValueService_StandardValues_Icon)
                return "Icon";

            if (value == Resources.FieldValueService_StandardValues_EventFullObjectName)
                return "EventFullObjectName";

            if (value == Resources.FieldValueService_StandardValues_EventObjectName)
                return "EventObjectName";

            if (value == Resources.FieldValueService_StandardValues_EventSourceName)
                return "EventSourceName";

            if (value == Resources.FieldValueService_StandardValues_EventState)
                return "EventState";

            if (value == Resources.FieldValueService_StandardValues_ClientUserId)
                return "ClientUserId";

            if (value == Resources.FieldValueService_StandardValues_ClientAddress)
                return "ClientAddress";

            if (value == Resources.FieldValueService_StandardValues_UpdateType)
                return "UpdateType";
            
            // The localized time label maps to "Time", which is the case GetFieldSTType turns into
            // DATE_AND_TIME.
            if(value == Resources.FieldValueService_StandardValues_TimeDT)
                return "Time";

            // With no cache, or with no child whose DisplayName matches, the label itself is
            // transliterated at the end.
            var cache = inst.ProjectInstance.GetService<ProjectCacheService>();

            if (cache != null)
            {
                IEnumerable<ItemInstance> alarms = cache.GetItemsByType(JournalTypes.BaseAlarmType);

                foreach (var alarm in alarms)
                {
                    foreach (var c in alarm.OrderedChilds)
                    {
                        if (c.DisplayName == value)
                        {
                            // A child whose DisplayName is "A" and RefName is "B" gives "B". If
                            // both are "A", the label is transliterated instead, so the result is
                            // the same as when no child matches.
                            return c.RefName == value ? AlvaVio.Library.LanguageService.Transliter.TransliteChars(value) : c.RefName;
                        }

                    }
                }
            }

            return AlvaVio.Library.LanguageService.Transliter.TransliteChars(value);
        }

        /// <summary>
        /// Gives the type string of a field name, as produced by UnlocalizeAlarmField. Built-in
        /// names give fixed types: EventState and UpdateType give INT, Time gives DATE_AND_TIME,
        /// and the rest give STRING; for these, alarm stays null. Other names are matched by
        /// RefName against alarm children, alarm is set to the matching child, and that child's
        /// ValueTypeStringST is returned, or null when nothing matches.
        /// </summary>
        public static string GetFieldSTType(ItemInstance param, string fieldName, out ItemInstance alarm)
        {
            alarm = null;

            switch (fieldName)
            {
                case "EventState":
                case "UpdateType":
                    return "INT";
                case "Time":
                    return "DATE_AND_TIME";
                case "Ack":
                case "Icon":
                case "EventFullObjectName":
                case "EventObjectName":
                case "EventSourceName":
                case "ClientUserId":
                case "ClientAddress":
                    return "STRING";
                default:

                    var cache = param.ProjectInstance.GetService<ProjectCacheService>();

                    if (cache != null)
                    {
                        var items = cache["Linear", "SelbeLia.BaseAlarmType"];
                        // alarm is overwritten for each alarm item, so after the loop it holds the
                        // first matching child, or null if no item had one.
                        foreach (var inst in items.Select(c => c.Instance))
                        {
                            alarm = inst.OrderedChilds.FirstOrDefault(c => c.RefName == fieldName);

                            if (alarm != null)
                                break;
                        }

                    }
                    if (alarm != null)
                    {
                        var typeService = alarm.GetService<ValueTypeService>();

                        if (typeService != null)
                            return typeService.ValueTypeStringST;
                    }

                    return null;
            }
        }

        /// <summary>
        /// Follows a chain from the data table: its AttachedParameter value, then the OutLink to a
        /// tag, then the tag's InLink to a structure item. If that item's type is an array, the
        /// result is the DisplayNames of the children of its ComplexType's ComplexSubType. Any
        /// missing step gives null.
        /// </summary>
        private ObservableCollection<string> GetDataTableStandartValues(ItemInstance dataTable)
        {
            ItemInstance parameter = dataTable["AttachedParameter", "PanelDataSource", ""] as ItemInstance;

            ItemInstance tag = parameter?.FollowFirstLink(SchemeLinks.OutLink.TypeName, false);

            if (tag != null)
            {
                ItemInstance structureControl = tag.FollowFirstLink(SchemeLinks.InLink.TypeName, false);

                var typeService = structureControl?.GetService<ValueTypeService>();

                if (typeService != null && typeService.IsArray)
                {
                    var structItem = typeService.ComplexType;

                    var structTypeService = structItem.GetService<ValueTypeService>();
                    var subItem = structTypeService?.ComplexSubType;

                    if (subItem != null)
                    {
                        var res = new ObservableCollection<string>();

                        foreach (var c in subItem.OrderedChilds)
                        {
                            res.Add(c.DisplayName);
                        }

                        return res;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the field list for journal views, with addAck deciding whether the Ack label is
        /// included. With standard types hidden, the built-in labels are followed by the display
        /// names of alarm children. With them shown, the built-in labels are followed by the
        /// display names of the alarm items themselves. Entries are never repeated by display name.
        /// </summary>
        private ObservableCollection<string> GetJournalStandartValues(bool addAck)
        {
            var cache = ItemInstance.ProjectInstance.GetService<ProjectCacheService>();

            if (cache != null)
            {
                var alarms = cache.GetItemsByType(JournalTypes.BaseAlarmType);

                var res = new ObservableCollection<string>();

                if (!(ServiceConfig as FieldValueServiceConfig).ShowStandartTypes)
                {
                    // The leading empty entry lets the user choose no field; UnlocalizeAlarmField
                    // passes "" through unchanged.
                    res.Add("");
                    if (addAck) res.Add(Resources.FieldValueService_StandardValues_Ack);
                    res.Add(Resources.FieldValueService_StandardValues_Icon);
                    res.Add(Resources.FieldValueService_StandardValues_EventFullObjectName);
                    res.Add(Resources.FieldValueService_StandardValues_EventObjectName);
                    res.Add(Resources.FieldValueService_StandardValues_EventSourceName);
                    res.Add(Resources.FieldValueService_StandardValues_EventState);
                    res.Add(Resources.FieldValueService_StandardValues_ClientUserId);
                    res.Add(Resources.FieldValueService_StandardValues_ClientAddress);
                    res.Add(Resources.FieldValueService_StandardValues_UpdateType);
                    res.Add(Resources.FieldValueService_StandardValues_TimeDT);

                    foreach (var alarm in alarms)
                    {
                        foreach (var c in alarm.OrderedChilds)
                        {
                            // The duplicate check runs against the whole list, built-in labels
                            // included. If two alarms both have a child shown as "Value", it is
                            // added once, in first-seen order.
                            if (!res.Contains(c.DisplayName))
                            {
                                // In C# a continue inside a switch moves on to the next child of
                                // the inner loop, so these limit flags and the change time never
                                // appear as choices.
                                switch (c.RefName)
                                {
                                    case "UseHi":
                                    case "UseHiHi":
                                    case "UseLoLo":
                                    case "UseLo":
                                    case "ChangeTime":
                                        continue;
                                }

                                res.Add(c.DisplayName);
                            }
                        }
                    }

                    return res;
                }

                // With standard types shown, the alarm items themselves are listed instead of
                // their children.
                res.Add("");
                if (addAck) res.Add(Resources.FieldValueService_StandardValues_Ack);
                res.Add(Resources.FieldValueService_StandardValues_Icon);
                res.Add(Resources.FieldValueService_StandardValues_EventFullObjectName);
                res.Add(Resources.FieldValueService_StandardValues_EventObjectName);
                res.Add(Resources.FieldValueService_StandardValues_EventSourceName);
                res.Add(Resources.FieldValueService_StandardValues_EventState);
                res.Add(Resources.FieldValueService_StandardValues_ClientUserId);
                res.Add(Resources.FieldValueService_StandardValues_ClientAddress);
                res.Add(Resources.FieldValueService_StandardValues_UpdateType);
                res.Add(Resources.FieldValueService_StandardValues_TimeDT);

                foreach (var c in alarms)
                {
                    if (!res.Contains(c.DisplayName))
                        res.Add(c.DisplayName);
                }

                return res;
            }

            return null;
        }

        /// <summary>
        /// Inside a DataTableUsage parent, the choices are the data table's structure members; if
        /// that lookup gives null, there is no fallback to the journal list. Otherwise the journal
        /// list is used, with Ack included.
        /// </summary>
        public ObservableCollection<string> StandardValues
        {
            get
            {
                if (ItemInstance != null)
                {
                    var dataTable = ItemInstance.FindParent("SelbeLia.View.DataTableUsage", false);
                    if (dataTable != null)
                    {
                        return GetDataTableStandartValues(dataTable);
                    }

                    return GetJournalStandartValues(true);
                }

                return null;
            }
        }

        /// <summary>
        /// Differs from StandardValues only in passing false, so the Ack label is left out of the
        /// journal list.
        /// </summary>
        public ObservableCollection<string> StandardValuesFilterCondition
        {
            get
            {
                if (ItemInstance != null) 
                {
                    var dataTable = ItemInstance.FindParent("SelbeLia.View.DataTableUsage", false);
                    if (dataTable != null)
                    {
                        return GetDataTableStandartValues(dataTable);
                    }

                    return GetJournalStandartValues(false);
                }

                return null;
            }
        }

        /// <summary>
        /// Like the journal list, but Ack is always included and, with standard types hidden, alarm
        /// children are added by RefName rather than DisplayName. The UseHi-type children are not
        /// skipped, and the duplicate check compares RefNames against a list that also holds
        /// localized labels.
        /// </summary>
        public ObservableCollection<string> StyleStandardValues
        {
            get
            {
                if (ItemInstance != null)
                {
                    var cache = ItemInstance.ProjectInstance.GetService<ProjectCacheService>();

                    if (cache != null)
                    {
                        var alarms = cache.GetItemsByType(JournalTypes.BaseAlarmType);

                        var res = new ObservableCollection<string>();

                        if (!(ServiceConfig as FieldValueServiceConfig).ShowStandartTypes)
                        {
                            // The shared prefix of the list is the same as in
                            // GetJournalStandartValues with addAck true.
                            res.Add("");
                            res.Add(Resources.FieldValueService_StandardValues_Ack);
                            res.Add(Resources.FieldValueService_StandardValues_Icon);
                            res.Add(Resources.FieldValueService_StandardValues_EventFullObjectName);
                            res.Add(Resources.FieldValueService_StandardValues_EventObjectName);
                            res.Add(Resources.FieldValueService_StandardValues_EventSourceName);
                            res.Add(Resources.FieldValueService_StandardValues_EventState);
                            res.Add(Resources.FieldValueService_StandardValues_ClientUserId);
                            res.Add(Resources.FieldValueService_StandardValues_ClientAddress);
                            res.Add(Resources.FieldValueService_StandardValues_UpdateType);
                            res.Add(Resources.FieldValueService_StandardValues_TimeDT);

                            foreach (var alarm in alarms)
                            {
                                foreach (var c in alarm.OrderedChilds)
                                {
                                    if (!res.Contains(c.RefName))
                                        res.Add(c.RefName);
                                }
                            }

                            return res;
                        }

                        res.Add("");
                        res.Add(Resources.FieldValueService_StandardValues_Ack);
                        res.Add(Resources.FieldValueService_StandardValues_Icon);
                        res.Add(Resources.FieldValueService_StandardValues_EventFullObjectName);
                        res.Add(Resources.FieldValueService_StandardValues_EventObjectName);
                        res.Add(Resources.FieldValueService_StandardValues_EventSourceName);
                        res.Add(Resources.FieldValueService_StandardValues_EventState);
                        res.Add(Resources.FieldValueService_StandardValues_ClientUserId);
                        res.Add(Resources.FieldValueService_StandardValues_ClientAddress);
                        res.Add(Resources.FieldValueService_StandardValues_UpdateType);
                        res.Add(Resources.FieldValueService_StandardValues_TimeDT);

                        // In this mode the alarm items' display names are added, the same as in
                        // the journal list.
                        foreach (var c in alarms)
                        {
                            if (!res.Contains(c.DisplayName))
                                res.Add(c.DisplayName);
                        }

                        return res;
                    }
                }

                return null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for one name. Callers pass nameof(...) so the names track the
        /// properties.
        /// </summary>
        private void NotifyPropertyChanged(string name)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave it null when it is invoked.
            var h = PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
