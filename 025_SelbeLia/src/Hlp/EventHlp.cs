/*
 * Wraps an event function block and exposes its message pattern and its event category, severity,
 * acknowledgement and sound settings. Each setting is stored in the block's Scale-category
 * properties, and each setter records the change through ApplyChange. The alarm cache index is
 * looked up lazily and dropped on item notifications, and IsEventAcked uses it to read the current
 * acknowledgement state from the alarm manager. GetMessage fills {name} placeholders in the
 * pattern with runtime values from the pattern input pins.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AlvaVio.OPC;
using SelbeLia.Common;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
	/// <summary>
	/// Событийный ФБ.
	/// </summary>
	public class EventHlp : ParserHlp
	{
		public EventHlp(ITreePin treePin)
			: base(treePin)
		{
		}

		/// <summary>
		/// Входы ФБ-источника, содержащегося в шаблоне текста события.
		/// </summary>
		public InnerPinHlp[] PatternInputs
		{
			get { return GetInnerPins(1); }
		}

		public override InnerPinHlp[] AllInnerPins
		{
			get
			{
				// Base pins come first, then the pattern inputs; when there are no pattern inputs
				// the base array is returned as is.
				var a = base.AllInnerPins;
				var b = PatternInputs;
				if (b.Length == 0)
					return a;
				return a.Concat(b).ToArray();
			}
		}

		/// <summary>
		/// Шаблон, вводимый пользователем для текста.
		/// </summary>
		public String Pattern
		{
			get { return ((IEventFB)FBObject).Pattern; }
			set { ((IEventFB)FBObject).Pattern = value; }
		}

		public int EventCategoryId
		{
			// Defaults when the property is absent: category 0 here, severity 800, acknowledgement
			// required true, merge with category sound false, sound file null.
			get { return Properties.GetIntProperty(CatID.Scale, (int)PropID.Scale.EventCategory, false, 0); }
			set
			{
				Properties.SetProperty(CatID.Scale, (int)PropID.Scale.EventCategory, value);
				ApplyChange("Задание категории для " + DisplayName);
			}
		}

		public int EventSeverityId
		{
			get { return Properties.GetIntProperty(CatID.Scale, (int)PropID.Scale.EventSeverity, false, 800); }
			set
			{
				Properties.SetProperty(CatID.Scale, (int)PropID.Scale.EventSeverity, value);
				ApplyChange("Задание приоритета для " + DisplayName);
			}
		}

		public bool EventAckRequired
		{
			get { return Properties.GetBoolProperty(CatID.Scale, (int)PropID.Scale.EventAckRequired, false, true); }
			set
			{
				Properties.SetProperty(CatID.Scale, (int)PropID.Scale.EventAckRequired, value);
				ApplyChange("Необходимость квитирования для " + DisplayName);
			}
		}

		public bool EventMergeSoundCategory
		{
			get { return Properties.GetBoolProperty(CatID.Scale, (int)PropID.Scale.EventMergeSoundCategory, false, false); }
			set
			{
				Properties.SetProperty(CatID.Scale, (int)PropID.Scale.EventMergeSoundCategory, value);
				ApplyChange("Объединить со звуком категории " + DisplayName);
			}
		}

		public string EventSoundFile
		{
			get { return Properties.GetStringProperty(CatID.Scale, (int)PropID.Scale.EventSoundFile, false, null); }
			set
			{
				Properties.SetProperty(CatID.Scale, (int)PropID.Scale.EventSoundFile, value);
				ApplyChange("Объединить со звуком категории " + DisplayName);
			}
		}

		/// <summary>
		/// -1 marks the index as not yet resolved; OnItemNotify resets it to this value.
		/// </summary>
		private int _alarmCacheIndex = -1;

		public int AlarmCacheIndex
		{
			get
			{
				// A negative result from GetCacheIndex is not remembered as resolved, so the
				// lookup is repeated on the next read.
				if (_alarmCacheIndex < 0)
				{
					var id = new EventUniqueId { nEventSourceType = 2 };
					_alarmCacheIndex = Project.AlarmManager.COMServer.GetCacheIndex(id, (int)((IFBEvents)FBObject).AlarmID, false);
				}

				return _alarmCacheIndex;
			}
		}

		public bool? IsEventAcked
		{
			get
			{
				var cacheIndex = AlarmCacheIndex;
				if (cacheIndex < 0)
					return null;
				var evs = Project.AlarmManager.GetEventsByCacheIndex(new[] { cacheIndex });
				// Null means the state is unknown: no cache index, or the alarm manager did not
				// return exactly one event.
				if (evs == null || evs.Length != 1)
					return null;
				return (evs[0].wNewState & (int)SelbeLia.Hlp.Events.OpcEventState.Acked) != 0;
			}
		}

		public override void OnItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
		{
			// Relies on enum order: every kind declared up to and including wnDeleted invalidates
			// the cached index before the base handler runs.
			if (kind <= EItemWrapperNotifyKind.wnDeleted)
				_alarmCacheIndex = -1;

			base.OnItemNotify(kind, data, flags);
		}

		/// <summary>
		/// Example: pattern "T={Temp} C" with a pin named Temp whose runtime value is 42 gives
		/// "T=42 C". A placeholder with no matching or unconnected pin stays in the text, and a
		/// null value becomes empty. A positive stateId reads the runtime pin of that state;
		/// otherwise the default runtime pin is used.
		/// </summary>
		public string GetMessage(long stateId)
		{
			var res = Pattern;
			if (String.IsNullOrEmpty(res))
				return String.Empty;

			// The lazy match takes at least one character and no '{' inside, so in "{{x}" only
			// "{x}" matches.
			var matches = Regex.Matches(res, @"{[^{]+?}");
			if (matches.Count == 0)
				return res;

			var pins = PatternInputs;

			foreach (Match match in matches)
			{
				var prop = match.Value;
				var propName = prop.Substring(1, prop.Length - 2);

				var tree = pins.FirstOrDefault(x => x.Name == propName)?.FirstConnectedItem;

				if (tree != null)
				{
					var rtpin = stateId > 0 ? tree.GetRTPin(stateId) : tree.GetRTPin();
					var str = rtpin?.Value?.Value;
					// Replace substitutes every occurrence, so a placeholder repeated in the
					// pattern is filled on its first match.
					res = res.Replace(prop, str != null ? str.ToString() : String.Empty);
				}
			}

			return res;
		}
	}
}
