/*
 * Exposes an event archive to COM callers by forwarding appends, enumeration and acknowledgements
 * to the project's EventServer. The ObjectItem setter has to run before the other members are
 * used. It wraps the COM tree item and keeps both the wrapper and the item's event archive
 * provider id, which Append and AckEvents pass on. The forwarding methods trace any exception and
 * then rethrow it, so the COM caller still sees the failure. The size, time and runtime-mode
 * properties only hold the values they are given.
 */
using AlvaVio.Library;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using System;
using System.Runtime.InteropServices;

namespace SelbeLia.Archive.Events.Adapters
{
    [ComVisible(true), Guid("9CA539DD-18EE-4c95-887B-825441032032")]
    public partial class ComToNetEventArchive : IEventArchive, IArchiveCommon
    {
        #region IEventArchive
        /// <summary>
        /// Converts the COM event structure into EventData and appends it under this archive's
        /// provider id; no shown path sets the cookie to anything but 0.
        /// </summary>
        public void Append(EVENT_INTERNAL pEvents, out UInt32 pdwCookie)
        {
            pdwCookie = 0;
            try
            {
                EventData eventData = EventData.From(pEvents);
                _objectItem.Project.GetService<EventServer>().AppendEvent(_providerID, eventData);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                throw;
            }
        }
        public void EnumEvents(EVENT_FILTER pFilter, int bInverse, out IEnumEvents ppEnumEvents)
        {
            try
            {
                EventFilterData filterData = EventFilterData.Create(pFilter);
                // bInverse follows the COM BOOL convention, so any nonzero value asks for inverse
                // filtering. The enumerator is scoped by the tree item wrapper, not by the
                // provider id.
                EventEnumerator enumerator = _objectItem.Project.GetService<EventServer>().CreateEnumerator(_objectItem, filterData, bInverse != 0);
                // The .NET enumerator is wrapped so it can be handed back through the COM
                // IEnumEvents interface.
                ppEnumEvents = new EnumEventsAdapter(enumerator);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                throw;
            }
        }
        public void EnumEventsEx(UInt32 dwCountFilters, EVENT_FILTER ppFilters, UInt32 dwFlags, out IEnumEvents ppEnumEvents)
        {
            throw new NotImplementedException();
        }
        public void AckEvents(UInt32 dwCount, ref EventID[] peventID, string szComment)
        {
            try
            {
                // dwCount is not forwarded; the whole peventID array goes to the server together
                // with the comment.
                _objectItem.Project.GetService<EventServer>().AckEvents(_providerID, peventID, szComment);
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
                throw;
            }
        }

        public Object Categories
        {
            get
            {
                try
                {
                    throw new NotImplementedException();
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e);
                    throw;
                }
            }
        }
        #endregion

        #region IArchiveCommon
        void IArchiveCommon.FlushArchive(int lItemID)
        {

        }

        void IArchiveCommon.ClearArchiveContent(UInt32 dwFlags)
        {

        }

        Object IArchiveCommon.ObjectItem
        {
            set
            {
                try
                {
                    // A null wrapper is not an error: the provider id is reset to 0 and the setter
                    // returns quietly.
                    _objectItem = ITreeItemHlp.CreateTreeItemHlp((ITreeItem)value);
                    if (_objectItem == null)
                    {
                        _providerID = 0;
                        return;
                    }
                    _providerID = _objectItem.EventArchiveProviderId;
                    // A bound item whose provider id is 0 is rejected by throwing, after the
                    // wrapper has already been stored.
                    if (_providerID == 0)
                        throw new Exception("if (_providerID == 0)");
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e);
                    throw;
                }
            }
            get
            {
                // Reading this before the setter has run dereferences a null _objectItem.
                return _objectItem.TreeItem;
            }
        }

        double IArchiveCommon.MaxSize
        {
            get { return _maxSize; }
            set { _maxSize = value; }
        }
        double IArchiveCommon.MaxTime
        {
            get { return _maxTime; }
            set { _maxTime = value; }
        }
        double IArchiveCommon.RealSize
        {
            // The real size and time are always reported as 0, whatever limits were set.
            get { return 0; }
        }
        Int32 IArchiveCommon.RealTime
        {
            get { return 0; }
        }
        Int32 IArchiveCommon.RuntimeMode
        {
            set { _runtimeMode = value; }
        }
        #endregion

        /// <summary>
        /// These limits are stored through IArchiveCommon and read back only by the matching
        /// getters.
        /// </summary>
        private double _maxSize = 0.0;      //Максимальный размер
        private double _maxTime = 0.0;
        private Int32 _runtimeMode = 0;
        /// <summary>
        /// Holds 0 while no tree item is bound.
        /// </summary>
        private int _providerID;
        private ITreeItemHlp _objectItem;
    }

}
