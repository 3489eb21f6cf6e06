/*
 * Exposes the live debug value of a scheme item to bound UI. The item's own subscription is built
 * lazily; a reference item borrows the subscription of its value item, and configured read or
 * write child items can replace it. Reading prefers the read subscription and writing prefers the
 * write one. Subscription changes become PropertyChanged notifications that are also forwarded to
 * items referencing this one, while formatted-value resets climb to parent items. Project stop,
 * unload, controller stop, configuration download and item delete or type change drop the cached
 * subscription and related services so the next getter rebuilds them. Array values are parsed into
 * an ArrayPresenter, and edits in it are written back. Static helpers compute the ST path used to
 * subscribe.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using System.Windows;
using System.Collections.Generic;
using AlvaVio.Library;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.CompileService;
using SelbeLia.Types;
using TranslatorST;
using TranslatorST.DataTypes;

namespace SelbeLia.Controllers.RT.Services
{
    /// <summary>
    /// Сервис для отладки переменных на уровне работы с данными.
    /// </summary>
    [DisplayName("Сервис текущих значений RT")]
    [ServiceDefinition(typeof(ItemDebugServiceConfig), LoadConditions = ServiceLoadConditions.Debug)]
    public class ItemDebugService : ItemService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Cached subscription for this item itself, created on first access to Subscription and
        /// cleared again by ResetSession.
        /// </summary>
        private Services.ItemDebug.ItemDebugSubscription _subscription;
        internal ItemDebug.ItemDebugSubscription Subscription
        {
            get
            {
                if (_subscription == null)
                {
                    // With no path argument, GetSubscription subscribes to the item directly
                    // unless it is a parameter inside a wrapped function; the handler attached
                    // next is removed in ResetSession before the subscription is disposed.
                    _subscription = GetSubscription(ItemInstance);
                    // подписать на изменения для нотификации формы
                    _subscription.PropertyChanged += _subscription_PropertyChanged;
                }
                return _subscription;
            }
        }

        /// <summary>
        /// Uses the same read-then-write fallback as the other getters; it is re-notified when the
        /// project stops so bindings pick up the rebuilt subscription.
        /// </summary>
        public ItemDebug.ItemDebugSubscription SubscriptionRW
        {
            get { return ReadSubscription ?? WriteSubscription; }
        }

        /// <summary>
        /// A new Value refreshes raw value, quality and array parsing; a FormattedValue change
        /// drops locally typed text; an IsBlocked change only re-raises IsBlocked.
        /// </summary>
        void _subscription_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ItemDebug.ItemDebugSubscription.Value))
            {
                // Each of these names also reaches items referencing this one, because
                // NotifyPropertyChanged forwards them.
                NotifyPropertyChanged("PinValue");
                NotifyPropertyChanged(nameof(Value));
                NotifyPropertyChanged(nameof(IsGood));
                FireValueChanged();
            }
            if (e.PropertyName == nameof(ItemDebug.ItemDebugSubscription.FormattedValue))
            {
                UpdateFormattedValue();
            }
            if (e.PropertyName == nameof(ItemDebug.ItemDebugSubscription.IsBlocked))
            {
                FireBlockedChanged();
            }
        }

        /// <summary>
        /// Both FixValues/UnFixValues and SetTrue/SetFalse availability depend on this being true.
        /// </summary>
        public bool CanShowValue
        {
            get
            {
                var projService = ItemInstance.FindService<Services.ProjectManager.ProjectManagerService>(true);
                // A missing project manager service or a stopped project hides the value, even if
                // a subscription still exists.
                if (projService == null || projService.ProjectMode == ProjectModes.Stop)
                    return false;

                var subscription = ReadSubscription ?? WriteSubscription;
                if (subscription == null)
                    return false;

                return subscription.CanShowValue;
            }
        }

        /// <summary>
        /// Значение тэга
        /// </summary>
        public object Value
        {
            get
            {
                // Reading prefers the read subscription and falls back to the write one;
                // WriteValue uses the opposite order.
                var subscription = ReadSubscription ?? WriteSubscription;
                if (subscription == null)
                    return null;
                return subscription.Value;
            }
            set
            {
                // Passing the current IsBlocked keeps the block state unchanged, unlike the
                // FormattedValue setter, which always blocks.
                WriteValue(value, IsBlocked);
            }
        }

        /// <summary>
        /// Text the user just typed; while it is non-null, it masks the subscription's text in both
        /// FormattedValue and FullFormattedValue until ResetFormattedValue clears it.
        /// </summary>
        private string _formattedValue;
        /// <summary>
        /// Отформатированное под выбранный формат значение тэга
        /// </summary>
        public string FormattedValue
        {
            get
            {
                if (_formattedValue != null)
                    return _formattedValue;
                var subscription = ReadSubscription ?? WriteSubscription;
                // With no subscription the getter returns an empty string rather than null.
                if (subscription == null)
                    return "";
                return subscription.FormattedValue;
            }
            set
            {
                // Compares against the getter, so entering the text already shown, whether cached
                // or from the subscription, writes nothing.
                if (FormattedValue != value)
                {
                    string _prevValue = _formattedValue;
                    try
                    {
                        // Stored before the write so the typed text is shown at once.
                        _formattedValue = value;

                        // сбросить изменения через 3 секунды
                        var ui = SystemServices.Instance.GetService<IUIService>();
                        // Without a UI service no reset is scheduled, and the typed text stays
                        // until something else calls ResetFormattedValue.
                        if (ui != null)
                            ui.LazyInvoke(ResetFormattedValue, 3000);

                        bool prev = IsBlocked;
                        // Text writes always pass true, so a value entered as text ends up
                        // blocked.
                        WriteValue(value, true);
                    }
                    catch (Exception exception)
                    {
                        // On failure the item name, attempted text and previous text are traced,
                        // the cached text is restored and the exception is rethrown to the caller.
                        TimedTrace.WriteException(false, exception, new object[] { ItemInstance.FullNameWithId, _formattedValue, _prevValue });
                        _formattedValue = _prevValue;
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same lookup as FormattedValue but falls through to the subscription's
        /// FullFormattedValue.
        /// </summary>
        public string FullFormattedValue
        {
            get
            {
                if (_formattedValue != null)
                    return _formattedValue;
                var subscription = ReadSubscription ?? WriteSubscription;
                if (subscription == null)
                    return "";
                return subscription.FullFormattedValue;
            }
        }

        /// <summary>
        /// Признак хорошего качества значения тэга
        /// </summary>
        public bool IsGood
        {
            get
            {
                var subscription = ReadSubscription ?? WriteSubscription;
                // With no subscription the value counts as bad quality.
                if (subscription == null)
                    return false;
                return subscription.IsGood;
            }
        }

        /// <summary>
        /// Используется для обновления форматированного значения на форме
        /// </summary>
        public void UpdateFormattedValue()
        {
            // Clears typed text here and up the parent chain, then re-raises text, quality and
            // array parsing so bindings read fresh data from the subscription.
            ResetFormattedValue();
            NotifyPropertyChanged(nameof(FormattedValue));
            NotifyPropertyChanged(nameof(FullFormattedValue));
            NotifyPropertyChanged(nameof(IsGood));
            FireValueChanged();
        }

        /// <summary>
        /// Each parent's UpdateFormattedValue calls its own ResetFormattedValue, so the refresh
        /// climbs the whole ancestor chain and every composite parent rebuilds its text from
        /// changed children.
        /// </summary>
        private void ResetFormattedValue()
        {
            // используется для того чтобы получить в геттере актуальное форматированное значение без сохраненного
            _formattedValue = null;
            foreach (var parentItem in ItemInstance.ParentsList)
            {
                var itemDebugService = parentItem.GetService<ItemDebugService>();
                if (itemDebugService != null)
                    itemDebugService.UpdateFormattedValue();
            }
        }

        /// <summary>
        /// Записать значение в регистр
        /// </summary>
        /// <param name="value">Значение формат которого используется в свойстве Format у тэга или является плоским (для типов WORD, LREAL и т.п.)</param>
        /// <param name="isBlocked">true - значение будет записано и изменения не будут получены, если false - то значение будет записано, затем заблокировано и будут получены новые данные</param>
        public bool WriteValue(object value, bool isBlocked)
        {
            // Writing prefers the write subscription and falls back to the read one; it returns
            // false when neither resolves.
            var w = WriteSubscription ?? ReadSubscription;
            if (w == null)
                return false;

            var result = w.WriteValue(value, isBlocked);

            // IsBlocked is raised only after a successful write, because the write can change the
            // block state.
            if (result)
                NotifyPropertyChanged(nameof(IsBlocked));

            return result;
        }

        public bool IsBlocked
        {
            get
            {
                // Block state is taken from the write-side subscription first, matching
                // WriteValue.
                var w = WriteSubscription ?? ReadSubscription;
                if (w == null)
                    return false;

                return w.IsBlocked;
            }
            set
            {
                // Changing the flag rewrites the current Value with the new flag, so fixing and
                // unfixing go through the same write path.
                WriteValue(Value, value);
            }
        }

        /// <summary>
        /// Only a non-null lookup result is cached, so a missing ValueTypeService is looked up
        /// again on every access.
        /// </summary>
        private ValueTypeService _valueTypeService;
        private ValueTypeService ValueTypeService
        {
            get
            {
                if (_valueTypeService == null)
                {
                    _valueTypeService = ItemInstance.GetService<ValueTypeService>();
                }
                return _valueTypeService;
            }
        }


        /// <summary>
        /// Возвращает подписку по пути
        /// </summary>
        public static ItemDebug.ItemDebugSubscription GetSubscription(ItemInstance inst, string Path = null, ItemInstance contextItem = null, string contextPath = null)
        {
            // For parameters inside wrapped functions, Path and the context arguments are ignored;
            // the subscription goes through the enclosing type or object declaration, using the
            // path from GetSubscriptionPath.
            if (ItemTypeChecker.IsParamInWrappedFunc(inst))
            {
                var parentPou = CompileHelper.FindParentTypeOrObjectDeclaration(inst);
                var path = GetSubscriptionPath(inst);
                return new ItemDebug.ItemDebugSubscription(parentPou, path, inst);
            }

            // With no path, the item itself is subscribed.
            if (string.IsNullOrEmpty(Path))
                return new ItemDebug.ItemDebugSubscription(inst, (string)null, inst);

            IType type = null;
            // The paths "@X" and "@T" force BOOL and TIME types; any other path leaves type null
            // for the subscription to decide.
            if (Path == "@X")
                type = ElementaryType.BOOL;
            if (Path == "@T")
                type = ElementaryType.TIME;

            ItemInstance topItem;
            string path2;
            // Example: if ToST returns Motor and Path is Speed, path2 is "Motor.Speed" under the
            // parent declaration; with a contextItem and contextPath "Drive", it is
            // "Motor.Drive.Speed" under contextItem.
            if (contextItem == null)
            {
                topItem = CompileHelper.FindParentTypeOrObjectDeclaration(inst);
                path2 = inst.UngroupedName.ToST() + "." + Path;
            }
            else
            {
                topItem = contextItem;
                if (!string.IsNullOrEmpty(contextPath))
                    path2 = inst.UngroupedName.ToST() + "." + contextPath + "." + Path;
                else
                    path2 = inst.UngroupedName.ToST() + "." + Path;
            }

            return new ItemDebug.ItemDebugSubscription(topItem, path2, type);
        }

        /// <summary>
        /// Сброс подписки и нотификация об этом интерфейса
        /// </summary>
        private void ResetSession()
        {
            // Detaches from related services and disposes the own subscription, so the lazy
            // getters rebuild everything on next access.
            lock (this)
            {
                if (_readService != null)
                {
                    _readService.PropertyChanged -= RelatedServicePropertyChanged;
                    _readService = null;
                }
                if (_writeService != null)
                {
                    _writeService.PropertyChanged -= RelatedServicePropertyChanged;
                    _writeService = null;
                }

                if (_subscription != null)
                {
                    // The handler is removed first; then the subscription is disposed and the
                    // field cleared, so Subscription creates a fresh one.
                    _subscription.PropertyChanged -= _subscription_PropertyChanged;
                    _subscription.Dispose();
                    _subscription = null;
                }
            }
        }

        /// <summary>
        /// Возвращает признак того, могут ли быть выполнены команды для сервиса
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // Fixing is offered only while unblocked and unfixing only while blocked, and both
            // need a showable value; SetTrue and SetFalse need only CanShowValue.
            switch (command)
            {
                case "FixValues":
                    if (CanShowValue)
                        return !IsBlocked;
                    return false;
                case "UnFixValues":
                    if (CanShowValue)
                        return IsBlocked;
                    return false;
                case "SetTrue":
                case "SetFalse":
                    return CanShowValue;
                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }
        }
        /// <summary>
        /// Выполняет указанную команду
        /// </summary>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "FixValues":
                    // The IsBlocked setter rewrites the current value with the new flag.
                    IsBlocked = true;
                    return true;
                case "UnFixValues":
                    IsBlocked = false;
                    return true;
                case "SetTrue":
                    // The current value is blocked first; the text setter then writes "True" or
                    // "False", which is also blocked.
                    IsBlocked = true;
                    FormattedValue = "True";
                    return true;
                case "SetFalse":
                    IsBlocked = true;
                    FormattedValue = "False";
                    return true;
                default:
                    return base.ExecuteCommand(command, commandParameter);
            }
        }

        protected override void OnInstanceAttached()
        {
            // Both handlers attached here are detached in Dispose.
            base.OnInstanceAttached();
            // With no ProjectInstance, project events are not observed and only item changes reset
            // the session.
            if (ItemInstance.ProjectInstance != null)
                ItemInstance.ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
            ItemInstance.ItemChanged += ItemInstance_ItemChanged;
        }

        private void ItemInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            // Removing the item or changing its type invalidates the path the subscription was
            // built on.
            if (e.Action == NotifyItemChangedAction.BeforeDelete ||
                e.Action == NotifyItemChangedAction.TypeChanged)
            {
                ResetSession();
            }
        }

        private void ProjectInstance_ProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            // Only these four actions reset the session; any other project action is ignored.
            if (e.Action == NotifyProjectAction.ConfigurationDownloaded || e.Action == NotifyProjectAction.Unload || e.Action == NotifyProjectAction.Stop || e.Action == NotifyProjectAction.ControllerStopped)
            {
                try
                {
                    ResetSession();
                    // On ConfigurationDownloaded the session is only dropped. Stop and unload also refresh
                    // every bound property so no stale value stays shown.
                    if (e.Action != NotifyProjectAction.ConfigurationDownloaded)
                    {
                        NotifyPropertyChanged("PinValue");
                        NotifyPropertyChanged(nameof(Value));
                        ResetFormattedValue();
                        NotifyPropertyChanged(nameof(FormattedValue));
                        NotifyPropertyChanged(nameof(FullFormattedValue));
                        NotifyPropertyChanged(nameof(IsGood));
                        // ControllerStopped (the driver stopped) skips array parsing.
                        FireValueChanged(stopDriver: e.Action == NotifyProjectAction.ControllerStopped);
                        NotifyPropertyChanged(nameof(SubscriptionRW));
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions are traced with the item and are not rethrown to whoever raised
                    // the project event.
                    TimedTrace.WriteException(exception, new object[] { ItemInstance });
                }
            }
        }

        private void FireValueChanged(bool stopDriver = false)
        {
            // A stopped driver or a disposed item skips array parsing; nothing else happens here.
            if (stopDriver || ItemInstance.Disposed) return;

            ParseArrayValues();
        }

        /// <summary>
        /// Reentrancy flag shared by ParseArrayValues and Array_PropertyChanged. Parsing raises the
        /// presenter's Value change, which must not be written back, and a write-back must not
        /// trigger a reparse.
        /// </summary>
        private bool internalchange = false;
        /// <summary>
        /// Presenter currently hooked; it is re-read from ValueTypeService on each parse.
        /// </summary>
        private ArrayPresenter _arrayPresenter = null;

        private void ParseArrayValues()
        {
            if (internalchange)
                return;
            try
            {
                internalchange = true;
                var vts = ValueTypeService;
                if (vts != null && vts.Array != null)
                {
                    // Unhooking before hooking keeps exactly one handler, even when vts.Array
                    // returns the same instance as before.
                    if (_arrayPresenter != null)
                        _arrayPresenter.PropertyChanged -= Array_PropertyChanged;
                    _arrayPresenter = vts.Array;
                    _arrayPresenter.PropertyChanged += Array_PropertyChanged;
                    // Uses the _subscription field directly, so parsing happens only once the
                    // item's own subscription exists, and this code never creates it.
                    if (_subscription != null)
                        _arrayPresenter.ParseArrayValues(_subscription.RawValue);
                }
            }
            finally
            {
                internalchange = false;
            }
        }

        private void Array_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes of the presenter are written back to the item.
            if (e.PropertyName == nameof(_arrayPresenter.Value) && _arrayPresenter != null)
            {
                if (internalchange)
                    return;
                try
                {
                    internalchange = true;
                    var elementType = _arrayPresenter.GetArrayElementDef();
                    // Each element adds its entry under an int key; the whole dictionary is
                    // written in one call with the current block state.
                    var ret = new Dictionary<int, object>();
                    foreach (var arrElem in _arrayPresenter.ArrayValues)
                    {
                        arrElem.AddValueToWriteDict(ret, elementType);
                    }
                    WriteValue(ret, IsBlocked);
                }
                finally
                {
                    internalchange = false;
                }
            }
        }

        private void FireBlockedChanged()
        {
            NotifyPropertyChanged(nameof(IsBlocked));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event locally, then recursively on every item RefHelper returns as
        /// referencing this one, so reference items' bindings follow the target.
        /// </summary>
        public void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            var refItems = RefHelper.GetRefItems(ItemInstance);
            foreach (var itemInstance in refItems)
            {
                var service = itemInstance.GetService<ItemDebugService>();
                if (service != null)
                    service.NotifyPropertyChanged(name);
            }
        }

        /// <summary>
        /// Detaches the project and item handlers and the array presenter, then drops the session;
        /// the instance is not reused afterwards.
        /// </summary>
        public void Dispose()
        {
            if (ItemInstance.ProjectInstance != null)
                ItemInstance.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
            ItemInstance.ItemChanged -= ItemInstance_ItemChanged;

            if (_arrayPresenter != null)
            {
                _arrayPresenter.PropertyChanged -= Array_PropertyChanged;
                _arrayPresenter = null;
            }

            ResetSession();
        }

        private ItemDebugServiceConfig Config
        {
            // ReadItemPath and WriteItemPath come from this cast of the service configuration.
            get { return (ItemDebugServiceConfig)ServiceConfig; }
        }

        private static ItemDebugService GetServiceForItem(ItemInstance item)
        {
            // A null item yields null, so unresolved children or value items simply give no
            // service.
            if (item == null)
                return null;
            return item.GetService<ItemDebugService>();
        }

        /// <summary>
        /// Debug service of the child named by ReadItemPath, resolved once and cleared by
        /// ResetSession.
        /// </summary>
        private ItemDebugService _readService;
        /// <summary>
        /// Подписка поточки чтения
        /// </summary>
        private ItemDebug.ItemDebugSubscription ReadSubscription
        {
            get
            {
                // A reference item takes the read subscription from its value item's service; that
                // service repeats the same lookup.
                if (RefHelper.IsRefItem(ItemInstance))
                {
                    // из ссылки
                    var service = GetServiceForItem(RefHelper.GetValueItem(ItemInstance));
                    return service != null ? service.ReadSubscription : null;
                }

                // With no ReadItemPath, the item's own subscription is read.
                if (string.IsNullOrEmpty(Config.ReadItemPath))
                    return Subscription;

                // If the child is not found, null is returned and the lookup is retried on the
                // next access.
                if (_readService == null)
                {
                    // инициализируем поточку чтения
                    _readService = GetServiceForItem(ItemInstance.FindChildByRefName(Config.ReadItemPath));
                    if (_readService == null)
                        return null;
                    // The child's notifications are re-raised as this service's own, so a form
                    // bound here updates when the child's value changes.
                    _readService.PropertyChanged += RelatedServicePropertyChanged;
                }
                return _readService.Subscription;
            }
        }

        internal void RelatedServicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Debug service of the child named by WriteItemPath, handled like _readService.
        /// </summary>
        private ItemDebugService _writeService;
        /// <summary>
        /// Подписка поточки записи
        /// </summary>
        private ItemDebug.ItemDebugSubscription WriteSubscription
        {
            get
            {
                if (RefHelper.IsRefItem(ItemInstance))
                {
                    // из ссылки
                    var service = GetServiceForItem(RefHelper.GetValueItem(ItemInstance));
                    return service != null ? service.WriteSubscription : null;
                }

                // With no WriteItemPath, the item's own subscription is written.
                if (string.IsNullOrEmpty(Config.WriteItemPath))
                    return Subscription;

                if (_writeService == null)
                {
                    // инициализируем поточку записи
                    _writeService = GetServiceForItem(ItemInstance.FindChildByRefName(Config.WriteItemPath));
                    // An unresolved write child returns null, so WriteValue falls back to the read
                    // subscription.
                    if (_writeService == null)
                        return null;
                    _writeService.PropertyChanged += RelatedServicePropertyChanged;
                }
                return _writeService.Subscription;
            }
        }

        /// <summary>
        /// Builds the ST variable path: for a reference item, from its value item and that item's
        /// grandparent POU declaration; otherwise, from GetVarName. Parameters in wrapped functions
        /// are then adjusted; a null item gives null.
        /// </summary>
        public static string GetSubscriptionPath(ItemInstance itemInstance)
        {
            string path = null;
            if (itemInstance == null)
                return null;
            if (RefHelper.IsRefItem(itemInstance))
            {
                // из ссылки
                var valueItem = RefHelper.GetValueItem(itemInstance);
                if (valueItem != null)
                {
                    var parentPou = valueItem.Parent.Parent;
                    // The grandparent is checked because a POU declaration holds variables one
                    // grouping level down.
                    if (parentPou.ItemType.Is(SchemeTypes.POUDeclaration))
                    {
                        var service = parentPou.GetService<POUDeclarationService>();
                        bool isExtern = ItemTypeChecker.IsExternalPOU(service.POUType);
                        // External POUs use ".@" instead of "."; for POU P and variable X this
                        // gives "P.@X" rather than "P.X", assuming ToST keeps both names.
                        if (isExtern)
                        {
                            path = parentPou.UngroupedName.ToST() + ".@" + valueItem.UngroupedName.ToST();
                        }
                        else
                        {
                            path = parentPou.UngroupedName.ToST() + "." + valueItem.UngroupedName.ToST();
                        }
                    }
                    else
                    {
                        // A value item outside a POU declaration uses its bare name.
                        path = valueItem.UngroupedName.ToST();
                    }
                }
            }
            else
            {
                path = GetVarName(itemInstance);
            }

            if (ItemTypeChecker.IsParamInWrappedFunc(itemInstance))
            {
                ItemInstance pou;
                bool generateVarWrap = NeedToGenerateVarWrap(itemInstance, out pou);
                // The "Result" parameter is replaced by the function's display name, taken from
                // the usage's POUType or else from the nearest POUType parent.
                if (itemInstance.RefName == "Result")
                {
                    var func = pou != null ? pou.GetService<POUUsageService>().POUType : itemInstance.FindParent(SchemeTypes.POUType);
                    if (func != null)
                        path = func.DisplayName.ToST();
                }
                // Without a generated wrap, the path is prefixed by the usage name and Id; usage
                // Add with Id 7 and variable X gives "Add_7.X".
                if (!generateVarWrap && pou != null)
                {
                    var prefix = pou.DisplayName.ToST() + "_" + pou.Id;
                    path = prefix + "." + path;
                }
            }

            return path;
        }

        public static string GetVarName(ItemInstance itemInstance)
        {
            ItemInstance pou;
            // Wrapped variables get a temporary name generated for the POU usage; others keep
            // their own name in ST form.
            if (NeedToGenerateVarWrap(itemInstance, out pou))
            {
                return CompilePOUHlp.GetTempVarName(pou, itemInstance);
            }
            else
            {
                return itemInstance.UngroupedName.ToST();
            }
        }

        /// <summary>
        /// A wrap is needed for an "En" parameter, for any variable of a function usage, and for
        /// Input parameters of an FB usage. pou is set to the nearest POU usage even when the
        /// result is false.
        /// </summary>
        private static bool NeedToGenerateVarWrap(ItemInstance itemInstance, out ItemInstance pou)
        {
            bool isFunction = false;
            bool isIP = false;
            pou = itemInstance.FindParent(SchemeTypes.POUUsage);
            if (pou != null)
            {
                var pouService = pou.GetService<POUUsageService>();
                if (pouService != null)
                {
                    isFunction = pouService.IsFunction();
                    isIP = pouService.IsFB() && itemInstance.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType) == AccessTypes.Input;
                }
            }
            return itemInstance.RefName == "En" || isFunction || isIP;
        }
    }
}
