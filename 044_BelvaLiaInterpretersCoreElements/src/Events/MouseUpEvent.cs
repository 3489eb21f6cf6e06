using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Mouse event subclass whose Type always returns the string "MouseUp".
    /// </summary>
    public class MouseUpEvent : MouseEvent
    {
        public override string Type
        {
            get { return "MouseUp"; }
        }
    }
}
