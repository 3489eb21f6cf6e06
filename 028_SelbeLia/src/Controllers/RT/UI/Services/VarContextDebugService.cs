/*
 * Shows and edits the live value of one tag in a debug panel, and exposes it through bindable
 * properties and the Fix/UnFix/SetTrue/SetFalse commands. The tag is chosen by the visual item's
 * binding and the current document context. A subscription is built lazily on first read, either
 * from the configured Path or from the item's own binding, and the item's ItemDebugService is the
 * fallback source whenever no subscription exists. Every public getter asks CanShowValue first,
 * then the subscription, then the service. Project, host, context and link events drop the cached
 * sources through RemoveSubscription; UpdateNotify makes the UI re-read the getters, which
 * rebuilds them. Array-typed values are parsed into ValueTypeService.Array and written back as a
 * dictionary, guarded against re-entry by _internalchange.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual;
using SelbeLia.Controllers.RT.Common;
using SelbeLia.Controllers.RT.Services;
using SelbeLia.Controllers.RT.Services.ItemDebug;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SelbeLia.Controllers.RT.UI.Services
{
    /// <summary>
    /// Отладочный сервис просмотра и изменения текущих значений тегов,
    /// отобранных свойствами в соответствии с контекстом
    /// </summary>
    [DisplayName("Визуальный сервис текущих значений RT")]
    [ServiceDefinition(typeof(VarContextDebugServiceConfig), LoadConditions = ServiceLoadConditions.Debug)]
    public class VarContextDebugService : VisualService, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Context service whose PropertyChanged is currently hooked; the getter below replaces it
        /// on every read so that at most one handler stays attached.
        /// </summary>
        private DocumentContextService _documentContextService;
        private DocumentContextService DocumentContextService
        {
            // Not cached: each read unhooks the previous instance, looks the service up again and
            // re-hooks it, so reading this property has side effects.
            get
            {
                if (_documentContextService != null)
                {
                    // отписываем старый
                    _documentContextService.PropertyChanged -= _DocumentContextService_PropertyChanged;
                }
                // The lookup is done from the visual instance with true as its argument; a null
                // result leaves the field null and nothing hooked.
                _documentContextService = VisualInstance.FindService<DocumentContextService>(true);
                if (_documentContextService != null)
                {
                    // When the found service belongs to the visual instance itself, it is replaced
                    // by the one from the host's active document.
                    if (_documentContextService.Instance is VisualInstance)
                    {
                        // для xaml и css контекстная панель берет документ сама из HostService.ActiveDocument
                        // грязно, но править готовую версию отладочной панели не будем
                        HostService host = VisualInstance.FindService<HostService>(false);
                        // Without a host, the service found on the visual instance is kept.
                        if (host != null)
                        {
                            // If there is no active document, or it has no such service, the field
                            // becomes null and the subscription is built without context.
                            _documentContextService = host.ActiveDocument?.FindService<DocumentContextService>(true);
                        }
                    }
                    if (_documentContextService != null)
                    {
                        // Hooked so that a change of context item or path rebuilds the
                        // subscription through the handler below.
                        _documentContextService.PropertyChanged += _DocumentContextService_PropertyChanged;
                    }
                }

                return _documentContextService;
            }
        }


        /// <summary>
        /// Any property change on the context service invalidates the cached subscription, because
        /// its path was built from the old Item and Path.
        /// </summary>
        private void _DocumentContextService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // перерисовуем панель
            RemoveSubscription();
            UpdateNotify();
        }

        /// <summary>
        /// Cast of the base config; it throws if the service was configured with another config
        /// type.
        /// </summary>
        private VarContextDebugServiceConfig Config
        {
            get
            {
                return (VarContextDebugServiceConfig)ServiceConfig;
            }
        }

        /// <summary>
        /// Cached subscription; null means "build on next read". A builder that returns null leaves
        /// it null, so the build is retried on every read.
        /// </summary>
        private ItemDebugSubscription _subscription;
        internal ItemDebugSubscription Subscription
        {
            get
            {
                if (_subscription == null)
                {
                    // Defaults when there is no context service: with a null item GetSubscription
                    // returns null and the service fallback is used.
                    ItemInstance contextItem = null;
                    string contextPath = "";
                    // Reading DocumentContextService here also re-resolves and re-hooks it.
                    var docXYZ = DocumentContextService;
                    if (docXYZ != null)
                    {
                        contextItem = docXYZ.Item;
                        contextPath = docXYZ.Path;
                    }

                    // A configured Path takes priority and is resolved by ItemDebugService
                    // relative to this item together with the context.
                    if (!string.IsNullOrEmpty(Config.Path))
                    {
                        _subscription = ItemDebugService
                            .GetSubscription(VisualInstance.ItemInstance, Config.Path, contextItem, contextPath);
                    }
                    else
                    {
                        // Without a configured Path, the tag path is derived from the item's own
                        // binding and structure position.
                        _subscription = GetSubscription(contextItem, contextPath, VisualInstance.ItemInstance);
                    }

                    if (_subscription != null)
                    {
                        // Hooked so subscription updates reach the bound properties;
                        // RemoveSubscription removes this handler.
                        _subscription.PropertyChanged += _subscription_PropertyChanged;
                    }
                }
                return _subscription;
            }
        }

        /// <summary>
        /// Fallback value source, taken from the item's own ItemDebugService and cached together
        /// with its PropertyChanged handler.
        /// </summary>
        private ItemDebugService _service;
        private ItemDebugService Service
        {
            get
            {
                if (_service == null)
                {
                    // A null result is not cached, so the lookup repeats on each read until a
                    // service is found.
                    _service = VisualInstance.ItemInstance.GetService<ItemDebugService>();
                    if (_service != null)
                    {
                        _service.PropertyChanged += _service_PropertyChanged;
                    }
                }
                return _service;
            }
        }

        /// <summary>
        /// Forwards the subscription's property name unchanged, so names that match this class's
        /// properties refresh those bindings.
        /// </summary>
        private void _subscription_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);
            // массив заполняется из else ветви ParseArrayValues, второй раз эти значения парсить не надо, получается массив заполнился
            if (!VisualInstance.ItemInstance.Disposed)
            {
                // Re-parses the subscription's raw value into the array editor; skipped once the
                // item is disposed.
                ParseArrayValues();
            }
        }

        private void _service_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof only yields the string "SubscriptionRW" and does not read the Service
            // property.
            if (e.PropertyName == nameof(Service.SubscriptionRW))
            {
                // SubscriptionRW присваивается первый раз при отрисовке формы, в этот момент список RWDt меняется
                // появились новые теги, которые можно записать
                // ссылку на этот список получает ComboBox и список не обновляется
                // уведомляем об изменении списка
                NotifyPropertyChanged(nameof(StandartValues));
                return;
            }

            // All other names are forwarded unchanged, as in the subscription handler.
            NotifyPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Признак, указывающий, что значение фиксировано.
        /// </summary>
        public bool IsBlocked
        {
            // Hidden values always report not blocked; otherwise the subscription wins over the
            // service.
            get
            {
                if (!CanShowValue)
                {
                    return false;
                }
                if (Subscription != null)
                {
                    return Subscription.IsBlocked;
                }
                if (Service != null)
                {
                    return Service.IsBlocked;
                }
                return false;
            }
            // Writes without checking CanShowValue: to the subscription if one exists, else to the
            // service.
            set
            {
                if (Subscription != null)
                {
                    Subscription.IsBlocked = value;
                }
                else
                {
                    Service.IsBlocked = value;
                }
                NotifyPropertyChanged(nameof(IsBlocked));
                // FormattedValue is raised too, so the views bound to the value re-read it after
                // the fix state changes.
                NotifyPropertyChanged(nameof(FormattedValue));
            }
        }

        /// <summary>
        /// Получает или задает значение, отображаемое в UI элементе.
        /// Может изменяться в зависимости от значения <see cref="IDebugService.FormattingEnabled"/>.
        /// </summary>
        public string FormattedValue
        {
            // Returns null when hidden, an empty string when neither source exists, otherwise the
            // source text, possibly reformatted with the scale unit.
            get
            {
                if (!CanShowValue)
                {
                    return null;
                }

                var s = "";
                if (Subscription != null)
                {
                    s = Subscription.FormattedValue;
                }
                else if (Service != null)
                {
                    s = Service.FormattedValue;
                }

                // специальное форматирование для chart
                string format = AlvaVio.Framework.Core.Services.Item.ScaleType.ScaleTypeService.GetFormatUnit(VisualInstance.ItemInstance);
                // The unit format is applied only when the source text parses as a double; text
                // such as "True" is returned as is.
                if (!string.IsNullOrEmpty(format))
                {
                    double val;
                    if (double.TryParse(s, out val))
                    {
                        string[] frm = format.Split('}');
                        // A format containing '}' is split at it: the text before it, without its
                        // first character, becomes the numeric format and the text after it is
                        // appended. For example "{00} Hz" with s = "7" gives "{0:00} Hz", which
                        // formats to "07 Hz".
                        if (frm.Length > 1)
                        {
                            //{0:#####.00} 
                            //{0:00} Hz 
                            string resformat;
                            resformat = string.Format("{0:" + frm[0].Remove(0, 1) + "}" + frm[1], val);
                            return resformat;
                        }

                        string result;
                        // A format without '}' is used directly as the numeric format, e.g. "0.0"
                        // with s = "2.5" gives "2.5".
                        result = string.Format("{0:" + format + "}", val);
                        return result;
                    }
                }

                return s;
            }
            // Text entered in the UI is written through the subscription with a force flag, or
            // through the service when there is no subscription.
            set
            {
                if (Subscription != null)
                {
                    bool isBlocked = Subscription.IsBlocked;
                    // если фиксация снята и не задано принудительное присваивание
                    // не устанавливаем значение
                    bool isForce = isBlocked || FormattedValue != value; // форсировать записать представление, если значение не изменилось, но при этом отличается в отображении
                    Subscription.WriteValue(value, isForce);
                }
                else
                {
                    Service.FormattedValue = value;
                }

                // These three are raised because one write can change the shown text, the tooltip
                // and the quality flag.
                NotifyPropertyChanged(nameof(FormattedValue));
                NotifyPropertyChanged(nameof(FullFormattedValue));
                NotifyPropertyChanged(nameof(IsGood));
            }
        }

        /// <summary>
        /// Получает значение, отображаемое всплывающей подсказке, или <c>Null</c>, если вместо значения отображается сообщение об отсутствии прав на просмотр.
        /// </summary>
        public string FullFormattedValue
        {
            // Null only when the value is hidden; an empty string means no source was found, a
            // difference the tooltip relies on.
            get
            {
                if (!CanShowValue)
                {
                    return null;
                }

                if (Subscription != null)
                {
                    return Subscription.FullFormattedValue;
                }
                if (Service != null)
                {
                    return Service.FullFormattedValue;
                }
                return "";
            }
        }

        /// <summary>
        /// Получает или задает значение, указывающее, что значение действительно.
        /// </summary>
        public bool IsGood
        {
            // Reports false when hidden or when there is no source.
            get
            {
                if (!CanShowValue)
                {
                    return false;
                }

                if (Subscription != null)
                {
                    return Subscription.IsGood;
                }
                if (Service != null)
                {
                    return Service.IsGood;
                }
                return false;
            }
        }

        /// <summary>
        /// Получает или задает значение DataValue, отображаемое в UI элементе.
        /// </summary>
        public object Value
        {
            // Null when hidden, an empty string when there is no source; otherwise the raw object
            // from the subscription or the service.
            get
            {
                if (!CanShowValue)
                {
                    return null;
                }

                if (Subscription != null)
                {
                    return Subscription.Value;
                }
                if (Service != null)
                {
                    return Service.Value;
                }
                return "";
            }
            // Also assigned from Array_PropertyChanged with a dictionary of element values, which
            // is then written through the same path.
            set
            {
                if (Subscription != null)
                {
                    Subscription.Value = value;
                }
                else
                {
                    Service.Value = value;
                }

                NotifyPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Получает список стандартных значений
        /// </summary>
        public ObservableCollection<string> StandartValues
        {
            // Without a subscription, the list comes only from the service's SubscriptionRW; this
            // is why _service_PropertyChanged raises this name when SubscriptionRW is assigned.
            get
            {
                if (!CanShowValue)
                {
                    return null;
                }

                if (Subscription != null)
                {
                    return Subscription.StandartValues;
                }
                if (Service != null && Service.SubscriptionRW != null)
                {
                    return Service.SubscriptionRW.StandartValues;
                }

                return null;
            }
        }


        /// <summary>
        /// Hooks every event that can make the cached subscription stale; Dispose removes the same
        /// handlers.
        /// </summary>
        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Project start, stop and controller-stop events are handled only when the instance
            // belongs to a project.
            if (VisualInstance.ProjectInstance != null)
            {
                VisualInstance.ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
            }
            // The host is followed because the context service is taken from its ActiveDocument.
            HostService hostserv = VisualInstance.FindService<HostService>(false);
            if (hostserv != null)
            {
                hostserv.PropertyChanged += Hostserv_PropertyChanged;
            }
            // подписываемся на смену документа для пересоздания подписки
            VisualInstance.InstanceChanged += VisualInstance_InstanceChanged;
            // The item is watched both for link changes and for the specific addition of its own
            // link.
            VisualInstance.ItemInstance.ItemChanged += instance_ItemChanged;
            VisualInstance.ItemInstance.ItemLinkChanged += ItemInstance_ItemLinkChanged;
            VisualInstance.ItemChanged += VisualInstance_ItemChanged;
        }

        /// <summary>
        /// Switching the active document changes which context service DocumentContextService
        /// resolves, so the subscription is dropped and every binding re-reads.
        /// </summary>
        private void Hostserv_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HostService.ActiveDocument))
            {
                RemoveSubscription();
                UpdateNotify();
            }
        }

        private void ItemInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            // Reacts only when an Own link is added and the changed item is this visual's item;
            // other link actions leave the subscription in place.
            if (e.Action == NotifyItemLinkChangedAction.AddLink && e.LinkType == AlvaVio.Framework.Core.Common.CommonLinks.Own && e.ChangedItem == VisualInstance.ItemInstance)
            {
                // ссылка на свойство изменилась - сброс
                RemoveSubscription();
            }
        }

        /// <summary>
        /// Parent or child link changes of the visual instance can move it to another document, so
        /// the path-based subscription is dropped.
        /// </summary>
        private void VisualInstance_ItemChanged(VisualInstance sender, NotifyVisualItemChangedEventEventArgs e)
        {
            if (e.Action == NotifyItemChangedAction.ChildLinkChanged || e.Action == NotifyItemChangedAction.ParentLinkChanged)
            {
                // ссылка на документ изменилась - сброс
                RemoveSubscription();
            }
        }


        /// <summary>
        /// Moves the ItemChanged handler from the old item instance to the new one, so item changes
        /// are still followed after the instance is replaced.
        /// </summary>
        private void VisualInstance_InstanceChanged(InstanceBase sender, NotifyItemInstanceChangedEventArgs e)
        {
            if (e.OldValue is ItemInstance)
            {
                ((ItemInstance)e.OldValue).ItemChanged -= instance_ItemChanged;
            }
            if(e.NewValue is ItemInstance)
            {
                ((ItemInstance)e.NewValue).ItemChanged += instance_ItemChanged;
            }
        }

        private void instance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            // Link or parent-link changes of the item can change the tag path, so the subscription
            // is rebuilt on next read.
            if(e.Action == NotifyItemChangedAction.LinkChanged || e.Action == NotifyItemChangedAction.ParentLinkChanged)
            {
                // ссылка на документ изменилась - сброс
                RemoveSubscription();
            }
        }

        private void ProjectInstance_ProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            // All three project actions reset the subscription. Only ControllerStopped does so
            // without also refreshing the bound properties.
            if (e.Action == NotifyProjectAction.ControllerStopped ||
                e.Action == NotifyProjectAction.Start || e.Action == NotifyProjectAction.Stop)
            {
                RemoveSubscription();
                if (e.Action != NotifyProjectAction.ControllerStopped)
                {
                    UpdateNotify();
                }
            }
        }

        /// <summary>
        /// Builds a subscription from the item's binding: optional structure prefix, then the
        /// subscription path, then an optional context prefix. Returns null when the context item
        /// or the item is null, or when the item has no subscription path.
        /// </summary>
        public static ItemDebugSubscription GetSubscription(ItemInstance contextItem, string contextPath, ItemInstance itemInstance)
        {
            if (contextItem == null)
            {
                return null;
            }
            if (itemInstance == null)
            {
                return null;
            }

            ItemDebugSubscription result = null;

            string itemStcPath = "";
            // Struct fields need the chain of structure names in front of the tag path.
            if (itemInstance.ItemType.Is(SchemeTypes.StructField))
            {
                ItemInstance pItem = itemInstance.Parent;

                // When the parent is the ProgramParam, only that parent's name is used. Otherwise
                // ancestors are prepended up to, but not including, the first ProgramParam.
                // Example: field under S, S under T, T under ProgramParam P gives "T.S.".
                if (pItem.ItemType.Is(SchemeTypes.ProgramParam))
                {
                    // сразу после конфигуратора структура не содержит полных путей - строим путь от структуры
                    itemStcPath += pItem.DisplayName + ".";
                }
                else
                {
                    while (pItem != null && !pItem.ItemType.Is(SchemeTypes.ProgramParam))
                    {
                        itemStcPath = pItem.DisplayName + "." + itemStcPath;
                        pItem = pItem.Parent;
                    }
                }
            }

            // ключ подписки - путь до тега + путь в структуре
            string key = ItemDebugService.GetSubscriptionPath(itemInstance);
            // key может быть null, если к ссылке привязано не числовое значение
            if (key != null)
            {
                // Example: prefix "T.S." and key "Tag1" give "T.S.Tag1"; with a non-empty context
                // path it becomes contextPath.ToST() + "." + "T.S.Tag1".
                key = itemStcPath + key;

                string path = string.IsNullOrEmpty(contextPath) ? key : contextPath.ToST() + "." + key;

                // A new subscription is made on each call; the Subscription property caches it.
                result = new ItemDebugSubscription(contextItem, path, itemInstance);
            }

            return result;
        }

        /// <summary>
        /// Raising these names makes the bindings call the getters again, and that is what lazily
        /// rebuilds the subscription and service after a reset.
        /// </summary>
        private void UpdateNotify()
        {
            // обновляем значения при переключении context элемента. иначе неверное значение до прихода сервера.
            NotifyPropertyChanged(nameof(IsBlocked));
            NotifyPropertyChanged(nameof(FormattedValue));
            NotifyPropertyChanged(nameof(FullFormattedValue));
            NotifyPropertyChanged(nameof(IsGood));
            NotifyPropertyChanged(nameof(StandartValues));
            NotifyPropertyChanged(nameof(CanShowValue));
        }

        /// <summary>
        /// Сбрасывает подписку, если у элемента изменился тип значения или
        /// состав входных параметров, так как они влияют на формат подписки
        /// </summary>
        private void RemoveSubscription()
        {
            // Drops only the cached references and their handlers; the next read of Subscription
            // or Service builds fresh ones. The context service is not reset here because its
            // getter re-resolves it anyway.
            if (_subscription != null)
            {
                _subscription.PropertyChanged -= _subscription_PropertyChanged;
                _subscription = null;
            }
            if (_service != null)
            {
                _service.PropertyChanged -= _service_PropertyChanged;
                _service = null;
            }
        }

        /// <summary>
        /// Возвращает признак возможности выполнения команды.
        /// </summary>
        /// <param name="command">Команда</param>
        /// <param name="commandParameter">Дополнительный параметр для обработки команды.</param>
        /// <returns>Признак возможности выполнения команды.</returns>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            // Fix is offered only while not blocked and UnFix only while blocked; both are refused
            // when the value is hidden. Set commands need only a visible value, and other commands
            // go to the base.
            switch (command)
            {
                case "FixValues":
                    if (CanShowValue)
                    {
                        return !IsBlocked;
                    }
                    break;
                case "UnFixValues":
                    if (CanShowValue)
                    {
                        return IsBlocked;
                    }
                    break;
                case "SetTrue":
                case "SetFalse":
                    return CanShowValue;
                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }

            return false;
        }

        /// <summary>
        /// Блокировка запроса для отображения NA для пользователя со слишком низкими правами
        /// </summary>
        public bool CanShowValue
        {
            // Checks the project mode before touching Subscription, so no subscription is built
            // while the project is stopped.
            get
            {
                var pman = VisualInstance.ItemInstance.FindService<ProjectManagerService>(true);
                // в режиме симуляции даже не начинаем подписку
                if (pman == null || pman.ProjectMode == ProjectModes.Stop)
                {
                    return false;
                }
                if (Subscription != null)
                {
                    return Subscription.CanShowValue;
                }
                if (Service != null)
                {
                    return Service.CanShowValue;
                }

                // Also false when neither a subscription nor a service exists.
                return false;
            }
        }

        /// <summary>
        /// Выполняет заданную команду.
        /// </summary>
        /// <param name="command">Команда</param>
        /// <param name="commandParameter">Дополнительный параметр для обработки команды.</param>
        /// <returns>Признак, указывающий, обработана ли команда.</returns>
        public override object ExecuteCommand(string command, object commandParameter)
        {
            // ExecuteCommand does not check CanExecuteCommand itself. Unknown commands fall
            // through to the base.
            switch (command)
            {
                case "FixValues":
                    IsBlocked = true;
                    return true;

                case "UnFixValues":
                    IsBlocked = false;
                    return true;

                case "SetTrue":
                    // Blocking first makes the FormattedValue setter see IsBlocked true, so the
                    // write below is always forced.
                    IsBlocked = true;
                    FormattedValue = "True"; // установка нового значения
                    return true;

                case "SetFalse":
                    IsBlocked = true;
                    FormattedValue = "False"; // установка нового значения
                    return true;
            }

            return base.ExecuteCommand(command, commandParameter);
        }

        /// <summary>
        /// Cached per item and not cleared by RemoveSubscription; it supplies the array editor used
        /// by ParseArrayValues.
        /// </summary>
        private ValueTypeService _valueTypeService;
        private ValueTypeService ValueTypeService
        {
            get
            {
                if (_valueTypeService == null)
                {
                    if (VisualInstance?.ItemInstance != null)
                    {
                        _valueTypeService = VisualInstance.ItemInstance.GetService<ValueTypeService>();
                    }
                }
                return _valueTypeService;
            }
        }

        private void ParseArrayValues()
        {
            // Re-entry guard shared with Array_PropertyChanged: while one side runs, the other
            // returns at once.
            if (_internalchange)
            {
                return;
            }
            try
            {
                _internalchange = true;
                ValueTypeService valueTypeService = ValueTypeService;
                if (valueTypeService != null && valueTypeService.Array != null)
                {
                    // Removing before adding keeps exactly one Array handler no matter how often
                    // this runs.
                    valueTypeService.Array.PropertyChanged -= Array_PropertyChanged;
                    valueTypeService.Array.PropertyChanged += Array_PropertyChanged;
                    if (_subscription != null)
                    {
                        // Parsing raises Value changes on the array; the guard set above makes
                        // Array_PropertyChanged ignore them, so the parsed value is not written
                        // back.
                        valueTypeService.Array.ParseArrayValues(_subscription.RawValue);
                    }
                }
            }
            finally
            {
                _internalchange = false;
            }
        }

        private bool _internalchange = false;
        /// <summary>
        /// Reacts only to "Value" changes of an array-typed item. It rebuilds the whole element set
        /// and writes it through the Value setter.
        /// </summary>
        private void Array_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Value")
            {
                ValueTypeService valServ = ValueTypeService;
                if (valServ != null && valServ.IsArray)
                {
                    if (_internalchange)
                    {
                        return;
                    }
                    try
                    {
                        _internalchange = true;
                        var arrvaltype = valServ.Array.GetArrayElementDef();
                        Dictionary<int, object> val = new Dictionary<int, object>();
                        foreach (ArrayValue item in valServ.Array.ArrayValues)
                        {
                            // Each element adds itself to the dictionary in the form given by the
                            // element definition.
                            item.AddValueToWriteDict(val, arrvaltype);
                        }
                        // If this write makes the subscription raise PropertyChanged
                        // synchronously, ParseArrayValues returns early because the guard is still
                        // set.
                        Value = val;
                    }
                    finally
                    {
                        _internalchange = false;
                    }
                }
            }
        }

        /// <summary>
        /// Converts an ArrayValue tree into nested dictionaries with 1-based keys taken from
        /// insertion order. Example: a root with leaves a and b added to an empty dictionary gives
        /// {1: {1: a, 2: b}}. The keys assume the dictionary is filled only by this method,
        /// otherwise Add can hit an existing key.
        /// </summary>
        private void TranslateArr(Dictionary<int, object> value, ArrayValue arrval)
        {
            if (arrval.Childs == null || arrval.Childs.Count == 0)
            {
                value.Add(value.Count + 1, arrval.Value);
                return;
            }

            Dictionary<int, object> newval = new Dictionary<int, object>();
            value.Add(value.Count + 1, newval);
            foreach (ArrayValue child in arrval.Childs)
            {
                TranslateArr(newval, child);
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Освобождает все ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Removes the handlers added in OnInstanceAttached, null-checking each owner.
            if (VisualInstance?.ProjectInstance != null)
            {
                VisualInstance.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
            }
            if (VisualInstance != null)
            {
                var hostserv = VisualInstance.FindService<HostService>(false);
                if (hostserv != null)
                {
                    hostserv.PropertyChanged -= Hostserv_PropertyChanged;
                }
                VisualInstance.InstanceChanged -= VisualInstance_InstanceChanged;
                VisualInstance.ItemChanged -= VisualInstance_ItemChanged;
                VisualInstance.InstanceChanged -= VisualInstance_InstanceChanged;
                if (VisualInstance.ItemInstance != null)
                {
                    VisualInstance.ItemInstance.ItemLinkChanged -= ItemInstance_ItemLinkChanged;
                    VisualInstance.ItemInstance.ItemChanged -= instance_ItemChanged;
                }
            }
            if (_documentContextService != null)
            {
                _documentContextService.PropertyChanged -= _DocumentContextService_PropertyChanged;
                _documentContextService = null;
            }

            // Reading the property may look up the value type service here if it was never cached.
            ValueTypeService valueTypeService = ValueTypeService;
            if (valueTypeService != null && valueTypeService.IsArray && valueTypeService.Array != null)
            {
                valueTypeService.Array.PropertyChanged -= Array_PropertyChanged;
            }
            // должен быть вызван после переключения _documentContextService на нуль
            RemoveSubscription();
            _documentContextService = null;
            // Clearing the event detaches every outside listener, so no notifications go out after
            // disposal.
            PropertyChanged = null;
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// A property changed notification protocol.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Раcсылает уведомление.
        /// </summary>
        /// <param name="name">Имя свойства для которого рассылается уведомление.</param>
        private void NotifyPropertyChanged(string name)
        {
            // Does nothing when no one is listening.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
