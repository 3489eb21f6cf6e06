using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Mouse event subclass whose Type always returns the string "MouseEnter".
    /// </summary>
    public class MouseEnterEvent : MouseEvent
    {
        public override string Type
        {
            get { return "MouseEnter"; }
        }
    }
}
