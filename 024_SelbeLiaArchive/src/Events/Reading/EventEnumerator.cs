/*
 * Reads events for a tree item from one or more archive sources and, when there are several,
 * merges them into one stream ordered by ActiveTime. Init gathers one OneSourceEnumeratorBase per
 * database provider or per file archive item, taken from the item itself, from explicit source
 * strings or from child objects. Next passes straight through to a single source, or repeatedly
 * takes the earliest current record among all sources (latest when inverse). Every read is timed
 * through the server's reading statistic.
 */
using System.Collections.Generic;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Events.Adapters;
using SelbeLia.Archive.Events.Settings;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLiaLib;

namespace SelbeLia.Archive.Events.Reading
{
	public class EventEnumerator : EventEnumeratorBase
	{
		/// <summary>
		/// True reverses the merge order, so the greatest ActiveTime comes first.
		/// </summary>
		bool _inverse;
		ITreeItemHlp _item;
		EventFilterData _filter;
		EventServer _server;
		/// <summary>
		/// Built once in Init; its order decides which source wins when two current records have
		/// equal times.
		/// </summary>
		List<OneSourceEnumeratorBase> _enumerators;

		/// <summary>
		/// Until the first merged read no source has a Current record, so that read primes each
		/// source.
		/// </summary>
		bool _readFirstTime = true;
		AlvaVio.Library.Statistics.PeriodCounter _readingStatistic;

		public static EventEnumerator New(ITreeItemHlp item, EventFilterData filter, bool inverse, EventServer server)
		{
			var enumerator = new EventEnumerator();
			enumerator.Init(item, filter, inverse, server);
			return enumerator;
		}

		EventEnumerator()
		{
		}

		public override IProjectHlp Project { get; protected set; }

		void Init(ITreeItemHlp item, EventFilterData filter, bool inverse, EventServer server)
		{
			_inverse = inverse;
			_item = item;
			_filter = filter;
			_server = server;
			// Requires a non-null server, and filter must be non-null because ChildObjects is read
			// below.
			_readingStatistic = server.Statistics.ReadingStatistic;
			// Keyed by provider ID, or by tree item ID for file archives, so several archives on
			// one database provider share one enumerator.
			var dictionary = new Dictionary<int, OneSourceEnumeratorBase>();

			// The item itself is a source only if it is one of the two project tree roots or is
			// valid as an archive.
			if ((ReferenceEquals(item, item.Project.ObjectTreeRootItem) || ReferenceEquals(item, item.Project.SystemTreeRootItem) ||
				 item.IsValidForType(EParentType.ptArchive)))
			{
				WorkUpOneArchiveItem(dictionary, filter, inverse, item, server, item);
			}

			Project = item.Project;
			if (filter.ChildObjects)
			{
				// An explicit source list takes precedence; children are scanned only when the
				// list is null or empty.
				if (filter.SourceList != null && filter.SourceList.Count > 0)
					foreach (var source in filter.SourceList)
						WorkUpOneStringSource(dictionary, filter, inverse, item, source, server);
				else
					ScanItemForArchiveChildItems(item, dictionary, filter, inverse, server, item);
			}

			// With no matching archive this list is empty, and Next then returns empty lists.
			_enumerators = new List<OneSourceEnumeratorBase>(dictionary.Values);
		}

		void ScanItemForArchiveChildItems(ITreeItemHlp item, Dictionary<int, OneSourceEnumeratorBase> enumeratorByProviderID, EventFilterData filter, bool inverse, EventServer server, ITreeItemHlp currentItem)
		{
			// Every child object visited is offered as a host; the requested item, not the child,
			// is passed on as currentItem.
			item.NavigateChilds(
				treeObj => { WorkUpOneArchiveItem(enumeratorByProviderID, filter, inverse, (ITreeItemHlp)treeObj, server, currentItem); return true; }, TreeItemMask.Object, false);
		}

		void WorkUpOneStringSource(Dictionary<int, OneSourceEnumeratorBase> enumeratorByProviderID, EventFilterData filter, bool inverse, ITreeItemHlp item, string strSource, EventServer server)
		{
			ITreeObjectHlp @object = null;
			ITreeItemHlp objectArchive;
			// A null Source, no object for its ID or no archive parent each drop this source
			// silently.
			Source source = Source.New(strSource, item);
			if (source != null)
				@object = item.Project.SafeItemByID(source.Id);

			if (@object == null) return;
			objectArchive = @object.GetParent(EParentType.ptArchive);
			if (objectArchive == null) return;

			WorkUpOneArchiveItem(enumeratorByProviderID, filter, inverse, objectArchive, server, item);
		}

		void WorkUpOneArchiveItem(Dictionary<int, OneSourceEnumeratorBase> enumeratorByProviderID, EventFilterData filter, bool inverse, ITreeItemHlp hostTreeItem, EventServer server,
			ITreeItemHlp currentItem)
		{
			int providerID = hostTreeItem.EventArchiveProviderId;
			// File archives share provider ID -1, so each file archive item is keyed by its own
			// ID: items 10 and 20 on the file provider get keys 10 and 20, while two items on
			// provider 3 both use key 3.
			bool isFile = (providerID == FileProviderSettings.COMFileDataProviderID);
			if (isFile)
			{
				// A file-provider item that is not itself valid as an archive is ignored.
				if (!hostTreeItem.IsValidForType(EParentType.ptArchive))
					return;
				providerID = hostTreeItem.ID;
			}

			if (!enumeratorByProviderID.ContainsKey(providerID))
			{
				OneSourceEnumeratorBase enumerator;
				if (isFile)
					enumerator = NetToComEnumerator.New(hostTreeItem, filter, inverse);
				else
					enumerator = server.CreateOneSourceEnumerator(providerID, filter, inverse, currentItem);
				enumeratorByProviderID[providerID] = enumerator;
			}

			// Runs for new and existing entries, so a shared enumerator learns of every host item
			// mapped to it.
			enumeratorByProviderID[providerID].AddHostTreeItemIfNeed(hostTreeItem);
		}

		/// <summary>
		/// Новый перечислитель тех же источников с тем же фильтром, читающий с начала
		/// </summary>
		public EventEnumerator Clone()
		{
			// Init runs again, so the tree and source list are scanned afresh instead of sharing
			// this instance's enumerators.
			return New(_item, _filter, _inverse, _server);
		}

		public override List<EventRec> Next(int celt)
		{
			int readCount = 0;
			try
			{
				_readingStatistic.OnBegin();
				List<EventRec> list;
				// A single source is read directly in blocks, and its Current record is not used
				// on this path.
				if (_enumerators.Count == 1)
					list = _enumerators[0].Next(celt);
				else
					list = NextWithMultiEnumerators(celt);
				// Stays 0 if reading throws, and the finally block still reports it to the
				// statistic.
				readCount = list.Count;
				return list;
			}
			finally
			{
				_readingStatistic.OnEnd(readCount);
			}
		}

		List<EventRec> NextWithMultiEnumerators(int celt)
		{
			var list = new List<EventRec>();
			// Each source reads one record ahead into Current, which the merge loop compares.
			if (_readFirstTime)
			{
				_readFirstTime = false;
				foreach (var oneSourceEnumeratorBase in _enumerators)
					oneSourceEnumeratorBase.SetCurrentToNextEvent();
			}

			// Each pass emits one record and advances one source by a single-record read.
			for (; list.Count < celt;)
			{
				OneSourceEnumeratorBase usedEnumerator = null;
				foreach (var oneSourceEnumeratorBase in _enumerators)
				{
					if (oneSourceEnumeratorBase.Current == null) continue;
					// Strict comparison keeps the earlier enumerator on equal times. For example,
					// not inverse, with A at 10:00 and B at 09:00, B is taken, reads its next
					// record, and the loop compares again.
					if (usedEnumerator == null || (!_inverse && oneSourceEnumeratorBase.Current.ActiveTime < usedEnumerator.Current.ActiveTime) ||
						(_inverse && oneSourceEnumeratorBase.Current.ActiveTime > usedEnumerator.Current.ActiveTime))
						usedEnumerator = oneSourceEnumeratorBase;
				}

				// All sources are exhausted, so the block may be shorter than celt or empty.
				if (usedEnumerator == null) break;
				list.Add(usedEnumerator.Current);
				usedEnumerator.SetCurrentToNextEvent();
			}

			return list;
		}

		public override void Skip(int celt)
		{
		}

		public override void Reset()
		{
			// Reset sets the first-read flag again, so sources are primed again on the next read
			// after a reset.
			foreach (var enumerator in _enumerators) enumerator.Reset();
			_readFirstTime = true;
		}
	}
}
