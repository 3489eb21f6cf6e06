/*
 * Bridges event enumeration between managed and COM code in both directions. EnumEventsAdapter
 * exposes a managed EventEnumerator as the COM IEnumEvents interface and writes fetched records
 * into a caller's buffer, either as EVENT_REC or as EVENT_INTERNAL. NetToComEnumerator does the
 * reverse: it asks a provider's archive for a COM IEnumEvents and reads EVENT_INTERNAL records
 * back into EventRec objects. The two sides meet at NextInternal, so both must agree on the
 * EVENT_INTERNAL size and field layout. Every adapter call traces an exception and then rethrows
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using SelbeLia.Hlp.Events;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp;
using AlvaVio.Library;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Interfaces;
using SelbeLia.Archive.Events.Reading;

namespace SelbeLia.Archive.Events.Adapters
{
	/// <summary>
	/// Организовано как адаптер, т.к. ранее перечислитель совмещал в себе все функции с этим интерфейсом
	/// Теперь с клиентской стороны был изменен, т.к. фильр событий более не была структурой массива
	/// поэтому был заменен интерфейс перечислителя
	/// </summary>
	[ComVisible(true)]
	[Guid("24FB299F-F415-4add-9BCB-350B43550341")]
	public class EnumEventsAdapter : SelbeLia.Interfaces.IEnumEvents
	{
		private readonly SelbeLia.Archive.Events.Reading.EventEnumerator _enumerator;

		public EnumEventsAdapter(SelbeLia.Archive.Events.Reading.EventEnumerator enumerator)
		{
			_enumerator = enumerator;
		}

		/// <summary>
		/// The buffer at pEvents must have room for celt EVENT_REC structures laid end to end.
		/// Record i goes at offset i times the structure size, so with a size of 100 the third
		/// record starts at byte 200. The return value is 0 even when fewer records than celt came
		/// back, so the caller must read pCeltFetched.
		/// </summary>
		public Int32 Next(int celt, IntPtr pEvents, out int pCeltFetched)
		{
			try
			{
				List<EventRec> events = _enumerator.Next(celt);
				pCeltFetched = events.Count;
				int sizeOfEventRec = Marshal.SizeOf(typeof(EVENT_REC));
				for(int i = 0; i < events.Count; i++)
                {
					IntPtr mem = IntPtr.Add(pEvents, sizeOfEventRec * i);
					// Passing false to StructureToPtr means any previous contents at the
					// destination are not released before the new record is written.
					Marshal.StructureToPtr(events[i].ToCom(), mem, false);
                }
				return 0;
			}
			catch (Exception x)
			{
				// The exception is only logged here and then rethrown, so the caller still sees
				// the failure.
				TimedTrace.WriteException(false, x);
				throw;
			}
		}

		/// <summary>
		/// NetToComEnumerator.NextInternal is the reader of this output. Unlike Next there is no
		/// return code, so pCeltFetched is the only result.
		/// </summary>
		public void NextInternal(int celt, IntPtr pEvents, out int pCeltFetched)
		{
			try
			{
				List<EventRec> events = _enumerator.Next(celt);
				pCeltFetched = events.Count;
				// The internal layout and stride (EVENT_INTERNAL), as NetToComEnumerator reads them. A
				// record carries what EventRec holds: its last update time stands for the inactive and
				// ack times, which the reader takes only where the state says they apply.
				int sizeOfEventInternal = Marshal.SizeOf(typeof(EVENT_INTERNAL));
				for (int i = 0; i < events.Count; i++)
				{
					EventRec e = events[i];
					var lastUpdateTime = e.LastUpdateTime.DateTimeUtcToFILETIME();
					Marshal.StructureToPtr(new EVENT_INTERNAL
					{
						eventID = e.EventID,
						nSourceID = e.SourceID,
						nObjectID = e.ObjectID,
						nCondition = e.Condition,
						nSubcondition = e.Subcondition,
						nEventSourceType = (short)e.EventSourceType,
						wNewState = (ushort)e.NewState,
						wQuality = e.Quality,
						ftActiveTime = e.ActiveTime.DateTimeUtcToFILETIME(),
						ftInactiveTime = lastUpdateTime,
						ftAckTime = lastUpdateTime,
						nActorID = e.ActorID,
						dwEventType = (uint)e.EventType,
						bAckRequired = (uint)(e.AckRequired ? 1 : 0),
						nCategory = e.EventCategory,
						dwSeverity = e.Severity,
						szMessage = e.Message,
						szComment = e.Comment,
					}, IntPtr.Add(pEvents, sizeOfEventInternal * i), false);
				}
			}
			catch (Exception x)
			{
				TimedTrace.WriteException(false, x);
				throw;
			}
		}

		public void Skip(int celt)
		{
			try
			{
				_enumerator.Skip(celt);
				return;
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(false, e);
				throw;
			}
		}

		public void Reset()
		{
			try
			{
				_enumerator.Reset();
				return;
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(false, e);
				throw;
			}
		}

		/// <summary>
		/// The new adapter wraps a clone of the underlying enumerator, not this adapter's own
		/// enumerator.
		/// </summary>
		public void Clone(out IEnumEvents ppEnum)
		{
			try
			{
				ppEnum = new EnumEventsAdapter(_enumerator.Clone());
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(false, e);
				throw;
			}
		}

		public void Prev(Int32 celt, IntPtr pEvents, out Int32 pCeltFetched)
		{
			throw new NotImplementedException();
		}

	}




	/// <summary>
	/// Преобразование из нетного интерфейса в комовский
	/// </summary>
	internal class NetToComEnumerator : OneSourceEnumeratorBase
	{
		private IEnumEvents _enumEvents;

		private IProjectHlp _project;


		/// <summary>
		/// The COM enumerator is opened straight away in Init, so a failure to open it surfaces
		/// from this factory call.
		/// </summary>
		public static NetToComEnumerator New(ITreeItemHlp provider, EventFilterData filterData, bool inverse)
		{
			var newEnum = new NetToComEnumerator();
			newEnum.Init(filterData, inverse, provider);
			return newEnum;
		}


		/// <summary>
		/// The project is kept so that each record read later can be resolved by EventRec.New. The
		/// COM form of the derived filter is disposed as soon as EnumEvents returns, and inverse is
		/// passed as 1 or 0.
		/// </summary>
		private void Init(EventFilterData filterData, bool inverse, ITreeItemHlp provider)
		{
			_project = provider.Project;
			using (var evFlt = filterData.CreateNewOneForChildComEnumerator().ToCom())
				((IEventArchive)provider.Archive).EnumEvents(evFlt, inverse ? 1 : 0, out _enumEvents);
		}


		/// <summary>
		/// A CoTaskMem block sized for celt records is handed to the COM enumerator. Only cGot
		/// records are then read, advancing by the structure size. For example, with celt 10 and
		/// cGot 4, offsets 0 to 3 times the size are read.
		/// </summary>
		protected override List<EventRec> NextInternal(int celt)
		{
			var evSize = (Int32)Marshal.SizeOf(typeof(EVENT_INTERNAL));
			var evInstPtr = Marshal.AllocCoTaskMem(evSize * celt);

			_enumEvents.NextInternal(celt, evInstPtr, out var cGot);

			var evRecs = new List<EventRec>();
			var pT = evInstPtr;
			for (Int32 ll = 0; ll < cGot; ++ll)
			{
				var evInt = EVENT_INTERNAL.Unmarshall(pT, true);
				evRecs.Add(EventRec.New(EventData.From(evInt), _project));
				pT = pT + evSize;
			}
			// The block is freed only after the loop, because every record is read out of it
			// first.
			Marshal.FreeCoTaskMem(evInstPtr);

			return evRecs;
		}


		/// <summary>
		/// Skip and Reset pass straight through to the COM enumerator, so its position is the only
		/// one that moves.
		/// </summary>
		public override void Skip(int celt)
		{
			_enumEvents.Skip(celt);
		}


		public override void Reset()
		{
			_enumEvents.Reset();
		}
	}




}
