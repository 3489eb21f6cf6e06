using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// EventBase subclass whose Type always returns the fixed string "Tick".
    /// </summary>
    public class TickEvent : EventBase
    {
        public override string Type
        {
            get { return "Tick"; }
        }
    }
}
