namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет событие потери фокуса.
    /// </summary>
    public class BlurEvent : EventBase
    {
        /// <summary>
        /// GetEventType maps this to the DOM event "blur".
        /// </summary>
        public override string Type
        {
            get { return "LostFocus"; }
        }
    }
}
