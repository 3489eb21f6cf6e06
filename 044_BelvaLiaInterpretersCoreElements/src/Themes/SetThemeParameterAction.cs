using BelvaLia.Interpreters.Core.Elements.Actions;

namespace BelvaLia.Interpreters.Core.Elements.Themes
{
    public class SetThemeParameterAction : Action, IPriorityAction
    {
        /// <summary>
        /// The source value
        /// </summary>
        public GetParameterValueAction Source { get; set; }

        /// <summary>
        /// The element to change parameter of
        /// </summary>
        public IElement TargetElement { get; set; }

        /// <summary>
        /// Changes parameter of TargetElement
        /// </summary>
        public string TargetElementProperty { get; set; }

        /// <summary>
        /// The variable to change theme parameter of
        /// </summary>
        public ServerVariableElement TargetVariable { get; set; }

        /// <summary>
        /// Always Low, whatever the target element or variable.
        /// </summary>
        public Priority Priority { get { return Priority.Low; } }

        public bool UpdateType { get; set; }

        /// <summary>
        /// Returns a constant, so every instance reports the same type name.
        /// </summary>
        public override string Type
        {
            get
            {
                return "SetThemeParameterAction";
            }
        }
    }
}
