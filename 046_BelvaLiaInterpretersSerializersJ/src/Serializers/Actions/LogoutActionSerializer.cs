/*
 * Serializes a logout action with empty constants and an empty parameter dictionary, so nothing
 * specific to the action is written.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    internal class LogoutActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            return new { };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var selected = (LogoutAction)action;

            // A new dictionary is made on each call, so results never share one instance.
            var dict = new Dictionary<string, object>();

            return dict;
        }
    }
}
