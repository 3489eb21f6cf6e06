using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// EventBase subclass whose Type always returns the fixed string "ValueChanged".
    /// </summary>
    public class ValueChangedEvent : EventBase
    {
        public override string Type
        {
            get { return "ValueChanged"; }
        }
    }
}
