using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Mouse event subclass whose Type always returns the string "MouseLeave".
    /// </summary>
    public class MouseLeaveEvent : MouseEvent
    {
        public override string Type
        {
            get { return "MouseLeave"; }
        }
    }
}
