namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет событие двойного щелчка.
    /// </summary>
    public class DoubleClickEvent : MouseEvent
    {
        /// <summary>
        /// GetEventType maps this to the DOM event "dblclick".
        /// </summary>
        public override string Type
        {
            get { return "DoubleClick"; }
        }
    }
}
