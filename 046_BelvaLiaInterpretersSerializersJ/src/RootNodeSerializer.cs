/*
 * Serializes the root node into one JSON object: per-window child model summaries, conversion
 * types, global parameters, resources, controller tasks, connections, server variables,
 * permissions and groups. Most parts are handed to SerializeHelper, ConvertationSerializer or
 * ConnectionSerializer. Many parts are deferred LINQ queries that run only when the result is
 * written.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Serializers.Json.Base;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Connections;
using System.Collections.Generic;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json
{
    internal class RootNodeSerializer : JsonRenderableSerializerBase
    {
        protected override object SerializeInternal(IRenderable element)
        {
            // The cast throws InvalidCastException if anything other than a RootNode is passed in.
            var el = (RootNode)element;

            return new
            {
                childModels = SerializeChildModels(el),
                convertations = ConvertationSerializer.SerializeTypes(el.ConvertationTypes),
                globalParameters = SerializeGlobalParameters(el),
                resources = el.Resources.Select(y => new { name = y.Key, value = y.Value.Item1 }),
                tasks = SerializeTasks(el.Tasks),
                controllerConnections = ConnectionSerializer.SerializeConnections(el.Connections.AsEnumerable()),
                serverVariables = SerializeHelper.SerializeServerVariables(el.ServerVariables),
                permissions = SerializeHelper.SerializePermissions(el.Permissions),
                groups = SerializeHelper.SerializeGroups(el.Groups),
            };
        }

        private object SerializeGlobalParameters(RootNode el)
        {
            // Emits a name/value list rather than an object, so the client looks each parameter up
            // by name.
            return new List<object>()
            {
                new { name = nameof(el.RequestServerPrefix), value = el.RequestServerPrefix },
                new { name = nameof(el.UpdateInterval), value = el.UpdateInterval },
                new { name = nameof(el.FlashInterval), value = el.FlashInterval },
                new { name = nameof(el.Language), value = el.Language },
                new { name = "TypesCount", value = el.MergedTypes.Count()},
                new { name = "UniqueTypesCount", value = el.MergedTypes.GroupBy(x => x.GetType().ToString()).Count()},
                new { name = nameof(el.StartScreen), value = el.StartScreen },
                new { name = nameof(el.DisableScale), value = el.DisableScale },
                new { name = nameof(el.PageAdaptation), value = el.PageAdaptation },
            };
        }

        private object SerializeChildModels(RootNode element)
        {
            // Produces one summary per window, not the full window content.
            return element.Windows.Select(x => new
            {
                childModelId = x.Id,
                changedProperties = x.ChangedProperties,
                serverVariables = SerializeHelper.SerializeServerVariables(((IServerVariablesContainer)x).ServerVariables),
                resources = x.Resources.Select(y => new { name = SerializeHelper.GetResourceId(y.Key), value = y.Value.Item1 }),
                childElementCount = x.TotalElementsCount,
                hasControllerConnections = x.HasConnections,
                objectId = x.ObjectId,
                controllerTaskId = x.ServerTaskId,
                cssClass = x.CssClass
            });
        }

        private object SerializeTasks(IList<BelvaLia.Interpreters.Core.Elements.Tasks.ControllerTask> list)
        {
            return list.Select(x => new { taskName = x.Name, taskInterval = x.Interval });
        }
    }
}
