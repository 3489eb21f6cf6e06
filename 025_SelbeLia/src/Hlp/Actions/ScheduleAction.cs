/*
 * Applies the ActionsHlp pattern to an ISchedule: each ScheduleActionHlp adds a repeat type and a
 * date, the indexer reads through GetAction, and setting Actions or one item clears the schedule
 * and re-adds every entry.
 */
using System;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Actions
{
    public class ScheduleActionHlp : ActionHlp
    {
        public ActionRepeatType Repeat { get; set; }

        public DateTime Date { get; set; }

        public ScheduleActionHlp(ActionType actionType, string target, string param, int flag, ActionRepeatType repeat, DateTime date)
            : base(actionType, target, param, flag)
        {
            Repeat = repeat;
            Date = date;
        }
    }

    public class ScheduleActionsHlp
    {
        private readonly ISchedule _schedule;
        public ScheduleActionsHlp(ISchedule schedule)
        {
            _schedule = schedule;
        }

        public ScheduleActionHlp[] Actions
        {
            get
            {
                ScheduleActionHlp[] result = new ScheduleActionHlp[Count];

                for (int i = 0; i < Count; i++)
                {
                    result[i] = this[i];
                }

                return result;
            }
            set
            {
                // Clearing first means a null value leaves the schedule empty before the foreach
                // throws.
                RemoveAll();
                foreach (ScheduleActionHlp actionHlp in value)
                {
                    Add(actionHlp);
                }
            }
        }

        public int Count
        {
            get { return _schedule.Count; }
        }

        public ScheduleActionHlp this[int i]
        {
            get
            {

                string action, target, param;
                RepeatType repeat;
                DateTime date;
                // Here target precedes action, both in GetAction and in _schedule.Add, the reverse
                // of the IEventActions calls.
                _schedule.GetAction(i, out target, out action, out param, out repeat, out date);

                // The schedule keeps no flag, so every read gives Flag 0 and Add never passes it
                // on; the repeat value converts between RepeatType and ActionRepeatType by its
                // numeric value.
                return new ScheduleActionHlp(ActionHlp.GetActionFromName(action), target, param, 0, (ActionRepeatType)repeat, date);
            }
            set
            {
                ScheduleActionHlp[] actions = Actions;
                actions[i] = value;
                Actions = actions;
            }
        }

        public void Add(ScheduleActionHlp actionHlp)
        {
            _schedule.Add(actionHlp.Target, ActionHlp.GetNameForAction(actionHlp.ActionType), actionHlp.Param, (RepeatType)actionHlp.Repeat, actionHlp.Date);
        }

        public void RemoveAll()
        {
            _schedule.RemoveAll();
        }
    }
}
