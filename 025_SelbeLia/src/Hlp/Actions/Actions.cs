/*
 * Translates event actions between the IEventActions store, which keeps each action as a name
 * string with target, parameter and flag, and ActionHlp objects carrying an ActionType. A name
 * table turns a name into the enum by its position and back. ActionsHlp reads items by index and
 * writes by clearing the store and re-adding every action.
 */
using SelbeLiaLib;

namespace SelbeLia.Hlp.Actions
{
    public class ActionHlp
    {
        public ActionType ActionType{get;set;}

        public string Target { get; set; }

        public string Param { get; set; }

        public int Flag { get; set; }

        public ActionHlp(ActionType actionType, string target, string param, int flag)
        {
            ActionType = actionType;
            Target = target;
            Param = param;
            Flag = flag;
        }

        /// <summary>
        /// Position is the enum value: "Печать" sits at index 3, so GetActionFromName("Печать")
        /// returns (ActionType)3 and GetNameForAction((ActionType)3) gives "Печать" again.
        /// </summary>
        static string[] s_actionNames = { "Открыть", "Закрыть", "Просмотр", "Печать", "Сохранить", "Присвоить", "Экспорт", "ReconnectRT", "Callback", "Выдать импульс", "Вернуться", "Выполнить", "Открыть сохраненные", "Системное" };

        public static ActionType GetActionFromName(string name)
        {
            var index = System.Array.IndexOf(s_actionNames, name);
            if (index < 0)
                return ActionType.None;
            return (ActionType) index;
        }

        public static string GetNameForAction(ActionType action)
        {
            // Any action other than None indexes the table directly, so a value outside 0–13
            // throws IndexOutOfRangeException.
            if (action == ActionType.None)
                return "";
            return s_actionNames[(int)action];
        }
    }

    /// <summary>
    /// Хелпер для работы с действиями пинов, типа "Действия" на списке операторов
    /// </summary>
    public class ActionsHlp
    {
        public readonly IEventActions EventActions;

        public ActionsHlp(IEventActions actions)
        {
            EventActions = actions;
        }

        public ActionHlp[] Actions
        {
            get
            {
                ActionHlp[] result = new ActionHlp[Count];

                for (int i = 0; i < Count; i++)
                {
                    result[i] = this[i];
                }

                return result;
            }
            set
            {
                // The store is cleared before value is read, so a null array leaves it empty and
                // then throws in the foreach.
                RemoveAll();
                foreach (ActionHlp actionHlp in value)
                {
                    Add(actionHlp);
                }
            }
        }

        public virtual int Count
        {
            get { return EventActions.Count; }
        }

        public virtual ActionHlp this[int i]
        {
            get
            {
                string action, target, param;
                int flag;
                EventActions.Item(i, out action, out target, out param, out flag);

                // A name missing from the table becomes None here, and Add writes None back as an
                // empty name.
                return new ActionHlp(ActionHlp.GetActionFromName(action), target, param, flag);
            }
            set
            {
                // Assigning one item reads every action, replaces entry i, then clears the store
                // and re-adds the whole list.
                ActionHlp[] actions = Actions;
                actions[i] = value;
                Actions = actions;
            }
        }

        public virtual void Add(ActionHlp actionHlp)
        {
            EventActions.Add(ActionHlp.GetNameForAction(actionHlp.ActionType), actionHlp.Target, actionHlp.Param, actionHlp.Flag);
        }

        public virtual void RemoveAll()
        {
            EventActions.RemoveAll();
        }
    }

}
