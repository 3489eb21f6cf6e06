namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет событие, связанное с нажатием клавиши.
    /// </summary>
    public class KeyDownEvent : KeyEvent
    {
        /// <summary>
        /// GetEventType maps this to the DOM event "keydown".
        /// </summary>
        public override string Type
        {
            get { return "KeyDown"; }
        }
    }
}
