namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет событие одиночного щелчка.
    /// </summary>
    public class ClickEvent : MouseEvent
    {
        /// <summary>
        /// GetEventType maps this to the DOM event "click".
        /// </summary>
        public override string Type
        {
            get { return "Click"; }
        }
    }
}
