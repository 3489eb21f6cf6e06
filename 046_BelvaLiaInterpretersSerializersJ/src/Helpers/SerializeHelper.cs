/*
 * Builds slash-separated id paths for renderable elements by walking their Parent chain. It also
 * turns server variables, permissions, groups, events and property metadata into anonymous objects
 * or dictionaries for JSON output, and sets up the JSON writer's indentation. The three path
 * methods differ only in which nodes they keep and whether they add a leading separator.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Rights;
using BelvaLia.Interpreters.Core.Elements.Tasks;
using SelbeLia.View.Model.DataModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Right = BelvaLia.Interpreters.Core.Elements.Rights.Right;
using Permission = SelbeLia.View.Model.DataModel.Permission;

namespace BelvaLia.Interpreters.Serializers.Json.Helpers
{
    internal class SerializeHelper
    {
        /// <summary>
        /// Collects the element and all its ancestors, orders them from topmost down, and drops the
        /// topmost node. For root R &gt; window W &gt; button B the result is "/W/B". For W itself
        /// only [W] is left, so the bare id "W" comes back with no leading slash. An element with
        /// no parent leaves an empty list and gives "/".
        /// </summary>
        public static string GetFullElementPathFromWindow(IRenderable element)
        {
            if (element == null)
            {
                return BelvaLia.Interpreters.Serializers.Json.SerializeConstants.PathLevelSeparator;
            }

            IList<IRenderable> parentNodes = new List<IRenderable>() { element };
            var currentNode = element;
            while (currentNode.Parent != null)
            {
                var parent = currentNode.Parent;
                parentNodes.Add(parent);
                currentNode = parent;
            }

            parentNodes = parentNodes.Reverse().ToList();
            // Removing index 0 removes the topmost ancestor, because the list was reversed just
            // above.
            parentNodes.RemoveAt(0);

            if (parentNodes.Count == 1)
            {
                return element.Id;
            }

            return SerializeConstants.PathLevelSeparator + String.Join(SerializeConstants.PathLevelSeparator, parentNodes.Select(x => (x.Id)));
        }

        /// <summary>
        /// Same walk as GetFullElementPathFromWindow, but the leading separator is always added, so
        /// window W under root R gives "/W".
        /// </summary>
        public static string GetFullElementPath(IRenderable element)
        {
            if (element == null)
            {
                return SerializeConstants.PathLevelSeparator;
            }

            IList<IRenderable> parentNodes = new List<IRenderable>() { element };
            var currentNode = element;
            while (currentNode.Parent != null)
            {
                var parent = currentNode.Parent;
                parentNodes.Add(parent);
                currentNode = parent;
            }

            parentNodes = parentNodes.Reverse().ToList();
            parentNodes.RemoveAt(0);
            return SerializeConstants.PathLevelSeparator + String.Join(SerializeConstants.PathLevelSeparator, parentNodes.Select(x => (x.Id)));
        }

        /// <summary>
        /// Skips every PanelElement, including the element itself, and keeps the topmost ancestor.
        /// Chain A &gt; panel P &gt; B therefore gives "/A/B". A window or null gives "/".
        /// </summary>
        public static string GetFullContextPath(IRenderable element)
        {
            if (element == null || element is WindowElement)
            {
                return SerializeConstants.PathLevelSeparator;
            }

            IList<IRenderable> parentNodes = new List<IRenderable>();
            if (!(element is PanelElement))
                parentNodes.Add(element);

            var currentNode = element;
            while (currentNode.Parent != null)
            {
                var parent = currentNode.Parent;
                if (!(parent is PanelElement))
                    parentNodes.Add(parent);
                currentNode = parent;
            }

            parentNodes = parentNodes.Reverse().ToList();
            return SerializeConstants.PathLevelSeparator + String.Join(SerializeConstants.PathLevelSeparator, parentNodes.Select(x => (x.Id)));
        }

        public static string GetResourceId(string fullId)
        {
            // Returns the text after the last dot, so "a.b.c" gives "c" and "c" gives "c". A
            // string that is empty or all dots leaves no parts, and Last then throws
            // InvalidOperationException.
            var parts = fullId.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            return parts.Last();
        }

        /// <summary>
        /// A variable goes to both lists unless its mode is Write, which keeps it off the
        /// client list, or Read, which keeps it off the server list.
        /// </summary>
        public static object SerializeServerVariables(IList<ServerVariableElement> serverVariables)
        {
            // Where and Select are deferred, so the filtering runs when the JSON writer enumerates
            // the lists, not when this method returns.
            return new
            {
                //client - access to variable on client (reading)
                client = serverVariables.Where(x => x.Mode != ServerVariableAccessMode.Write).Select(x => SerializeVariable(x)),
                //server - access to variable on server (writing)
                server = serverVariables.Where(x => x.Mode != ServerVariableAccessMode.Read).Select(x => SerializeVariable(x))
            };
        }

        public static object SerializeVariable(ServerVariableElement variable)
        {
            return new
            {
                taskNumber = variable.TaskNumber,
                itemId = variable.ItemId,
                path = variable.Path,
                operation = variable.Operation,
                fbType = variable.STType,
                typeHash = variable.TypeHash,
                dataSourceId = variable.DataSourceId

            };
        }

        public static object SerializePermissions(List<Permission> permissions)
        {
            // Copies the data-model permissions into core Right objects, keyed by permission name
            // and then by right name. Only the four flags set below are carried over.
            var result = new Dictionary<string, Dictionary<string, Right>>();

            foreach (var permission in permissions)
            {
                // A repeated permission name replaces the earlier entry's rights entirely. Within
                // one permission, a repeated right name keeps the last one.
                result[permission.Name] = new Dictionary<string, Right>();

                foreach (var right in permission.Rights)
                {
                    result[permission.Name][right.Name] = new Right();
                    result[permission.Name][right.Name].Confirmation = right.Confirmation;
                    result[permission.Name][right.Name].Disable = right.Disable;
                    result[permission.Name][right.Name].Enable = right.Enable;
                    result[permission.Name][right.Name].WriteLog = right.WriteLog;
                }
            }

            return result;
        }

        public static object SerializeGroups(IList<Group> groups)
        {
            var result = new Dictionary<string, List<string>>();
            foreach (var group in groups)
            {
                // Keys groups by name, so with a repeated name the last group's user list wins.
                result[group.GroupName] = group.Users;
            }

            return result;
        }

        public static object SerializeEvents(IList<IEvent> elementEvents)
        {
            IList<object> result = new List<object>();
            foreach (var ev in elementEvents)
            {
                result.Add(new
                {
                    isTriggerEvent = ev.IsTriggerEvent,
                    type = ev.Type,
                    parameters = ev.Parameters,
                    actions = ev.Actions.Select(x => x.Id)
                });
            }

            return result;
        }

        public static void SetupJsonWriter(JsonTextWriter writer)
        {
            // In Newtonsoft.Json these settings only take effect when the writer's Formatting is
            // Indented.
            writer.Indentation = 4;
            writer.IndentChar = ' ';
        }

        public static object SerializeFBPropMetadata(PropertyMetadata p)
        {
            return new { type = p.Type, hashCode = p.HashCode, retain = p.Retain, access = p.Access, customMetadata = p.CustomMetadata };
        }
    }
}
