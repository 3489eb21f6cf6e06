/*
 * Keyboard event built on EventBase whose Type always returns "KeyUp".
 */
using System;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    public class KeyUpEvent : EventBase
    {
        public override string Type
        {
            get { return "KeyUp"; }
        }
    }
}
