/*
 * Builds an anonymous object describing one element for JSON output: its type id, changed
 * properties, connections, events, triggers, actions, server variables, permissions, service
 * parameters, and its children under "set". Each child is handled by a serializer chosen by the
 * child's runtime type, so the tree is serialized recursively. Subclasses customize the output
 * through the virtual hooks for properties, actions, events and service parameters.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Themes;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using BelvaLia.Interpreters.Serializers.Json.Serializers;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class ChilModelSerializerBase : ISerializer
    {
        public dynamic Serialize(IElement el)
        {
            return new
            {
                elementType = el.TypeId,
                properties = SerializeChildProperties(el),
                connections = ConnectionSerializer.SerializeConnections(el),
                events = SerializeEvents(el),
                triggers = TriggerSerialize.Serialize(el.Triggers),
                actions= SerializeActions(el),
                serverVariables = SerializeHelper.SerializeServerVariables(el.ServerVariables),
                set = SerializeChildModels(el),
                serviceParameters = SerializeServiceParameters(el),
                permissions = SerializeHelper.SerializePermissions(el.Permissions)
            };
        }

        protected virtual IDictionary<string, ComplexValue> SerializeChildProperties(IElement element)
        {
            return element.ChangedProperties;
        }

        protected virtual dynamic SerializeActions(IElement element)
        {
            IList<dynamic> actions = new List<dynamic>();

            // The event actions come first, followed by the apply-actions of the triggers. Each
            // action is serialized by a serializer that the factory picks for that action.
            foreach (IAction action in element.Events.SelectMany(x => x.Actions).Concat(element.Triggers.SelectMany(x => x.ApplyActions)))
            {
                actions.Add(ActionSerializerFactory.GetByType(action).Serialize(action));
            }

            return actions;
        }

        protected virtual dynamic SerializeEvents(IElement element)
        {
            return SerializeHelper.SerializeEvents(element.Events);
        }
        
        protected dynamic SerializeChildModels(IElement element)
        {
            // Select is deferred, so the child serializers run only when the result is enumerated,
            // not when this method returns.
            return element.Children.Select(x => ChildModelSerializeFactory.GetByType(x.GetType()).Serialize(x));
        }

        protected dynamic SerializeServerVariables(IList<ServerVariableElement> serverVariables)
        {
            return SerializeHelper.SerializeServerVariables(serverVariables);
        }

        /// <summary>
        /// Returns null here, so serviceParameters is null unless a subclass overrides this method.
        /// </summary>
        protected virtual dynamic SerializeServiceParameters(IElement el)
        {
            return null;
        }
    }
}
