/*
 * Serializes a full-screen action. Its direction is the only constant, and no parameters are sent.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    internal class FullScreenActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var full = (FullScreenAction)action;

            // The member name is inferred from the property, so the output key is "Direction" and
            // renaming the property changes that key.
            return new 
            {
                full.Direction
            };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            return new Dictionary<string, object>();
        }
    }
}
