/*
 * Base for events attached to elements. Each event holds an action collection, a parameter
 * dictionary and connections, and derives its client id from its parent. GetEventHandlerName and
 * GetEventHandlerCall turn that client id into an event_<clientId> function name and its call
 * text. GetEventType maps the event Type onto a DOM event name. Events compare equal by Type
 * alone, which fits how EventCollection merges events of the same type.
 */
using System;
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет базовый тип события.
    /// </summary>
    public abstract class EventBase : IEvent, IEquatable<EventBase>
    {
        /// <summary>
        /// SetActionsParent replaces this collection while it is empty, so code should read it
        /// through Actions rather than keep a reference.
        /// </summary>
        private ActionCollection actions;

        #region IEvent Members

        /// <summary>
        /// Получает тип события.
        /// </summary>
        public abstract string Type { get; }

        #endregion

        #region IRenderable Members

        public string Id { get; set; }

        public string ClientId
        {
            get { return GetClientId(); }
        }

        public IRenderable Parent { get; set; }
        #endregion

        /// <summary>
        /// Parent is still null while the constructor runs, so this form always gives the action
        /// collection a null owner. SetActionsParent can set an owner later, as long as the
        /// collection is still empty.
        /// </summary>
        public EventBase()
        {
            actions = new ActionCollection(this.Parent);
            Parameters = new Dictionary<string, ComplexValue>();
            Connections = new RenderableCollection<IConnection>();
            IsTriggerEvent = false;
        }

        public EventBase(IElement parent)
        {
            actions = new ActionCollection(parent);
            Parameters = new Dictionary<string, ComplexValue>();
            Connections = new RenderableCollection<IConnection>();
            IsTriggerEvent = false;
        }

        /// <summary>
        /// Gets the actions.
        /// </summary>
        /// <value>The actions.</value>
        public ActionCollection Actions
        {
            get { return actions; }
        }

        #region IParametersHolder Members
        public IDictionary<string, ComplexValue> Parameters { get; set; }

        #endregion

        public virtual string GetEventHandlerCall()
        {
            // A client id of "page_btn" gives the call text "event_page_btn(event);".
            return string.Format("{0}(event);", GetEventHandlerName());
        }

        public virtual string GetEventHandlerName()
        {
            return string.Format("event_{0}", ClientId);
        }

        public virtual string GetEventType()
        {
            // Mouse enter and leave map to mouseover and mouseout. Other types, such as custom
            // ones, only lose their spaces; for example, "Value Changed" becomes "ValueChanged".
            switch (Type)
            {
                case "LostFocus":
                    return "blur";
                case "Focus":
                    return "focus";
                case "KeyDown":
                    return "keydown";
                case "KeyPress":
                    return "keypress";
                case "KeyUp":
                    return "keyup";
                case "MouseDown":
                    return "mousedown";
                case "MouseMove":
                    return "mousemove";
                case "MouseEnter":
                    return "mouseover";
                case "MouseLeave":
                    return "mouseout";
                case "MouseUp":
                    return "mouseup";
                case "Click":
                    return "click";
                case "DoubleClick":
                    return "dblclick";
                default:
                    return Type.Replace(" ", "");
            }
        }

        /// <summary>
        /// Sets the actions parent for those that don't have a parent
        /// </summary>
        /// <param name="parent">The parent.</param>
        public virtual void SetActionsParent(IElement parent)
        {
            // Only a null or empty collection is replaced, so actions already added keep the owner
            // their collection was created with.
            if (this.actions == null || actions.Count == 0)
                this.actions = new ActionCollection(parent);
        }

        protected virtual string GetClientId()
        {
            if (string.IsNullOrEmpty(Id) == false)
            {
                if (Parent != null)
                    return string.Format("{0}_{1}", Parent.ClientId, Id);
                else
                    return Id;
            }
            return string.Empty;
        }

        #region IEquatable<EventBase> Members

        /// <summary>
        /// The same reference or the same Type string counts as equal, so two Click events on
        /// different elements compare equal; null never does.
        /// </summary>
        public bool Equals(EventBase other)
        {
            if (this == other)
                return true;
            else if (other == null)
                return false;

            return this.Type == other.Type;
        }

        #endregion

        #region IConnectionHolder Members

        public RenderableCollection<IConnection> Connections { get; set; }

        public bool IsTriggerEvent { get; set; }

        #endregion
    }
}
