/*
 * Keeps an item's value type and initial value in step with its stored properties and type links,
 * and presents them to property editors and to linked items. OnInstanceAttached subscribes to item
 * events. Property and link changes then flow into OnTypeChanged or OnValueChanged, which raise
 * PropertyChanged and refresh a lazily built ArrayPresenter. Changes of the value property also
 * schedule a deferred walk over input and output links so connected items are updated. The type
 * text comes either from a linked complex type item or from the configured type property, with
 * LREAL as the fallback. Writing the type goes through UpdateInheritance, which may replace the
 * type link inside an undo transaction. Three private flags stop feedback loops while the service
 * writes to the presenter, to the item or to its own requested value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces;
using AlvaVio.Framework.Core.Services.Item.Theme;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using AlvaVio.Library.LanguageService;
using AlvaVio.Library.Types;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.CompileService;
using TranslatorST.DataTypes;
using Attribute = System.Attribute;

namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// The attributes bind this service to ValueTypeServiceConfig. Every property, link and
    /// condition read through Config below (value, type, increment, type link) therefore comes from
    /// that configuration rather than being fixed in code.
    /// </summary>
    [DisplayName("Сервис смены типа")]
    [ServiceDefinition(typeof(ValueTypeServiceConfig))]
    [ServiceRegisterType(typeof(ValueTypeService))]
    [ServiceRegisterType(typeof(IValueTypeService))]
    public class ValueTypeService : ItemService, IValueTypeService, IDisposable, IPropertiesObjectProvider, INotifyPropertyChanged
    {
        #region Const

        public const int MaxArrayDimensions = 3;
        /// <summary>
        /// Besides bounding value counts, the value 100 is used below as a priority: a synthesized
        /// default gets it in RequestValueWithIncrement, and on load a converter default is applied
        /// only when the existing default's priority is below it.
        /// </summary>
        public const int MaxArrayValuesCount = 100;
        public const string ServiceName = "ValueTypeService";
        /// <summary>
        /// Returned by ValueTypeString and SubTypeString when no type property is configured or the
        /// stored type text is null or empty.
        /// </summary>
        public const string DefaultElementaryType = "LREAL";
        private const string DateUIEditorType = "AlvaVio.Framework.UI.DateUIEditor, AlvaVio.Framework.UI";

        #endregion

        #region Fields

        /// <summary>
        /// Created once, with DenyAutoConvert copied from Config at that moment. Its other fields
        /// are overwritten from the item on every read of ValueTypeDef.
        /// </summary>
        private ValueTypeDef _valueTypeDef;
        /// <summary>
        /// Null unless the Array getter found the item to be an array, or CreateArrayType built
        /// one. SetArrayValueTypeString and SetArrayInitialValue do nothing while it is null.
        /// </summary>
        private ArrayPresenter _array;
        /// <summary>
        /// Set while this service pushes a type string or initial value into the presenter, so that
        /// _array_PropertyChanged does not write the same value back into the item.
        /// </summary>
        private bool _ignoreArrayEvents;
        /// <summary>
        /// Cached editor type. It is only stored once a non-null type resolves, so an item without
        /// an editor repeats the lookup on every read.
        /// </summary>
        private Type _uiValueEditor;
        /// <summary>
        /// True while RequestValueWithIncrement asks for the base default. Any PropertyRequested
        /// raised for the value during that lookup then skips the increment branch instead of
        /// recursing.
        /// </summary>
        private bool _ignoreValueRequest;
        /// <summary>
        /// True while a load-time default is written through Value. NotifyConnectedTargets returns
        /// early for as long as it is set.
        /// </summary>
        private bool _suspendNotify;

        #endregion

        #region Methods

        /// <summary>
        /// The cast throws InvalidCastException if the registered configuration is of another type.
        /// </summary>
        public ValueTypeServiceConfig Config => (ValueTypeServiceConfig) ServiceConfig;

        /// <summary>
        /// These subscriptions feed item, child-item and property-request events into the handlers
        /// below. Dispose removes only the property and link handlers.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            ItemInstance.ItemChanged += ItemInstanceOnItemChanged;
            ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
            ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;
            ItemInstance.ChildItemLinkChanged += ItemInstance_ChildItemLinkChanged;
            ItemInstance.ChildItemPropertyChanged += ItemInstance_ChildItemPropertyChanged;
            ItemInstance.PropertyRequested += ItemInstanceOnPropertyRequested;
        }

        /// <summary>
        /// Only requests for the configured value property are answered. A Value request is handed
        /// to the theme service when theme values are enabled and the current weight is below 90. A
        /// Localizable request is answered with the item's localizable flag at weight 150. Any
        /// other request goes to the increment logic. If theme values are off, or the weight is
        /// already at least 90, a Value request falls through to the increment branch.
        /// </summary>
        private void ItemInstanceOnPropertyRequested(ItemInstance sender, PropertyRequestedEventArgs args)
        {
            if (args.PropertyType == Config.ValueProperty)
            {
                if (Config.RequestThemeValue && args.PropertyDefAttribute == PropertyDefAttribute.Value && args.ValueWeight < 90)
                {
                    ElementThemeService serv = ItemInstance.FindService<ElementThemeService>(false);
                    serv?.OnPropertyRequested(args, base.ItemInstance.RefName);
                }
                else if (args.PropertyDefAttribute == PropertyDefAttribute.Localizable)
                {
                    bool localizable = ItemInstance.GetPropertyValue<bool>(SchemeProperties.VarValueLocalizable);
                    args.SetValue(localizable, 150, ItemInstance, null, ServiceName);
                    return;
                }
                else
                {
                    // The increment branch runs only when an increment property is configured and
                    // this call is not nested inside the service's own default lookup.
                    if (Config.IncrementProperty != null && !_ignoreValueRequest)
                        RequestValueWithIncrement(args);
                }
            }
        }

        /// <summary>
        /// Computes base default plus increment times coef, where coef is the base item's
        /// IndexWithSameDefId. For example, with base 10, increment 5 and coef 2, ValueTypeHlp.Sum
        /// receives 10 and 10. The result is set at the base value's priority and only replaces the
        /// current value if that value's weight is not above this priority.
        /// </summary>
        private void RequestValueWithIncrement(PropertyRequestedEventArgs args)
        {
            long increment = ItemInstance.GetPropertyValue<long>(Config.IncrementProperty);

            // A zero increment leaves the request untouched, so the normal default stands.
            if (increment == 0)
                return;

            // The index comes from the item itself, or from the item found by IncrementBasePath.
            // If nothing is found, no value is set.
            ItemInstance basePath = Config.IncrementBasePath == null ? ItemInstance : Config.IncrementBasePath.FindOne(ItemInstance);

            if (basePath == null)
                return;

            int coef = basePath.ManagementService.IndexWithSameDefId;

            // A zero coefficient returns early, so the item with index 0 keeps its plain default.
            if (coef == 0)
                return;

            object baseValue;
            int basePriority;

            //запрашиваем значение без рекурсии
            ItemInstance src = null;
            object[] idx = null;
            // The flag is raised before GetDefaultPropertyValue because that lookup can fire
            // PropertyRequested for this same property again. The finally block clears it even if
            // the lookup throws.
            _ignoreValueRequest = true;
            try
            {
                baseValue = ItemInstance.GetDefaultPropertyValue(args.PropertyType, ref src, ref idx, out basePriority);
                // With no default at all, null is converted to the .NET type of the current type
                // string, and the result is given priority 100.
                if (baseValue == null)
                {
                    baseValue = ConversionUtils.Convert(null, GetNetValueType(ValueTypeString));
                    basePriority = MaxArrayValuesCount;
                }
            }
            finally
            {
                _ignoreValueRequest = false;
            }

            // idx and src come from the default lookup, so an indexed default keeps its index when
            // the incremented value is set.
            if (baseValue != null && args.ValueWeight <= basePriority)
            {
                baseValue = ValueTypeHlp.Sum(baseValue, increment * coef);

                args.SetValue(baseValue, basePriority, ItemInstance, idx, ServiceName);
            }
        }

        /// <summary>
        /// After a load that is not a CopyRoot load, an item with no stored value property may get
        /// an initial value from its converter. This happens only when the inherited default is
        /// null or its priority is below 100.
        /// </summary>
        private void ItemInstanceOnItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs args)
        {
            if (args.Action == NotifyItemChangedAction.Load)
            {
                if (((NotifyLoadItemChangedEventEventArgs)args).Reason != NotifyLoadItemReason.CopyRoot)
                {
                    PropertyInstance prop = ItemInstance.FindProperty(Config.ValueProperty);
                    if (prop == null)
                    {
                        ItemInstance src = null;
                        object[] idx = null;
                        object value = ItemInstance.GetDefaultPropertyValue(Config.ValueProperty, ref src, ref idx, out int priority);
                        if (value == null || priority < MaxArrayValuesCount)
                        {
                            // The converter may be the per-item one, the configured one, or one
                            // built around the UI editor (see ValueConverter). It is used only if
                            // it provides an IValueTypeConverter.
                            TypeConverterDef converter = ValueConverter;
                            if (converter?.GetInstance<IValueTypeConverter>() != null)
                            {
                                object defaultValue = converter.GetInstance<IValueTypeConverter>().GetDefaultValue(ItemInstance, ((NotifyLoadItemChangedEventEventArgs)args).ContextItem);
                                if (defaultValue != null)
                                {
                                    try
                                    {
                                        // _suspendNotify keeps this write from scheduling
                                        // NotifyConnectedTargets. The value is still stored
                                        // through the normal Value setter.
                                        _suspendNotify = true;
                                        Value = defaultValue;
                                    }
                                    finally
                                    {
                                        _suspendNotify = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a one-dimensional array, deletes trailing ordered children or inserts numbered
        /// StructField children to bring the child count toward the first dimension's length.
        /// Multi-dimensional arrays and non-arrays are left unchanged.
        /// </summary>
        private void UpdateExpandedValue()
        {
            var array = Array;
            if (array != null && array.ArrayDimensions.Count == 1)
            {
                int length = array.ArrayDimensions[0].Length;
                for (int i = 0; i < ItemInstance.Childs.Count - length; i++)
                {
                    ItemInstance.OrderedChilds.Last().ManagementService.Delete();
                }
                for (int i = 0; i < length - ItemInstance.Childs.Count; i++)
                {
                    ItemInstance itm = ItemInstance.ManagementService.InsertChild(SchemeTypes.StructField, null, (length + i).ToString());
                }
            }
        }

        #endregion

        #region Values

        #region IValueTypeService Members

        /// <summary>
        /// Every read refreshes the complex type, owning item, raw initial value and type string.
        /// Callers therefore always see the item's current state through the single cached
        /// instance.
        /// </summary>
        public ValueTypeDef ValueTypeDef
        {
            get
            {
                if (_valueTypeDef == null)
                {
                    _valueTypeDef = new ValueTypeDef();
                    _valueTypeDef.DenyAutoConvert = Config.DenyAutoConvert;
                }
                _valueTypeDef.ComplexTypeItem = ComplexType;
                _valueTypeDef.Inst = ItemInstance;
                _valueTypeDef.InitialValueString = InitialValueInternal;
                _valueTypeDef.ValueTypeString = ValueTypeString;
                return _valueTypeDef;
            }
        }

        /// <summary>
        /// Creates the presenter lazily when the item is an array, and disposes it and returns null
        /// once the item stops being one. The type string is pushed before the initial value, and
        /// the change handler is attached only after both. That way this seeding cannot loop back
        /// into ValueTypeString or Value.
        /// </summary>
        public ArrayPresenter Array
        {
            get
            {
                bool isarray = IsArray;
                if (_array == null)
                {
                    if (isarray)
                    {
                        _array = new ArrayPresenter(this);
                        SetArrayValueTypeString();
                        SetArrayInitialValue();
                        _array.PropertyChanged += _array_PropertyChanged;
                    }
                }
                else
                {
                    if (!isarray)
                        DisposeArray();
                }
                return _array;
            }
        }

        /// <summary>
        /// Unsubscribes before disposing, and is harmless when no presenter exists.
        /// </summary>
        private void DisposeArray()
        {
            if (_array != null)
            {
                _array.PropertyChanged -= _array_PropertyChanged;
                _array.Dispose();
            }
            _array = null;
        }

        /// <summary>
        /// Skipped while libraries refresh. Otherwise it tells bound views that the type, value,
        /// value string and override state may have changed, then re-seeds the presenter's initial
        /// value.
        /// </summary>
        public void OnValueChanged()
        {
            if (CommonSettings.IsLibrariesRefreshing)
                return;

            NotifyPropertyChanged("ValueTypeString");
            NotifyPropertyChanged("Value");
            NotifyPropertyChanged("ValueString");
            NotifyPropertyChanged("IsInitialValueOverriden");
            SetArrayInitialValue();
        }

        public event EventHandler TypeChanged;
        /// <summary>
        /// Like OnValueChanged, but also refreshes StandartValues. It asks the selection service to
        /// re-read properties lazily when this item is selected. TypeChanged is raised last, after
        /// the presenter has the new initial value.
        /// </summary>
        public void OnTypeChanged()
        {
            if (CommonSettings.IsLibrariesRefreshing)
                return;

            NotifyPropertyChanged("ValueTypeString");
            NotifyPropertyChanged("Value");
            NotifyPropertyChanged("ValueString");
            NotifyPropertyChanged("StandartValues");
            NotifyPropertyChanged("IsInitialValueOverriden");

            SelectionService srv = ItemInstance.ProjectInstance.GetService<SelectionService>();
            if (srv != null)
            {
                if (srv.CurrentSelection.Contains(base.ItemInstance))
                    srv.LazyNotifySelectedProperties();
            }

            SetArrayInitialValue();

            TypeChanged?.Invoke(this, new EventArgs());
        }

        [Category(" Общие")]
        [DisplayName("Начальное значение")]
        public object Value
        {
            // With DenyAutoConvert the raw stored string is returned as is. Otherwise ValueTypeDef
            // converts it according to the current type.
            get
            {
                if (Config.DenyAutoConvert)
                    return InitialValueInternal;
                return ValueTypeDef.InitialValue;
            }
            set
            {
                // Raw path: enum display text is turned back into its stored form, and an
                // unmatched enum value is stored as an empty string. Any other value, null
                // included, is stored unchanged.
                if (Config.DenyAutoConvert)
                {
                    if (IsEnum)
                    {
                        object locValue = ValueTypeDef.UnlocalizeEnum(value, this);
                        if (locValue == null)
                            value = "";
                        else
                            value = locValue.ToString();
                    }
                    ItemInstance.SetProperty(Config.ValueProperty, value);
                }
                else
                {
                    // Converting path: null resets the property to its default instead of storing
                    // null.
                    if (value == null)
                        ResetInitialValue();
                    else
                    {
                        // The value is assigned to the type definition first, and its normalized
                        // string is read back. For example, a number typed as text is stored in
                        // the definition's formatted form rather than as typed. _valueTypeDef is
                        // already set because the getter ran on the previous statement.
                        ValueTypeDef.InitialValue = value;

                        String val = _valueTypeDef.InitialValueString;
                        if (IsEnum)
                        {
                            object locValue = ValueTypeDef.UnlocalizeEnum(val, this);
                            if (locValue == null)
                                val = "";
                            else
                                val = locValue.ToString();
                        }
                        ItemInstance.SetProperty(Config.ValueProperty, val);
                    }
                }
            }
        }

        public object StringToValue(string value)
        {
            return ValueTypeDef.StringToValue(value);
        }

        /// <summary>
        /// Does nothing while a load default is being written or libraries refresh. Otherwise the
        /// walk is deferred through the UI service's LazyInvoke, so several value changes in a row
        /// can share one callback. Without a UI service nothing is scheduled.
        /// </summary>
        public void NotifyConnectedTargets()
        {
            if (_suspendNotify)
                return;
            if (CommonSettings.IsLibrariesRefreshing)
                return;

            IUIService uiService = SystemServices.Instance.GetService<IUIService>();
            uiService?.LazyInvoke(NotifyConnectedTargetsInCycle);
        }

        private void NotifyConnectedTargetsInCycle()
        {
            NotifyConnectedTargetsInCycle(null);
        }

        /// <summary>
        /// A null set starts a fresh walk. Recursive calls pass the same set, so every instance
        /// across the whole walk is processed at most once. After this item's own links, the
        /// dynamization redirect target is walked too if it differs, and then all examples of this
        /// item are notified.
        /// </summary>
        public void NotifyConnectedTargetsInCycle(HashSet<ItemInstance> cycleLinks = null)
        {
            ItemInstance instance = ItemInstance;
            if (cycleLinks == null)
                cycleLinks = new HashSet<ItemInstance>();
            InternalNotifyConnectedTargets(instance, cycleLinks);

            // надо сигнализировать об изменении значения примерам, которые берут значения под контролем нашей
            IDynamizationInterface di = instance.FindService<IDynamizationInterface>(true);
            if (di != null)
            {
                ItemInstance instance2 = di.RedirectCall(instance);
                if (instance != instance2)
                {
                    InternalNotifyConnectedTargets(instance2, cycleLinks);
                }
                di.NotifyAllExamples(instance);
            }
        }

        /// <summary>
        /// The visited check is what ends the recursion when input and output links form a cycle.
        /// The instance is updated through its own dynamization service. Each input linked to it is
        /// then followed to every unit it feeds, and each unit is updated and recursed into through
        /// its ValueTypeService with the shared set.
        /// </summary>
        private void InternalNotifyConnectedTargets(ItemInstance instance, HashSet<ItemInstance> cycleLinks)
        {
            if (CommonSettings.IsLibrariesRefreshing)
                return;
            if (cycleLinks.Contains(instance))
                return;
            cycleLinks.Add(instance);
            IDynamizationInterface d = instance.FindService<IDynamizationInterface>(true);
            if (d != null)
            {
                d.Update(instance, null);
            }
            // информируем все "входные" связи
            foreach (ItemInstance input in instance.FollowLink(SchemeLinks.InLink, LinkDirection.Forward))
            {
                if (input == null) continue;

                // каждый вход номер н может входить в несколько блоков
                foreach (ItemInstance unit in input.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward))
                {
                    if (unit == null) continue;

                    d = unit.FindService<IDynamizationInterface>(true);
                    if (d != null)
                    {
                        // Here the unit is passed as the second argument, whereas the item itself
                        // is passed as the first argument at the top of the method.
                        d.Update(null, unit);
                    }

                    ValueTypeService vs = unit.GetService<ValueTypeService>();
                    vs?.NotifyConnectedTargetsInCycle(cycleLinks);
                }
            }
        }

        /// <summary>
        /// Reading localizes enum values for display, falling back to the stored text when no
        /// localized form exists. Writing an empty string becomes Value = null, which resets the
        /// initial value in the converting path but stores null in the raw path.
        /// </summary>
        public string ValueString
        {
            get
            {
                string val = ValueTypeDef.GetValueString();
                if (IsEnum)
                {
                    object locValue = ValueTypeDef.LocalizeEnum(val, this);
                    if (locValue != null)
                        val = locValue.ToString();
                }
                return val;
            }
            set
            {
                if (value == "")
                    Value = null;
                else
                    Value = value;
            }
        }

        /// <summary>
        /// Returns null once the item is disposed, so callers must handle a missing value as well
        /// as an empty one.
        /// </summary>
        public string InitialValueInternal
        {
            get
            {
                return ItemInstance.Disposed ? null : ItemInstance.GetPropertyValue<string>(Config.ValueProperty);
            }
        }

        
        /// <summary>
        /// Always passes true as the second argument to GetValueStringST, differing only in whether
        /// an empty result is allowed.
        /// </summary>
        [Browsable(false)]
        public string GetValueString(bool allowEmpty = true)
        {
            return ValueTypeDef.GetValueStringST(allowEmpty, true);
        }

        /// <summary>
        /// Converts the value to the current type, turns a null result into an empty string, and
        /// formats it in the same ST form used by GetValueString.
        /// </summary>
        public string ConvertValue(object value)
        {
            object val = ValueTypeDef.ConvertValue(value);
            string str = val?.ToString() ?? "";
            return ValueTypeDef.GetValueStringST(str, true, true);
        }
        #endregion

        [Browsable(false)]
        public Type NetValueType
        {
            get { return ValueTypeDef.NetValueType; }
            // The .NET type is mapped to an ST type name. A type with no mapping throws
            // ArgumentException; a mapped one goes through the full ValueTypeString setter,
            // including the link update and change notifications.
            set
            {
                String strType = FromNetValueType(value);
                if (strType == null)
                    throw new ArgumentException("Невозможно использовать тип " + value.Name);
                ValueTypeString = strType;
            }
        }

        [Browsable(false)]
        public Type NetValueTypeForProperty
        {
            // Enum types are returned directly. String is returned when there is no data type,
            // when ExpressionValueParser says the data type needs parsing, or when the name
            // resolves to no .NET type. Only then is the resolved type returned.
            get
            {
                Type ret = GetNetValueType(this.ValueTypeString);
                if (ret != null && ret.IsEnum)
                    return ret;
                var dType = this.DataType;
                if (dType == null)
                    return typeof(String);
                if (ExpressionValueParser.NeedParseType(dType))
                    return typeof(String);
                if (ret == null)
                    return typeof(String);
                return ret;
            }
        }

        [Browsable(false)]
        public DataType DataType
        {
            // A null type string gives ANY. System types take precedence over elementary types of
            // the same name, and the elementary lookup may itself return null.
            get
            {
                if (ValueTypeString == null)
                    return ElementaryType.ANY;

                DataType dataType;
                if (SchemeRefNames.SystemTypes.AllTypes.TryGetValue(ValueTypeString, out dataType))
                    return dataType;

                ElementaryType eType = ElementaryType.GetITypeByName(ValueTypeString);
                return eType;
            }
        }

        /// <summary>
        /// Null or empty names give null. The ST mapping is tried first and TypeHlp second, so a
        /// name known to both resolves through the ST mapping.
        /// </summary>
        public static Type GetNetValueType(String typeName)
        {
            if (String.IsNullOrEmpty(typeName))
            {
                return null;
            }

            Type result = DataTypesHelper.STtoType(typeName);
            if (result != null)
                return result;
            result = TypeHlp.StringToType(typeName);
            if (result != null)
                return result;

            return null;
        }

        private static string FromNetValueType(Type netValueType)
        {
            return DataTypesHelper.TypeToST(netValueType);
        }

        #region Dimensions

        /// <summary>
        /// True only when the current type string is a key of the system types dictionary.
        /// </summary>
        [Browsable(false)]
        public bool IsSystemType
        {
            get { return ValueTypeString != null && SchemeRefNames.SystemTypes.AllTypes.ContainsKey(ValueTypeString); }
        }

        public ItemInstance ComplexType
        {
            // An item that is itself a data type is its own complex type. Otherwise the first
            // target of the configured type link is used, and there is none when no type link is
            // configured. The setter replaces the forward link through LinksManagementService.
            get
            {
                if (_itemInstance.ItemType.Is(SchemeTypes.BaseDataType))
                    return _itemInstance;
                if (Config.TypeLink == null)
                    return null;
                return _itemInstance.FollowLink(Config.TypeLink).FirstOrDefault();
            }
            set
            {
                ItemInstance.GetService<LinksManagementService>().SetLink(Config.TypeLink, value, LinkDirection.Forward);
            }
        }

        public ItemInstance ComplexSubType
        {
            // Unlike ComplexType, this always follows the type link, even for a data type item.
            // For an array type item it therefore yields the linked element type.
            get
            {
                return _itemInstance.FollowLink(Config.TypeLink).FirstOrDefault();
            }
        }

        public string ValueTypeStringST
        {
            get { return ValueTypeString; }
        }

        public string ValueTypeTranslited
        {
            // Plain type names are returned unchanged; only names taken from a complex type item
            // are transliterated.
            get
            {
                if (ComplexType == null)
                    return ValueTypeString;

                return Transliter.TransliteIdent(ValueTypeString);
            }
        }

        [DisplayName("Тип элемента массива")]
        public string SubTypeString
        {
            // Mirrors ValueTypeString but uses ComplexSubType. A linked item without a name yields
            // a fixed placeholder text instead of an empty string.
            get
            {
                string type = "";
                if (ComplexSubType == null)
                {
                    if (ItemInstance.Disposed)
                        return null;
                    if (Config.TypeProperty == null)
                        return DefaultElementaryType;
                    type = ItemInstance.GetPropertyValue<string>(Config.TypeProperty);
                    if (string.IsNullOrEmpty(type))
                        return DefaultElementaryType;
                }
                else
                {
                    type = CompilePOUHlp.GetItemName(ComplexSubType);
                    if (string.IsNullOrEmpty(type))
                        return "[нет типа]";
                }
                return type;
            }
        }

        [DisplayName("Тип значения")]
        public string ValueTypeString
        {
            // The stored type property is used when there is no complex type or the item is its
            // own type, falling back to LREAL when nothing is stored. A linked type contributes
            // its item name, with the same placeholder as SubTypeString when that name is empty.
            get
            {
                string type = "";
                if (ComplexType == null || ComplexType == ItemInstance)
                {
                    if (ItemInstance.Disposed)
                        return null;
                    if (Config.TypeProperty == null)
                        return DefaultElementaryType;
                    type = ItemInstance.GetPropertyValue<string>(Config.TypeProperty);
                    if (string.IsNullOrEmpty(type))
                        return DefaultElementaryType;
                }
                else
                {
                    type = CompilePOUHlp.GetItemName(ComplexType);
                    if (string.IsNullOrEmpty(type))
                        return "[нет типа]";
                }
                return type;
            }
            set
            {
                // Assigning the current type returns early, so no link transaction or notification
                // happens.
                if (value == ValueTypeString)
                    return;

                String newtype = value;
                // UpdateInheritance returning true means the name should be stored as text, unless
                // it was blanked as unknown. Returning false means the type is now carried by a
                // link, or the change was refused. In that case the stored initial value is reset,
                // since it belonged to the old type.
                if (UpdateInheritance(ref newtype))
                {
                    if (!string.IsNullOrEmpty(newtype))
                        ItemInstance.SetProperty(Config.TypeProperty, newtype);
                }
                else
                    ResetInitialValue();

                // The presenter is synced, then bound views are told Array may have changed. The
                // cached definition gets the new type string before OnTypeChanged re-seeds the
                // presenter's initial value.
                SetArrayValueTypeString();

                NotifyPropertyChanged("Array");
                ValueTypeDef.ValueTypeString = ValueTypeString;
                OnTypeChanged();
            }
        }

        public bool CanChangeValueType
        {
            // False for disposed items, for a read-only type property, and for items under a POU
            // declaration or alarm usage parent.
            get {
                if (ItemInstance.Disposed)
                    return false;

                if (ItemInstance.GetService<ItemPropertiesSetService>().IsReadOnly(Config.TypeProperty))
                    return false;

                // для полей типа и POU
                ItemInstance pou = ItemInstance.FindParent(new[] { SchemeTypes.POUDeclarationInObject, SchemeTypes.AlarmUsage }, false);
                if (pou != null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// False for disposed items and for a read-only value property.
        /// </summary>
        public bool CanChangeValue
        {
            get
            {
                if (ItemInstance.Disposed)
                    return false;

                if (ItemInstance.GetService<ItemPropertiesSetService>().IsReadOnly(Config.ValueProperty))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// The link list is copied to an array first because each DeleteLink call can change the
        /// list being enumerated.
        /// </summary>
        protected void RemoveAllTypeLink(ItemInstance inst, LinkType linktype)
        {
            List<ItemInstance> insts = inst.FollowLink(linktype);
            foreach (ItemInstance inst3 in insts.ToArray())
            {
                inst.ProjectInstance.DeleteLink(linktype, inst, inst3);
            }


        }

        /// <summary>
        /// Looks the name up in the project cache. If nothing matches, the part after the last dot
        /// is tried, so "Lib.Motor" falls back to "Motor". A single hit is returned even if its
        /// full name differs. Several hits return only the one whose FullName equals the name, or
        /// null. Without a cache the result is null.
        /// </summary>
        public ItemInstance FindDataType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            ProjectCacheService cache = ItemInstance.ProjectInstance.GetService<ProjectCacheService>();
            if (cache != null)
            {
                var insts = cache.FindByCachedName(name, CompilePOUHlp.AdaptST);

                if (insts.Count == 0)
                {
                    string[] arr = name.Split(new []{ '.' });

                    insts = cache.FindByCachedName(arr.Last(), CompilePOUHlp.AdaptST);
                }

                if (insts.Count == 0)
                    return null;
                if (insts.Count == 1)
                    return insts.First();
                if (insts.Count > 1)
                    return insts.FirstOrDefault(c => c.FullName == name);
            }
            return null;
        }
        /// <summary>
        /// Returns 0 for any name that is not an elementary type.
        /// </summary>
        public static uint TypeHash(string typeName)
        {
            var etStr = ElementaryType.GetITypeByName(typeName);
            if (etStr != null)
                return etStr.TypeHash;
            return 0;
        }
        /// <summary>
        /// Decides whether a new type is stored as text or as a link. Elementary names never link.
        /// With no existing link, no found data type and no array syntax, unknown names are blanked
        /// unless Type.GetType accepts them, and true is returned. An existing link to the same
        /// target returns true unchanged. A found type among the item's parents returns false
        /// without changes. Otherwise old links are removed and the new one is added inside one
        /// transaction.
        /// </summary>
        public bool UpdateInheritance(ref string newvalue)
        {
            bool result = true;

            ItemInstance instFound = FindDataType(newvalue);
            ElementaryType etStr = ElementaryType.GetITypeByName(newvalue);
            // запрещаем для базовых типов, указывать типы данных
            if (etStr != null)
                instFound = null;

            LinkInstance[] oldLinks = base.ItemInstance.Links.Where(c => c.LinkType == Config.TypeLink).ToArray();
            if (oldLinks.Length == 0 && instFound == null && !ArrayPresenter.IsArrayType(newvalue))
            {
                if (etStr == null)
                {
                    // The CLR lookup ignores case and returns null instead of throwing.
                    Type sysType = Type.GetType(newvalue, false, true);
                    if (sysType == null)
                        newvalue = "";
                }
                return result;
            }
            foreach (var instLink in oldLinks.ToArray())
            {
                if (ReferenceEquals(instLink.Target, instFound))
                    return result;
            }

            // Linking an item to one of its own parents as its type is refused here.
            if (base.ItemInstance.ParentsList.Contains(instFound))
            {
                return false;
            }

            // Removing the old link and adding the new one are grouped in one transaction, so one
            // undo step restores the previous type link.
            using (Transaction transaction = base.ItemInstance.ActionManager.CreateTransaction("Смена типа для элемента " + base.ItemInstance.DisplayName))
            {
                RemoveAllTypeLink(base.ItemInstance, Config.TypeLink);

                if (instFound != null)
                {
                    if (ProjectInstance.CanChangeLink(base.ItemInstance, instFound))
                    {
                        base.ProjectInstance.ManagementService.AddLink(Config.TypeLink, base.ItemInstance, instFound);
                    }
                    // Once a data type was found, the result is false whether or not CanChangeLink
                    // allowed the link, so the caller resets the value and does not store the
                    // name.
                    result = false;
                }
                transaction.Commit();
            }

            return result;
        }

        /// <summary>
        /// Resets the stored value to its default and pushes the resulting value into the
        /// presenter.
        /// </summary>
        public void ResetInitialValue()
        {
            ItemInstance.ResetProperty(Config.ValueProperty);
            SetArrayInitialValue();
        }

        /// <summary>
        /// Converts null to the .NET type resolved from the name, giving that type's default as
        /// defined by ConversionUtils.
        /// </summary>
        public static object GetDefaultValue(String SelectedType)
        {
            Type et = GetNetValueType(SelectedType);
            return ConversionUtils.Convert(null, et);
        }

        /// <summary>
        /// These three properties pass straight through to the current type definition, which
        /// ValueTypeDef refreshes on each read.
        /// </summary>
        public ObservableCollection<string> StandartValues
        {
            get
            {
                return ValueTypeDef.StandartValues;
            }
        }

        public ObservableCollection<string> UnlocalizedEnumStandartValues
        {
            get
            {
                return ValueTypeDef.UnlocalizedEnumStandartValues;
            }
        }

        public bool IsReadonlyStandartValues
        {
            get
            {
                return ValueTypeDef.IsReadonlyStandartValues;
            }
        }

        public object PropertiesObject
        {
            // A new wrapper object is built on every read.
            get { return new ValueServicePropertiesObject(this); }
        }

        /// <summary>
        /// Only the configured value and type property names get descriptors; any other name gives
        /// null.
        /// </summary>
        public PropertyDescriptor FindProperty(string name)
        {
            if (name == Config.ValueProperty.TypeName)
            {
                return new ValuePropertyDescriptor(this);
            }
            if (name == Config.TypeProperty.TypeName)
            {
                return new ValueTypePropertyDescriptor(this);
            }
            return null;
        }

        public bool UseValue
        {
            get
            {
                // No configured condition means the value is always used. A condition result of
                // null counts as false.
                if (Config.ValueCondition == null)
                    return true;

                bool? result = Config.ValueCondition.CheckItem(ItemInstance);
                return result == true;
            }
        }

        public bool IsArray
        {
            // True when the linked complex type is an Array item, or when the type string itself
            // has array syntax such as "ARRAY [0..9] OF INT".
            get
            {
                if (ComplexType?.ItemType.Is(SchemeTypes.Array) == true)
                    return true;

                string vt = ValueTypeString;
                if ((vt != null) && ArrayPresenter.IsArrayType(vt))
                    return true;

                return false;
            }
        }

        public bool InheritChildItems
        {
            // Only items whose complex type is a Struct inherit child items.
            get
            {
                if (ComplexType != null && ComplexType.ItemType.Is(SchemeTypes.Struct))
                    return true;

                return false;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        /// <summary>
        /// Resolves the type by its name through the string overload.
        /// </summary>
        public static Type GetNetValueType(TranslatorST.IType type)
        {
            return GetNetValueType(type.Name);
        }

        public Type UIValueEditor
        {
            // Uses the raw type link target, not ComplexType. An editor is resolved only when that
            // target is a data type with a non-empty Dialog property.
            get
            {
                if (_uiValueEditor == null)
                {
                    ItemInstance ct = ItemInstance.FollowLink(Config.TypeLink).FirstOrDefault();
                    if (ct != null)
                    {
                        if (ct.ItemType.Is(SchemeTypes.BaseDataType))
                        {
                            string editor = ct.GetPropertyValue<string>(CommonProperties.Dialog);
                            if (!string.IsNullOrEmpty(editor))
                                _uiValueEditor = TypesManager.Instance.ResolveType(editor);
                        }
                    }
                }
                return _uiValueEditor;
            }
        }

        public TypeConverterDef ValueConverter
        {
            // A converter named on the item overrides the configured one. If neither exists, or
            // the chosen one has no editor definitions, and a UI editor is known, a converter is
            // returned whose single EditorDef registers that editor as a UITypeEditor.
            get
            {
                string convItem = ItemInstance.GetPropertyValue<string>(SchemeProperties.VarValueConverter);
                var ret = string.IsNullOrEmpty(convItem) ? Config.ValueConverter : TypesManager.Instance.GetTypeConverter(convItem);
                if (ret == null || ret.EditorDefs == null)
                {
                    //если нет конвертера, то пытаемся условиться по типу данных
                    Type editor = UIValueEditor;
                    if (editor != null)
                    {
                        // A new TypeConverterDef is built rather than setting EditorDefs on ret,
                        // so the configured or registered converter object is left unchanged. Only
                        // its name and converter type are copied.
                        if (ret == null)
                            ret = new TypeConverterDef();
                        else
                            ret = new TypeConverterDef { Name = ret.Name, ConverterType = ret.ConverterType };

                        ret.EditorDefs = new List<EditorDef>(new[] { new EditorDef { BaseType = typeof(UITypeEditor), Type = editor } });
                    }
                }
                return ret;
            }
        }

        #endregion

        /// <summary>
        /// For items typed by an Array item, a change of a dimension's start or length, or an
        /// unspecified change (null property), rebuilds the presenter's type string.
        /// </summary>
        private void ItemInstance_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (ComplexType != null)
            {
                if (ComplexType.ItemType.Is(SchemeTypes.Array))
                {
                    if ((e.PropertyType == null) || (e.PropertyType == SchemeProperties.DimensionStart) || (e.PropertyType == SchemeProperties.DimensionLength))
                        SetArrayValueTypeString();
                }
            }
        }

        /// <summary>
        /// Link additions and removals on children of an array-typed item also rebuild the type
        /// string. They are skipped when IsRecordedActionInScope is true for the changed item.
        /// </summary>
        private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (!e.IsRecordedActionInScope(e.Item))
            {
                if (e.Action == NotifyItemLinkChangedAction.AddLink || e.Action == NotifyItemLinkChangedAction.RemovedLink)
                {
                    if (ComplexType != null)
                    {
                        if (ComplexType.ItemType.Is(SchemeTypes.Array))
                        {
                            SetArrayValueTypeString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a presenter. An array type item supplies its type text through
        /// GetArrayTypeString; any other item supplies its own type string. The flag keeps the
        /// presenter's resulting change event from being written back.
        /// </summary>
        internal void SetArrayValueTypeString()
        {
            if (_array == null)
                return;

            _ignoreArrayEvents = true;
            try
            {
                if (ComplexType != null && ComplexType.ItemType.Is(SchemeTypes.Array))
                    _array.ValueTypeString = GetArrayTypeString(ComplexType);
                else
                    _array.ValueTypeString = ValueTypeString;
            }
            finally
            {
                _ignoreArrayEvents = false;
            }
        }

        /// <summary>
        /// Builds ST array syntax from the dimension children. Dimensions (start 0, length 10) and
        /// (start 1, length 3) with element type INT give "ARRAY [0..9,1..3] OF INT". A negative
        /// start produces "*" for that dimension.
        /// </summary>
        public static string GetArrayTypeString(ItemInstance arrayTypeItem)
        {
            string arrayTypeString = "ARRAY [";
            string dimString = "";
            foreach (ItemInstance dimItem in arrayTypeItem.UngroupedChilds)
            {
                if (dimString != "")
                    dimString += ",";
                int startIndex = dimItem.GetPropertyValue<int>(SchemeProperties.DimensionStart);
                if (startIndex >= 0)
                {
                    int length = dimItem.GetPropertyValue<int>(SchemeProperties.DimensionLength);
                    dimString += string.Format("{0}..{1}", startIndex, length + startIndex - 1);
                }
                else
                {
                    dimString += "*";
                }
            }
            arrayTypeString += dimString + "] ";

            // subtype
            string subtype;
            // The element type comes from the array item's own service when it has one; otherwise
            // it comes from its SubTypeName property.
            ValueTypeService serv = arrayTypeItem.GetService<ValueTypeService>();
            if (serv != null)
            {
                subtype = serv.SubTypeString;
            }
            else
            {
                subtype = arrayTypeItem.GetPropertyValue<string>(CommonProperties.SubTypeName);
            }
            arrayTypeString += "OF " + subtype;
            return arrayTypeString;
        }

        private void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            // A null property type means any property may have changed. It runs OnTypeChanged,
            // which covers the value notifications too, but does not start the connected-target
            // walk.
            if (e.PropertyType == null || e.PropertyType == Config.TypeProperty)
            {
                OnTypeChanged();
            }
            else if (e.PropertyType == Config.ValueProperty)
            {
                OnValueChanged();
            }
            // Only an explicit change of the value property propagates to connected items.
            if (e.PropertyType == Config.ValueProperty)
            {
                NotifyConnectedTargets();
            }

            // For array-typed items, element type and initial value changes rebuild the type
            // string. Initial value changes, and unspecified ones, also re-seed the presenter's
            // value.
            if (e.PropertyType == null || e.PropertyType == CommonProperties.SubTypeName || e.PropertyType == SchemeProperties.InitialValue)
            {
                if (ComplexType != null)
                {
                    if (ComplexType.ItemType.Is(SchemeTypes.Array))
                    {
                        SetArrayValueTypeString();
                    }
                }
            }
            if (e.PropertyType == null || e.PropertyType == SchemeProperties.InitialValue)
            {
                if (ComplexType != null)
                {
                    if (ComplexType.ItemType.Is(SchemeTypes.Array))
                    {
                        SetArrayInitialValue();
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the current Value into the presenter, with the flag set so _array_PropertyChanged
        /// ignores the echo.
        /// </summary>
        private void SetArrayInitialValue()
        {
            if (_array == null)
                return;

            _ignoreArrayEvents = true;
            try
            {
                _array.InitialValue = Value;
            }
            finally
            {
                _ignoreArrayEvents = false;
            }
        }

        private void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // Adding or removing a forward type link is a type change.
            if (e.Action == NotifyItemLinkChangedAction.AddLink || e.Action == NotifyItemLinkChangedAction.RemovedLink)
            {
                if (e.LinkType == Config.TypeLink && e.Direction == LinkDirection.Forward)
                {
                    OnTypeChanged();
                }
            }
            // A newly owned child of an item typed by a separate Array item receives that array's
            // element type as its complex type. This is skipped when the add is part of a recorded
            // action in scope.
            if (e.Action == NotifyItemLinkChangedAction.AddLink
                && e.LinkType == CommonLinks.Own 
                && e.Direction == LinkDirection.Forward
                && !e.IsRecordedActionInScope(e.Item))
            {
                // устанавливаем для вложенного элемента структуры или массива "старый" тип
                ItemInstance complexType1 = this.ComplexType;
                if (complexType1 != null && complexType1 != base.ItemInstance && complexType1.ItemType.Is(SchemeTypes.Array))
                {
                    ItemInstance subComplexType = complexType1.GetService<ValueTypeService>().ComplexSubType;
                    if (subComplexType != null)
                    {
                        var ts = e.OtherItem.GetService<ValueTypeService>();
                        ts.ComplexType = subComplexType;
                    }
                }
            }
        }

        /// <summary>
        /// Writes presenter edits back into the item, ignoring events caused by this service's own
        /// pushes. For an array type string both the type text and the value are written back. For
        /// an item that is itself an Array type only the value is written; a null value resets it
        /// and any other value is stored as text.
        /// </summary>
        private void _array_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_ignoreArrayEvents)
                return;
            if (_array == null)
                return;
            try
            {

                if (ArrayPresenter.IsArrayType(ValueTypeString))
                {
                    if (e.PropertyName == "ValueTypeString")
                        ValueTypeString = _array.ValueTypeString;
                    else if (e.PropertyName == "InitialValue")
                    {
                        if (_array.InitialValue == null)
                            Value = null;
                        else
                            Value = _array.InitialValue.ToString();
                    }
                }
                else if (base.ItemInstance.ItemType.Is(SchemeTypes.Array))
                {
                    // наша переменная берет ссылочный тип как для элеменрарного
                    if (e.PropertyName == "InitialValue")
                    {
                        if (_array.InitialValue == null)
                            Value = null;
                        else
                            Value = _array.InitialValue.ToString();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Detaches the property and link handlers from the item and drops all PropertyChanged
        /// subscribers.
        /// </summary>
        public void Dispose()
        {
            ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
            ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
            ItemInstance.ChildItemLinkChanged -= ItemInstance_ChildItemLinkChanged;
            ItemInstance.ChildItemPropertyChanged -= ItemInstance_ChildItemPropertyChanged;
            PropertyChanged = null;
        }

        /// <summary>
        /// A generic elementary type is replaced by its default specific type through the
        /// ValueTypeString setter, which runs the full link update and notification path.
        /// Non-generic or non-elementary types are left unchanged.
        /// </summary>
        public void ConvertGenericValueTypeToSpecific()
        {
            ElementaryType et = ValueTypeDef.IType as ElementaryType;
            if (et != null && et.IsGenericType)
            {
                ElementaryType newType = ElementaryType.GetDefaultSpecificType(et);
                if (newType != null)
                    ValueTypeString = newType.Name;
            }
        }

        /// <summary>
        /// Replaces any presenter with one parsed from the given array text. Dimensions are
        /// collected as (start, start + length) pairs, so [0..9] gives (0, 10). The handler is
        /// attached only after the type property is written, and the cached form is then synced
        /// with those pairs.
        /// </summary>
        public void CreateArrayType(string arrayType)
        {
            DisposeArray();
            _array = new ArrayPresenter(this);
            _array.ValueTypeString = arrayType;

            string tn = _array.ArrayType;
            var dims = _array.ArrayDimensions.Select(v => new KeyValuePair<long, long>(v.StartIndex, v.Length + v.StartIndex)).ToList();

            if (UpdateInheritance(ref tn) && !string.IsNullOrEmpty(tn))
                ItemInstance.SetProperty(Config.TypeProperty, tn);

            _array.PropertyChanged += _array_PropertyChanged;

            BaseCachedFormService.SyncArrayTypeByString(ItemInstance, dims);
        }

        public bool IsReadOnly
        {
            // Array fields are always editable. Items typed by a separate Array item are editable
            // only when that array's VarExpandValue flag is set. All other items are read-only.
            get
            {
                if (base.ItemInstance.ItemType.Is(SchemeTypes.ArrayField))
                    return false;

                ItemInstance complexType1 = this.ComplexType;
                if (complexType1 != null && complexType1 != base.ItemInstance && complexType1.ItemType.Is(SchemeTypes.Array))
                {
                    bool expanded = complexType1.GetPropertyValue<bool>(SchemeProperties.VarExpandValue);
                    return !expanded;
                }
                return true;
            }
        }

        public bool IsType
        {
            get { return base.ItemInstance.ItemType.Is(SchemeTypes.BaseDataType); }
        }

        public bool IsEnum
        {
            get
            {
                // Uses exact type equality with Enum, so types derived from Enum do not count.
                var complextype = this.ComplexType;
                if (complextype != null && complextype.ItemType == SchemeTypes.Enum)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Does nothing if either item is null. A linked complex type is copied as a link;
        /// otherwise the source's type string is assigned through the target's setter.
        /// </summary>
        public static void CopyValueType(ItemInstance source, ItemInstance target)
        {
            if (source == null || target == null)
                return;

            var sourceService = source.GetService<ValueTypeService>();
            var targetService = target.GetService<ValueTypeService>();

            if (sourceService.ComplexType != null)
                targetService.ComplexType = sourceService.ComplexType;
            else
                targetService.ValueTypeString = sourceService.ValueTypeString;
        }

        /// <summary>
        /// Maps a .NET type to a child of dataTypes by reference name. byte, ushort and uint map to
        /// the DWORD entry. sbyte, short, int and char map to DINT. long, ulong and decimal map to
        /// LINT. float and double map to LREAL. string, bool and DateTime each have their own
        /// entry. Any other type, or a missing child, gives null.
        /// </summary>
        public static ItemInstance GetSystemParamType(ItemInstance dataTypes, Type type)
        {
            if (type == typeof(byte))
                return dataTypes.FindChildsByRefName("SYSTEM_DWORD_PARAM").FirstOrDefault();
            if (type == typeof(sbyte))
                return dataTypes.FindChildsByRefName("SYSTEM_DINT_PARAM").FirstOrDefault();
            if (type == typeof(short))
                return dataTypes.FindChildsByRefName("SYSTEM_DINT_PARAM").FirstOrDefault();
            if (type == typeof(ushort))
                return dataTypes.FindChildsByRefName("SYSTEM_DWORD_PARAM").FirstOrDefault();
            if (type == typeof(int))
                return dataTypes.FindChildsByRefName("SYSTEM_DINT_PARAM").FirstOrDefault();
            if (type == typeof(uint))
                return dataTypes.FindChildsByRefName("SYSTEM_DWORD_PARAM").FirstOrDefault();
            if (type == typeof(long))
                return dataTypes.FindChildsByRefName("SYSTEM_LINT_PARAM").FirstOrDefault();
            if (type == typeof(ulong))
                return dataTypes.FindChildsByRefName("SYSTEM_LINT_PARAM").FirstOrDefault();
            if (type == typeof(float))
                return dataTypes.FindChildsByRefName("SYSTEM_LREAL_PARAM").FirstOrDefault();
            if (type == typeof(double))
                return dataTypes.FindChildsByRefName("SYSTEM_LREAL_PARAM").FirstOrDefault();
            if (type == typeof(decimal))
                return dataTypes.FindChildsByRefName("SYSTEM_LINT_PARAM").FirstOrDefault();
            if (type == typeof(char))
                return dataTypes.FindChildsByRefName("SYSTEM_DINT_PARAM").FirstOrDefault();
            if (type == typeof(string))
                return dataTypes.FindChildsByRefName("SYSTEM_STRING_PARAM").FirstOrDefault();
            if (type == typeof(bool))
                return dataTypes.FindChildsByRefName("SYSTEM_BOOL_PARAM").FirstOrDefault();
            if (type == typeof(DateTime))
                return dataTypes.FindChildsByRefName("SYSTEM_DT_PARAM").FirstOrDefault();

            return null;
        }
    }
}
