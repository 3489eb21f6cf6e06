/*
 * Writes a CallEventAction as its event role plus the window path of its event container, with no
 * parameters.
 */
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    class CallEventActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var a = action as CallEventAction;
            // The path is taken from the container's Parent rather than from the container itself;
            // a null container gives a null EventContainer.
            return new
            {
                a.EventRole,
                EventContainer = (a.EventContainer != null) ? SerializeHelper.GetFullElementPathFromWindow(a.EventContainer.Parent) : null
            };
        }

        //Сериализация параметров.
        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            return new Dictionary<string, object>();
        }
    }
}
