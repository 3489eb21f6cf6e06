/*
 * Action of type SetEventState that names its event by a plain string.
 */
using System;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class SetEventStateAction : Action
    {
        public string Event { get; set; }

        public override string Type
        {
            get { return "SetEventState"; }
        }
    }
}
