/*
 * Builds the object graph for an element nested inside another element, so the parent can embed it
 * in its children array instead of writing a file of its own. One Serialize call gathers changed
 * properties, connections, events, triggers, actions, server variables and child models. It
 * recurses into children through ChildModelSerializeFactory. Virtual hooks let subclasses replace
 * the model, actions, events and service parameters.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using BelvaLia.Interpreters.Serializers.Json.Serializers;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class ChildModelSerializerBase : ISerializer
    {
        /// <summary>
        /// The element must implement IServerVariablesContainer, because the direct cast for
        /// serverVariables throws InvalidCastException otherwise.
        /// </summary>
        public object Serialize(IElement el)
        {
            return
                new
                {
                    type = el.TypeId,
                    id = el.ShortName,
                    model = SerializeChildProperties(el),
                    connections = ConnectionSerializer.SerializeConnections(el),
                    events = SerializeEvents(el),
                    triggers = TriggerSerialize.Serialize(el.Triggers),
                    actions = SerializeActions(el),
                    serverVariables = SerializeHelper.SerializeServerVariables(((IServerVariablesContainer) el).ServerVariables),
                    children = SerializeChildModels(el),
                    serviceParameters = SerializeServiceParameters(el),
                    objectId = el.ObjectId,
                    serverTaskId = el.ServerTaskId,
                    hasConnections = el.HasConnections,
                    permissions = SerializeHelper.SerializePermissions(el.Permissions),
                    cssClass = el.CssClass,
                };
        }

        protected virtual IDictionary<string, ComplexValue> SerializeChildProperties(IElement element)
        {
            // Unlike ElementSerializerBase, which writes a list of name/value pairs, this returns
            // the changed properties as a dictionary, so the model is a JSON object keyed by
            // property name.
            return element.ChangedProperties;
        }

        protected virtual object SerializeActions(IElement element)
        {
            IList<object> jsonActions = new List<object>();
            // Event actions come first, then trigger apply-actions. ConnectionSerializer walks
            // them in the same order, and triggers refer back to these entries only by id.
            foreach (var action in element.Events.SelectMany(x => x.Actions).Concat(element.Triggers.SelectMany(x => x.ApplyActions)))
            {
                jsonActions.Add(ActionSerializerFactory.GetByType(action).Serialize(action));
            }
            return jsonActions;
        }

        protected virtual object SerializeEvents(IElement element)
        {
            return SerializeHelper.SerializeEvents(element.Events);
        }

        protected object SerializeChildModels(IElement element)
        {
            // Select is lazy, so each child's serializer runs only when the JSON writer enumerates
            // this sequence.
            return element.Children.Select(x => ChildModelSerializeFactory.GetByType(x.GetType()).Serialize(x));
        }

        protected object SerializeServerVariables(IList<ServerVariableElement> serverVariables)
        {
            return SerializeHelper.SerializeServerVariables(serverVariables);
        }

        protected virtual object SerializeServiceParameters(IElement el)
        {
            return null;
        }
    }
}
