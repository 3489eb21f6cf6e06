using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class ScriptAction : Action, IPriorityAction
    {
        private List<string> parameters;
        private Priority _priority;

        /// <summary>
        /// Parameters starts empty and cannot be replaced. Priority defaults to the zero value of
        /// Priority.
        /// </summary>
        public ScriptAction()
        {
            this.parameters = new List<string>();
        }

        /// <summary>
        /// Скрипт на выполнение
        /// </summary>
        public string Script { get; set; }

        /// <summary>
        /// Признак, выполняется ли скрипт на старте интерфеса (если он Startup)
        /// </summary>
        public bool IsStartup { get; set; }

        /// <summary>
        /// This IList of strings hides Action.Parameters, which is a list of ComplexParameter. Code
        /// typed as Action reads the other list.
        /// </summary>
        public IList<string> Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// Gets the type of the action.
        /// </summary>
        /// <value>The type of the action.</value>
        public override string Type
        {
            get { return "ScriptAction"; }
        }

        public Priority Priority
        {
            get { return this._priority; }
            set { this._priority = value; }
        }
    }
}
