/*
 * Core contract for an element in the render tree. It joins connections, identity and server
 * variables with ordering, visibility, enabled, flash and styling settings. It also exposes child
 * elements, attributes, appearances, events, triggers, actions, permissions and resources, along
 * with an id-based FindElement lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Appearances;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Themes;

namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// IRenderable is listed again although IConnectionHolder already extends it; the resulting set
    /// of inherited members is the same either way.
    /// </summary>
    public interface IElement : IConnectionHolder, IRenderable, IServerVariablesContainer
    {
        int Order { get; set; }
        string RoleAttribute { get; set; }
        string TreeObject { get; set; }
        bool HasConnections { get; set; }
        long ObjectId { get; set; }
        int ServerTaskId { get; set; }
        string ShortName { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        string CssClass { get; set; }
        string Type { get; }
        string TypeId { get; set; }
        bool Flash { get; set; }

        /// <summary>
        /// Children, Attributes, Appearances and Events are get-only here, so callers change their
        /// contents rather than replacing the collections.
        /// </summary>
        ElementCollection Children { get; }
        ElementAttributeCollection Attributes { get; }
        AppearanceCollection Appearances { get; }
        EventCollection Events { get; }

        IElement FindElement(string id, bool recursive);

        PropertiesDictionary ChangedProperties { get; }
        /// <summary>
        /// Has the same type as IResourceHolder.Resources: a resource id mapped to a tuple of path
        /// and size.
        /// </summary>
        IDictionary<string, Tuple<string, Size>> Resources { get; set; }
        RenderableCollection<BaseTrigger> Triggers { get; }
        RenderableCollection<IAction> Actions { get; }
        List<Permission> Permissions { get; set; }
        int TotalElementsCount { get; set; }
    }
}
