/*
 * Builds a core event object from a data-model event. The concrete event class is chosen from the
 * event's role string, and unknown roles fall back to a custom event that carries the role. The
 * event gets a converted id and the given parent, and its result parameters are converted,
 * optionally connected and registered in the context. The event is then stored in the context's
 * element table under the original data-model id. Actions are not converted here; they are
 * appended to the caller's list for later processing.
 */
using System;
using System.Collections.Generic;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using DataModel = SelbeLia.View.Model.DataModel;
using KeyDownEvent = BelvaLia.Interpreters.Core.Elements.Events.KeyDownEvent;
using KeyUpEvent = BelvaLia.Interpreters.Core.Elements.Events.KeyUpEvent;
using ClickEvent = BelvaLia.Interpreters.Core.Elements.Events.ClickEvent;
using CustomEvent = BelvaLia.Interpreters.Core.Elements.Events.CustomEvent;
using DoubleClickEvent = BelvaLia.Interpreters.Core.Elements.Events.DoubleClickEvent;
using FocusEvent = BelvaLia.Interpreters.Core.Elements.Events.FocusEvent;
using KeyPressEvent = BelvaLia.Interpreters.Core.Elements.Events.KeyPressEvent;
using MouseDownEvent = BelvaLia.Interpreters.Core.Elements.Events.MouseDownEvent;
using MouseEnterEvent = BelvaLia.Interpreters.Core.Elements.Events.MouseEnterEvent;
using MouseLeaveEvent = BelvaLia.Interpreters.Core.Elements.Events.MouseLeaveEvent;
using MouseMoveEvent = BelvaLia.Interpreters.Core.Elements.Events.MouseMoveEvent;
using MouseUpEvent = BelvaLia.Interpreters.Core.Elements.Events.MouseUpEvent;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    public class EventsProcessor
    {
        public static IEvent Process(DataModel.Event e, IList<DataModel.Action> actions, IElement parent, Html5ModelBridge bridge,
            Dictionary<IRenderable, List<Tuple<DataModel.Parameter, DataModel.Connection>>> elementsConnectionDictionary,
            ProcessingContext ctx)
        {
            IEvent result = null;
            // Role strings are compared case-sensitively. "LostFocus" maps to the blur event, and
            // a role such as "Tick" becomes a CustomEvent named "Tick".
            switch (e.Role)
            {
                case "Click":
                    result = new ClickEvent();
                    break;

                case "DoubleClick":
                    result = new DoubleClickEvent();
                    break;

                case "Focus":
                    result = new FocusEvent();
                    break;

                case "LostFocus":
                    result = new BelvaLia.Interpreters.Core.Elements.Events.BlurEvent();
                    break;

                case "KeyPress":
                    result = new KeyPressEvent();
                    break;

                case "KeyDown":
                    result = new KeyDownEvent();
                    break;

                case "KeyUp":
                    result = new KeyUpEvent();
                    break;

                case "MouseDown":
                    result = new MouseDownEvent();
                    break;

                case "MouseUp":
                    result = new MouseUpEvent();
                    break;

                case "MouseMove":
                    result = new MouseMoveEvent();
                    break;

                case "MouseEnter":
                    result = new MouseEnterEvent();
                    break;

                case "MouseLeave":
                    result = new MouseLeaveEvent();
                    break;

                default:
                    result = new CustomEvent(e.Role);
                    break;
            }

            result.Id = BridgeConverter.ConvertUID(e.ID);
            result.Parent = parent;
            // The parent is passed on to the event's actions as well as to the event itself.
            result.SetActionsParent(parent);

            // Results may be null, in which case the event gets no parameters.
            if (e.Results != null)
            {
                foreach (var parameter in e.Results)
                {
                    // Roles must be unique per event. The first parameter with a given role is
                    // kept, and each later one only raises a warning tagged with that parameter,
                    // so it is neither converted nor registered.
                    if (result.Parameters.ContainsKey(parameter.Role))
                        bridge.OnMessage(Resources.EventsProcessor_Process_Два_параметра_с_одинаковой_ролью__последний_параметр_будет_проигнорирован,
                            ModelBridgeMessageTypes.Warning, parameter.Tag);
                    else
                    {
                        // The stored value pairs the source parameter with its value converted
                        // according to the parameter's ST type.
                        result.Parameters.Add(parameter.Role, new ComplexValue(parameter,
                            BridgeConverter.ConverParameterValueBySTType(parameter.ID.STType, parameter.Value, ctx, null)));

                        // Connection prototypes are collected only for roles the restriction
                        // factory allows, into the caller-supplied dictionary keyed by renderable.
                        if (RestrictionFactory.IsConnectionsSupported(result, parameter.Role))
                        {
                            ParametersProcessor.AddConnectionPrototype(result, parameter, elementsConnectionDictionary);
                        }

                        // Registering the parameter by its ID lets later steps look it up through
                        // the context.
                        ctx.Parameters.Add(parameter.ID, parameter);
                    }
                }
            }

            foreach (var item in e.Actions)
            {
                actions.Add(item);
            }

            // The key is the unconverted data-model id, while the event's own Id holds the
            // converted form.
            ctx.Elements.Add(e.ID, result);

            return result;
        }
    }
}
