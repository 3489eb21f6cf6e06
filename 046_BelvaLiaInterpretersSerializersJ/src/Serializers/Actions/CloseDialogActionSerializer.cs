/*
 * Serializes a close-dialog action as empty constants and an empty parameter dictionary, so
 * nothing specific to the action is written.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    internal class CloseDialogActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            return new { };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            // A fresh dictionary is returned each call, so callers never share one.
            return new Dictionary<string, object>();
        }
    }
}
