namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет событие получение фокуса.
    /// </summary>
    public class FocusEvent : EventBase
    {
        /// <summary>
        /// GetEventType maps this to the DOM event "focus".
        /// </summary>
        public override string Type
        {
            get { return "Focus"; }
        }
    }
}
