/*
 * Produces the settings object for a top-level element of type T, which
 * JsonRenderableSerializerBase then writes out as a module file. SerializeInternal casts the
 * renderable to T and assembles the model, children, view, events, actions, connections, triggers,
 * server variables, images, service parameters and permissions. The virtual members let subclasses
 * change the model, view, children, events and service parameters without changing that layout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Core.Elements.ServiceParameters;
using BelvaLia.Interpreters.Core.Elements.Themes;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using BelvaLia.Interpreters.Serializers.Json.Serializers;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class ElementSerializerBase<T> : JsonRenderableSerializerBase where T : Element
    {
        protected override object SerializeInternal(IRenderable element)
        {
            // Throws InvalidCastException if this serializer is given an element of a type other
            // than T.
            var renderable = (T)element;
            return
                new
                {
                    model = SerializeModel(renderable),
                    children = SerializeChildModels(renderable),
                    view = SerializeView(renderable),
                    eventhandlers = SerializeEvents(renderable),
                    actions = SerializeActions(renderable),
                    connections = ConnectionSerializer.SerializeConnections(renderable),
                    triggers = TriggerSerialize.Serialize(renderable.Triggers),
                    serverVariables = SerializeHelper.SerializeServerVariables(renderable.ServerVariables),
                    images = renderable.Resources.Select(y => new {Key = y.Key, Value = y.Value.Item1}),
                    serviceParameters = SerializeServiceParameters(renderable),
                    permissions = SerializeHelper.SerializePermissions(renderable.Permissions),
                    objectId = renderable.ObjectId,
                    serverTaskId = renderable.ServerTaskId,
                    hasConnections = renderable.HasConnections,
                    id = renderable.ShortName,
                    cssClass = ((Element)renderable).CssClass,
                };
        }

        /// <summary>
        /// Uses the same order as the child serializer: event actions first, then trigger
        /// apply-actions.
        /// </summary>
        protected object SerializeActions(T element)
        {
            List<object> jsonActions = new List<object>();
            foreach (var action in element.Events.SelectMany(x => x.Actions).Concat(element.Triggers.SelectMany(x => x.ApplyActions)))
            {
                jsonActions.Add(ActionSerializerFactory.GetByType(action).Serialize(action));
            }

            return jsonActions;
        }

        protected virtual object SerializeModel(T element)
        {
            // Written as a list of {name, value} pairs rather than as an object keyed by name.
            return
                element.ChangedProperties.Select(
                    e =>
                    new
                        {
                            name = e.Key,
                            value = e.Value
                        }).ToList();
        }

        protected virtual object SerializeView(T element)
        {
            // Returns an empty string unless a subclass supplies a view.
            return string.Empty;
        }

        protected virtual object SerializeChildModels(T element)
        {
            return element.Children.Select(x => ChildModelSerializeFactory.GetByType(x.GetType()).Serialize(x));
        }

        protected virtual object SerializeEvents(T element)
        {
            return SerializeHelper.SerializeEvents(element.Events);
        }
        protected virtual object SerializeServiceParameters(T el)
        {
            // Elements without inner elements get null. Others get functionBlock set to true when
            // any of their connections has a function block at either end.
            var element = el as IHasInnerElements;

            if (element != null)
            {
                return new
                    {
                        functionBlock = element.Connections.FirstOrDefault(con => con.Source.Type == ConnectionType.FunctionBlock || con.Target.Type == ConnectionType.FunctionBlock) != null,
                    };
            }

            return null;
        }


    }
}
