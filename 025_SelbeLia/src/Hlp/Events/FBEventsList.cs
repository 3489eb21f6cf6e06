/*
 * Lists the events declared by a tree item's function block and lets each event's category and
 * enabled state be read and changed. Each FBEventDef keeps the block's defaults and reads or
 * writes an IAlarmCondition stored in the item's Channels properties under the event's index.
 * While none is stored the defaults apply, and the first setter call creates a condition from the
 * defaults, changes one value and stores it.
 */
using System;
using SelbeLia.Common;
using SelbeLia.Common.Events;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Events
{
    public class FBEventsList
    {
        /// <summary>
        /// Its FBObject supplies the event list, and its properties hold the per-event alarm
        /// conditions.
        /// </summary>
        public readonly ITreeItemHlp Item;

        public class FBEventDef
        {
            readonly FBEventsList _list;

            public readonly int Index;
            public readonly string Name;
            public readonly int DefaultCategory;
            public readonly FBEventFlags Flags;

            /// <summary>
            /// COM class instantiated by CreateNewAlarmCondition.
            /// </summary>
            private static readonly Type AlarmConditionType = Type.GetTypeFromCLSID(new Guid("{24C6342C-DC5D-4083-9CDC-83BDAB2D9213}"));

            public FBEventDef(FBEventsList list, int index, string name, int defaultCategory, FBEventFlags flags)
            {
                _list = list;
                Index = index;
                Name = name;
                DefaultCategory = defaultCategory;
                Flags = flags;
            }
            /// <summary>
            /// Stored under the event's Index in the Channels category; null when no condition has
            /// been stored.
            /// </summary>
            public IAlarmCondition AlarmCondition
            {
                get
                {
                    return (IAlarmCondition)_list.Item.Properties.GetProperty(CatID.Channels, Index, false, null);
                }
                set
                {
                    _list.Item.Properties.SetProperty(CatID.Channels, Index, value);
                }

            }

            /// <summary>
            /// Example: with DefaultCategory 3 and no stored condition, get returns 3. Setting 5
            /// creates a condition seeded with 3 and the default enabled state, sets 5 and stores
            /// it, so later gets return 5.
            /// </summary>
            public int EventCategory
            {
                get
                {
                    IAlarmCondition ac = AlarmCondition;
                    if (ac == null) return DefaultCategory;
                    else return ac.CategoryID;
                }
                set
                {
                    IAlarmCondition ac = AlarmCondition;
                    if (ac == null)
                    {
                        ac = CreateNewAlarmCondition();
                        ac.CategoryID = value;
                        AlarmCondition = ac;
                    }
                    else
                        ac.CategoryID = value;
                }
            }

            /// <summary>
            /// With no stored condition, the event counts as enabled unless its Disable flag bit is
            /// set.
            /// </summary>
            public bool Enabled
            {
                get
                {
                    IAlarmCondition ac = AlarmCondition;
                    if (ac == null) return (Flags & FBEventFlags.Disable) == 0;
                    else return ac.Enabled;
                }
                set
                {
                    IAlarmCondition ac = AlarmCondition;
                    if (ac == null)
                    {
                        ac = CreateNewAlarmCondition();
                        ac.Enabled = value;
                        AlarmCondition = ac;
                    }
                    else
                        ac.Enabled = value;
                }
            }

            /// <summary>
            /// Seeds from the current getters; when called from a setter no condition is stored
            /// yet, so these return the defaults.
            /// </summary>
            private IAlarmCondition CreateNewAlarmCondition()
            {
                var result = (IAlarmCondition)Activator.CreateInstance(AlarmConditionType);
                result.CategoryID = EventCategory;
                result.Enabled = Enabled;
                return result;
            }
        }

        public FBEventsList(ITreeItemHlp item)
        {
            Item = item;
        }

        /// <summary>
        /// Null when FBObject does not implement IFBEvents; Events needs a non-null value.
        /// </summary>
        private IFBEvents FB
        {
            get { return Item.FBObject as IFBEvents; }
        }

        /// <summary>
        /// Builds new definitions on every read by querying the count and then each event by index;
        /// different instances for the same index share state through the stored condition.
        /// </summary>
        public FBEventDef[] Events
        {
            get
            {
                IFBEvents FB = this.FB;
                int c;
                FB.get_EventCount(out c);
                FBEventDef[] result = new FBEventDef[c];
                for (int i = 0; i < c; i++)
                {
                    string name;
                    int category;
                    uint flags;
                    FB.get_Event(i, out name, out category, out flags);
                    result[i] = new FBEventDef(this, i, name, category, (FBEventFlags)flags);
                }
                return result;
            }
        }

    }
}
