/*
 * Turns an action into an anonymous object holding its id and type, and leaves the constants and
 * parameters to subclasses. The element serializers pass each action they collect through a
 * serializer chosen by ActionSerializerFactory.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal abstract class ActionSerializerBase
    {
        /// <summary>
        /// The member names here (action, type, constants, parameters) are the property names the
        /// JSON serializer is given.
        /// </summary>
        public object Serialize(IAction action)
        {
            return
                new
                    {
                        action = action.Id,
                        type = action.Type,
                        constants = SerializeConstants(action),
                        parameters = SerializeParameters(action)
                    };
        }

        protected abstract object SerializeConstants(IAction action);
        protected abstract IDictionary<string, object> SerializeParameters(IAction action);
    }
}
