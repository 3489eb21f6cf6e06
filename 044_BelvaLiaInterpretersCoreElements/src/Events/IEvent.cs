/*
 * A renderable event that holds connections, named complex-value parameters and a read-only action
 * collection, and returns strings for its handler call, handler name and event type.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Base;


namespace BelvaLia.Interpreters.Core.Elements.Events
{
    public interface IEvent : IConnectionHolder, IRenderable
    {

        string Type { get; }
        IDictionary<string, ComplexValue> Parameters { get; set; }
        ActionCollection Actions { get; }
        string GetEventHandlerCall();
        string GetEventHandlerName();
        string GetEventType();

        bool IsTriggerEvent { get; set; }

        void SetActionsParent(IElement parent);
    }
}
