/*
 * Abstract base of the element tree. Each Element owns its children, attributes, appearances,
 * events, triggers, actions, connections, server variables, changed properties and permissions,
 * all created in the constructor; every collection that takes an owner gets this element. ClientId
 * is computed on each read by joining the Parent's ClientId and this Id with an underscore, so ids
 * nest down the tree. FindElement searches this element and its Children, optionally descending
 * through each child's own FindElement, and returns the first Id match.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Appearances;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Themes;
using BelvaLia.Interpreters.Core.Elements.Connection;
using SelbeLia.View.Model.DataModel;

namespace BelvaLia.Interpreters.Core.Elements
{
    public abstract class Element : IElement
    {
        /// <summary>
        /// These backing fields are exposed by getters only, except permissions, which Permissions
        /// can replace. Connections and ServerVariables are auto-properties with public setters
        /// instead.
        /// </summary>
        private ElementCollection children;
        private AppearanceCollection appearance;
        private ElementAttributeCollection attributes;
        private EventCollection events;
        private PropertiesDictionary changedProperties;
        private RenderableCollection<BaseTrigger> triggers;
        private List<Permission> permissions;
        private RenderableCollection<IAction> actions;


        public Element()
        {
            children = new ElementCollection(this);
            appearance = new AppearanceCollection(this);
            attributes = new ElementAttributeCollection(this);
            events = new EventCollection(this);
            changedProperties = new PropertiesDictionary();
            Connections = new RenderableCollection<IConnection>(this);
            ServerVariables = new RenderableCollection<ServerVariableElement>(this);
            triggers = new RenderableCollection<BaseTrigger>(this);
            actions = new RenderableCollection<IAction>(this);
            permissions = new List<Permission>();
        }

        public string Id { get; set; }

        public int Order { get; set; }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public string ClientId
        {
            get { return GetClientId(); }
        }

        /// <summary>
        /// Returns empty here, so a subclass that does not override it shows as "id()" in ToString.
        /// </summary>
        public virtual string Type
        {
            get { return string.Empty; }
        }

        public string TypeId { get; set; }

        public string Tooltip { get; set; }

        public string CssClass { get; set; }

        public IRenderable Parent { get; set; }

        public ElementCollection Children
        {
            get { return children; }
        }

        public ElementAttributeCollection Attributes
        {
            get { return attributes; }
        }

        public AppearanceCollection Appearances
        {
            get { return appearance; }
        }

        public EventCollection Events
        {
            get { return events; }
        }

        public IDictionary<string, System.Tuple<string, System.Windows.Size>> Resources { get; set; }

        public bool Flash { get; set; }

        public string RoleAttribute { get; set; }

        public string TreeObject { get; set; }

        public string ShortName { get; set; }

        public long ObjectId { get; set; }

        public int ServerTaskId { get; set; }

        public bool HasConnections { get; set; }

        /// <summary>
        /// An empty Id gives an empty string even when a Parent exists. For example, a parent
        /// ClientId "win1" and Id "btn" give "win1_btn", and no parent gives "btn". If the parent's
        /// ClientId is empty, the result is "_btn". Nothing is cached; the ClientId getter calls
        /// this method every time.
        /// </summary>
        protected virtual string GetClientId()
        {
            if (!string.IsNullOrEmpty(Id))
            {
                if (Parent != null)
                    return string.Format("{0}_{1}", Parent.ClientId, Id);
                return Id;
            }
            return string.Empty;
        }

        /// <summary>
        /// Id "btn" with Type "X" prints "btn(X)". Without an Id the result is empty, whatever Type
        /// is.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Id))
                return string.Format("{0}({1})", Id, Type);
            return string.Empty;
        }

        /// <summary>
        /// id must not be null, because id.Equals is called first. A Document never matches itself,
        /// but it still searches its children, and a Document child does match at the loop check.
        /// The search is depth-first pre-order: each child's Id is tested, then its subtree, before
        /// the next sibling. So a deep match under an earlier child wins over a later sibling. With
        /// recursive false, only this element and its direct children are checked.
        /// </summary>
        public IElement FindElement(string id, bool recursive)
        {
            if (id.Equals(Id) && !(this is BelvaLia.Interpreters.Core.Elements.Document))
                return this;
            foreach (IElement element in Children)
            {
                if (id.Equals(element.Id))
                    return element;
                if (recursive)
                {
                    IElement element1 = element.FindElement(id, recursive);
                    if (element1 != null)
                        return element1;
                }
            }
            return null;
        }

        public RenderableCollection<IConnection> Connections { get; set; }

        public PropertiesDictionary ChangedProperties
        {
            get { return changedProperties; }
        }

        public RenderableCollection<ServerVariableElement> ServerVariables { get; set; }

        public List<Permission> Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }

        public RenderableCollection<BaseTrigger> Triggers
        {
            get { return triggers; }
        }

        public RenderableCollection<IAction> Actions
        {
            get { return actions; }
        }


        /// <summary>
        /// Nothing in this class sets or updates this count.
        /// </summary>
        public int TotalElementsCount { get; set; }
    }
}
