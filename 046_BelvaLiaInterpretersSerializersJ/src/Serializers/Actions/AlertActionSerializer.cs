/*
 * Turns an alert action into the two parts this override pair supplies: no constants, and one
 * parameter that carries the alert text under the key "Message".
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    internal class AlertActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            return new { };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            // The cast throws InvalidCastException if this serializer is given any other action
            // type.
            var alert = (AlertAction)action;

            return new Dictionary<string, object>
            {
                {"Message", alert.Text}
            };
        }
    }
}
