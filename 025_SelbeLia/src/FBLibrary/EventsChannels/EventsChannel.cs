/*
 * Turns OPC alarm-and-event notifications into calls to the abstract ProcessEvent, dropping events
 * that fail any of the channel's filters. The host drives the lifecycle through put_HostWnd: a
 * non-zero window handle runs Start, a zero handle runs Stop. Start checks the feature licence, or
 * defers the check until the first event batch, and installs a filter built from the persisted
 * Settings string. Callers can add, remove and reverse keyed filters at runtime. Changes to the
 * filter dictionary are made under a lock on it, and the volatile _useFilters flag lets OnEvent
 * skip that lock when no filtering is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using FB;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Common.PropPage;
using SelbeLia.Config;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.RT;
using SelbeLia.Services;
using SelbeLiaLib;
using OpcRcw.Ae;

namespace FBLibrary.EventsChannels
{
    [Serializable]
    [ComVisible(true)]
    [Guid("2E9D99EC-AB13-45b2-9456-1FD9FB324AAD")]
    public abstract class EventsChannel : AlvaVio.Library.Persistence.PersistStreamImpl
        , IOPCEventSink, IWinChannel, AlvaVio.Library.Interop.WinAPI.ISpecifyPropertyPages
    {
        [NonSerialized]
        private IAlarmManager _alarmManager;
        [NonSerialized]
        private IAlarmCategories _alarmCategories;

        [NonSerialized]
        private IChannelSettings _channelSettings;

        [NonSerialized]
        private IntPtr _hWnd;
        [NonSerialized]
        private ITreeItemHlp _hostItem;

        [NonSerialized]
        private volatile bool _useFilters;

        [NonSerialized]
        private bool _isNeedTestClientFeature;

        /// <summary>
        /// The only field in this class without [NonSerialized], so it is the channel state that
        /// serialization keeps; Start turns it into a filter.
        /// </summary>
        private string _settings;

        [NonSerialized]
        private Dictionary<string, Filtration> _filters = new Dictionary<string, Filtration>();

        /// <summary>
        /// Starts true and is cleared after the first missing-feature trace, so that message is
        /// written once per instance.
        /// </summary>
        [NonSerialized]
        private bool _isNeedLog = true;

        protected abstract void ProcessEvent(EventRec eventRec);

        #region Проперти

        [Browsable(false)]
        public ITreeItemHlp HostTreeItem { get { return _hostItem; } }

        [Browsable(false)]
        public IProjectHlp Project { get { return _hostItem.Project; } }

        [Browsable(false)]
        public IChannelSettings ChannelSettings { get { return _channelSettings; } }

        #endregion

        #region Методы
        protected virtual Type GetPropPage()
        {
            return typeof(PropPageWithPropertyGrid);
        }

        protected virtual void CheckFeature()
        {
            // The check is skipped entirely when the concrete type carries no
            // FeatureRequireAttribute.
            FeatureRequireAttribute attr = (FeatureRequireAttribute)Attribute.GetCustomAttribute(GetType(), typeof(FeatureRequireAttribute));
            if (attr != null)
                attr.Check();
        }

        protected bool TestClientFeature()
        {
            var attr = (FeatureRequireAttribute)Attribute.GetCustomAttribute(GetType(), typeof(FeatureRequireAttribute));
            if (attr == null)
            {
                _isNeedTestClientFeature = false;
                return true;
            }
            // Reached only when an attribute exists. The flag stays set on failure, so OnEvent
            // retries this test on every later batch until the feature becomes active.
            IMSInfoManager service = RTManager.Instance.GetService<IMSInfoManager>();
            ComputerHlp localComputer;
            bool result = service.IsFeatureActive(attr.Feature, out localComputer);
            if (result)
            {
                _isNeedTestClientFeature = false;
            }
            else if (_isNeedLog)
            {
                TimedTrace.WriteTimed(string.Format("Канал сообщений: у компьютера '{0}' отсутствует опция '{1}'.", localComputer?.Name, attr.Feature));
                _isNeedLog = false;
            }
            return result;
        }

        // test module license first.
        protected virtual void Start()
        {
            // When the parameter is 0 the licence is checked now; any other value defers it to
            // TestClientFeature on the first incoming event batch.
            if (ProgramFeatures.GetFeatureParameter(EFeatureParameter.eFPIsServer) == 0)
            {
                CheckFeature();
            }
            else
            {
                _isNeedTestClientFeature = true;
            }

            _filters = new Dictionary<string, Filtration>();

            // With no persisted settings or no open project, the channel runs unfiltered and
            // _channelSettings keeps its previous value.
            if (string.IsNullOrEmpty(_settings) || !SelbeLiaHlp.Instance.HasCurrentProject)
                return;

            // The filter service is resolved by an assembly-qualified type name string, so a
            // renamed service type fails only here at runtime.
            var chFiltrService = (IChannelFilterService)SelbeLiaHlp.Instance.CurrentProject.GetService("SelbeLia.DT.Channels.PopUpChannel.PopUpChannelFilterService, SelbeLia.DT");
            _channelSettings = chFiltrService.GetSettings(Settings);
            if (_channelSettings?.FilterData == null ||
                    _channelSettings.FilterData.EmptyFilter)
                return;

            // A fixed key, so a later AddFilter or RemoveFilter with "ChannelSettings" replaces or
            // drops this filter. It is stored non-reversed.
            _filters["ChannelSettings"] = 
                new Filtration(EventFilter.New(_channelSettings.FilterData), false);
            _useFilters = true;
        }

        /// <summary>
        /// After Stop, _filters is an empty dictionary and filtering is off until a filter is
        /// added or the next Start installs one.
        /// </summary>
        protected virtual void Stop()
        {
            // Clearing under the lock stops an OnEvent already inside its filter check from
            // testing against half-cleared state.
            lock (_filters)
            {
                _useFilters = false;
                _filters.Clear();
            }
            _filters = new Dictionary<string, Filtration>();

          
        }

        #region Обработка события
        /// <summary>
        /// Maps a severity to a label by strict thresholds, checked from the top. Example: 900
        /// fails &gt;950 but passes &gt;850, giving "Очень высокий"; exactly 950 also lands there,
        /// and 150 or below gives "Низкий".
        /// </summary>
        private static string GetSeverityName(uint value)
        {
            if (value > 950)
            {
                return "Максимальный";
            }
            else if(value > 850)
            {
                return "Очень высокий";
            }
            else if(value > 700)
            {
                return "Высокий";
            }
            else if(value > 400)
            {
                return "Средний";
            }
            else if (value > 150)
            {
                return "Обычный";
            }
            return "Низкий";
        }

        /// <summary>
        /// Expands placeholders in a user template with event data. A null template gives an empty
        /// string rather than an exception.
        /// </summary>
        protected string FillTemplate(EventRec eventRec, string template)
        {
            if (template == null)
            {
                return "";
            }

            StringBuilder strBuilder = new StringBuilder(template);

            //заменяем текстовки из шаблона на текст данных события
            strBuilder.Replace("[Текст]", eventRec.Message);
            strBuilder.Replace("[Время]", eventRec.LastUpdateTime.Value.ToString());
            strBuilder.Replace("[Источник]", eventRec.Source);
            strBuilder.Replace("[Приоритет]", GetSeverityName(eventRec.Severity));

            // Category and object are replaced only when their placeholder appears, which avoids
            // the category dereference and the project lookup for templates that do not use them.
            if (template.IndexOf("[Категория]") >= 0)
            {
                strBuilder.Replace("[Категория]", eventRec.AlarmCategory.Name);
            }

            if (template.IndexOf("[Объект]") >= 0)
            {
                strBuilder.Replace("[Объект]", GetObjectName(eventRec.SourceID));
            }

            strBuilder.Replace("[Условие]", eventRec.ConditionName);
            // A backslash in the template acts as a line break. This runs after all substitutions,
            // so backslashes inside inserted event text also become CRLF.
            strBuilder.Replace("\\", "\r\n");

            return strBuilder.ToString();
        }

        private string GetObjectName(int sourceId)
        {
            // Looks the source up in the host's project and reports the display name of its
            // object-level parent. An unknown id yields an empty string.
            var item = _hostItem.Project.ItemByID(sourceId);
            if (item != null)
                return item.GetParent(EParentType.ptObject).DisplayName;

            return string.Empty;
        }
        #endregion

        #region  IOPCEventSink

        void IOPCEventSink.OnEvent(int hClientSubscription, int bRefresh, int bLastRefresh, int dwCount,
                                               ONEVENTSTRUCT[] pEvents)
        {
            // While the deferred licence test keeps failing, whole batches are discarded without
            // reaching ProcessEvent.
            if (_isNeedTestClientFeature && !TestClientFeature())
            {
                return;
            }
            // Iterates dwCount rather than pEvents.Length, trusting the sink's count.
            for (int i = 0; i < dwCount; i++)
            {
                bool isProcessEvent = true;
                var eventRec = EventRec.New(pEvents[i], Project);

                if (_useFilters)
                {
                    lock (_filters)
                    {
                        // An event passes only if every filter accepts it: one rejecting filter
                        // drops it. If the dictionary is empty while _useFilters is true, Any is
                        // false and the event passes.
                        if(_filters.Any(pair=>!TestEventFilter(pair.Value, eventRec)))
                        {
                            isProcessEvent = false;
                        }
                    }
                }

                if (isProcessEvent)
                {
                    ProcessEvent(eventRec);
                }
            }
        }
        #endregion

        #region  Интерфейс IChannel
        string IWinChannel.Name
        {
            get { return DisplayNameAttributeHlp.GetName(GetType()); }
        }

        void IWinChannel.put_Categories(object value)
        {
            // Stored with a hard cast, so a value of another type throws InvalidCastException here
            // rather than later.
            _alarmCategories = (IAlarmCategories)value;
        }

        void IWinChannel.put_AlarmManager(object value)
        {
            _alarmManager = (IAlarmManager)value;
        }
        #endregion

        #region Реализация свойств интерфейса IWinChannel

        [Browsable(false)]
        public string Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        [Browsable(false)]
        public object HostItem
        {
            // Throws if read before the setter has assigned _hostItem; Project and GetObjectName
            // depend on the same assignment.
            get
            {
                return _hostItem.TreeItem;
            }
            set
            {
                _hostItem = ITreeItemHlp.CreateTreeItemHlp((ITreeItem)value);
            }
        }
        
        void IWinChannel.put_HostWnd(IntPtr hWnd)
        {
            _hWnd = hWnd;
            if (_hWnd != IntPtr.Zero)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }
        #endregion

        #region Реализация ISpecifyPropertyPages
        /// <summary>
        /// Exposes exactly one property page, whose type subclasses can change by overriding
        /// GetPropPage.
        /// </summary>
        void ISpecifyPropertyPages.GetPages(out CAUUID pPages)
        {
            var propPages = new Type[] { GetPropPage() };
            var isppInstance = new SpecifyPropertyPages(propPages);
            isppInstance.GetPages(out pPages);
        }
        #endregion

        /// <summary>
        /// Adding with an existing id overwrites that filter. ShowAllObjects is forced on for
        /// runtime filters only, not for the one Start builds.
        /// </summary>
        public void AddFilter(string id, EventFilterData filterData, bool isReverse)
        {
            lock (_filters)
            {
                var eventFilter = EventFilter.New(filterData);
                eventFilter.ShowAllObjects = true;

                var filtration = new Filtration(eventFilter, isReverse);
                _filters[id] = filtration;
                _useFilters = true;
                // Runs while the lock is held, so an override must not block on other threads that
                // take this lock.
                CheckActiveEventsFilter(filtration);
            }
        }

        public bool RemoveFilter(string id)
        {
            lock (_filters)
            {
               var res =  _filters.Remove(id);

                // Removing the last filter, including "ChannelSettings", turns filtering off so
                // OnEvent skips the lock.
                if (_filters.Count == 0)
                    _useFilters = false;

               return res;
            }
        }

        public void ReverseFilter(string id)
        {
            lock (_filters)
            {
                Filtration filter;
                if (_filters.TryGetValue(id, out filter))
                {
                    // Filtration is a reference type, so toggling the object from TryGetValue
                    // changes the stored entry directly. Unknown ids are ignored.
                    filter.IsReverse = !filter.IsReverse;
                    CheckActiveEventsFilter(filter);
                }
            }
        }

        public void ChangeReverseFilter(string id, bool isReverse)
        {
            lock (_filters)
            {
                Filtration filter;
                if (_filters.TryGetValue(id, out filter))
                {
                    filter.IsReverse = isReverse;
                    CheckActiveEventsFilter(filter);
                }
            }
        }

        /// <summary>
        /// Returns false both for a non-reversed filter and for an id that is not present.
        /// </summary>
        public bool IsReverseFilter(string id)
        {
            lock (_filters)
            {
                Filtration filter;
                return _filters.TryGetValue(id, out filter) && filter.IsReverse;
            }
        }

        /// <summary>
        /// Hook called under the filter lock whenever a filter is added or its reversal changes;
        /// the base does nothing.
        /// </summary>
        protected virtual void CheckActiveEventsFilter(Filtration filtration) {}

        /// <summary>
        /// Reversal inverts the filter's verdict. Example: an event the filter matches passes a
        /// normal filtration but is rejected by a reversed one.
        /// </summary>
        protected bool TestEventFilter(Filtration filtration, EventRec eventRec)
        {
            if (!filtration.IsReverse)
            {
                if (!filtration.Filter.Test(eventRec))
                    return false;
            }
            else
            {         
               if (filtration.Filter.Test(eventRec))
                   return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Pairs a filter with its reversal flag; both properties are settable so reversal can be
        /// flipped in place.
        /// </summary>
        public class Filtration
        {
            public EventFilter Filter { get; set; }
            public bool IsReverse { get; set; }

            public Filtration(EventFilter filter, bool isReverse)
            {
                Filter = filter;
                IsReverse = isReverse;
            }
        }
    }
}
