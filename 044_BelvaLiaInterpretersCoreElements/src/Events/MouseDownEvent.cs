using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Mouse event subclass whose Type always returns the string "MouseDown".
    /// </summary>
    public class MouseDownEvent : MouseEvent
    {
        public override string Type
        {
            get { return "MouseDown"; }
        }
    }
}
