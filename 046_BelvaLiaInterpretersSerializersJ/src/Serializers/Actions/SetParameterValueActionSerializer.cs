/*
 * Writes a SetParameterValueAction as its operation name plus a parameter map that holds its
 * source and target values.
 */
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;
using System.Collections.Generic;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using BelvaLia.Interpreters.Serializers.Json.Converters;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    class SetParameterValueActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var a = action as SetParameterValueAction;
            // The operation is written as its ToString text in lower case, so a value named Add
            // becomes 'add'.
            return new
            {
                Operation = a.Operation.ToString().ToLower()
            };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var a = action as SetParameterValueAction;
            // The keys are fixed as 'Source' and 'Target' whatever the values hold.
            return new Dictionary<string, object>()
            {
                { "Source", a.SourceValue },
                { "Target", a.TargetValue }
            };
        }
    }
}
