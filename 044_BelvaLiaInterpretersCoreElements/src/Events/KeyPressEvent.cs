namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет событие, связанное с нажатием и отпусканием клавиши.
    /// </summary>
    public class KeyPressEvent : KeyEvent
    {
        /// <summary>
        /// GetEventType maps this to the DOM event "keypress".
        /// </summary>
        public override string Type
        {
            get { return "KeyPress"; }
        }
    }
}
