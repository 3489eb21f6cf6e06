using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Mouse event subclass whose Type always returns the string "MouseMove".
    /// </summary>
    public class MouseMoveEvent : MouseEvent
    {
        public override string Type
        {
            get { return "MouseMove"; }
        }
    }
}
