/*
 * Flattens an element's connections into anonymous objects that describe the source endpoint, the
 * target endpoint, the operation, the conversions and the one-time flag. ProcessConnectionEndpoint
 * dispatches on the endpoint type to a builder for that type. Those builders share a few path
 * helpers, which write either a short local reference or a full path from the window. The context
 * field comes from AwesomeHack or AwesomeHackForActions, which give "/" when the endpoint's
 * context is the data source or a near ancestor of it. No state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Themes;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Connections;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    public static class ConnectionSerializer
    {
        /// <summary>
        /// Element-level connections are listed first, then connections on event actions, then
        /// connections on trigger apply-actions, which matches the order of the actions array.
        /// </summary>
        internal static IList<object> SerializeConnections(IElement element)
        {
            IEnumerable<IConnection> actionConnections =
                element.Events.SelectMany(x => x.Actions)
                    .Concat(element.Triggers.SelectMany(x => x.ApplyActions)).SelectMany(x => x.Connections);

            return
                SerializeConnections(element.Connections.Concat(actionConnections));
        }

        /// <summary>
        /// Keeps the input order and returns an empty list for an empty sequence.
        /// </summary>
        public static IList<object> SerializeConnections(IEnumerable<IConnection> allConnections)
        {
            IList<object> result = new List<object>();
            foreach (var connection in allConnections)
            {
                result.Add(SerializeConnection(connection));
            }

            return result;
        }

        internal static object SerializeConnection(IConnection connection)
        {

            return
                new
                    {
                        source = ProcessConnectionEndpoint(connection.Source,connection),
                        target = ProcessConnectionEndpoint(connection.Target, connection),
                        operation = connection.Operation,
                        convertion = ConvertationSerializer.SerializeUsages(connection.Convertations),
                        oneTime = connection.OneTime
                    };
        }

        internal static object ProcessConnectionEndpoint(ConnectionEndpoint endpoint, IConnection connection  )
        {
            // Each endpoint type maps to its own shape, and any type not listed here yields null.
            switch (endpoint.Type)
            {
                case ConnectionType.Trendline:
                    return SerializeTrendEndpoint(endpoint, connection);
                case ConnectionType.Condition:
                    return SerializeConditionEndpoint(endpoint, connection);
                case ConnectionType.Event:
                    return SerializeEventEndpoint(endpoint, connection);
                case ConnectionType.Action:
                    return SerializeActionEndpoint(endpoint, connection);
                case ConnectionType.Static:
                    return SerializeStaticEndpoint(endpoint, connection);
                case ConnectionType.Svg:
                    return SerializeSvgEndpoint(endpoint, connection);
                case ConnectionType.Client:
                    return SerializeSchemeEndpoint(endpoint, connection);
                case ConnectionType.Server:
                    return SerializeServerEndpoint(endpoint, connection);
                case ConnectionType.ProtocolTask:
                    return SerializeProtocolTaskEndpoint(endpoint, connection);
                case ConnectionType.FunctionBlock:
                    return SerializeFunctionBlockEndpoint(endpoint, connection);
            }
            return null;
        }

        /// <summary>
        /// Trendline endpoints use the action rules for path and context. The data source is named
        /// by its id, prefixed with its parent's window path when that parent is not the
        /// connection's parent.
        /// </summary>
        static object SerializeTrendEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
                {
                    datasource = GetActionConnectionDataSourcePath(endpoint.DataSource, connection),
                    property = endpoint.PropertyPath,
                    context = AwesomeHackForActions(endpoint),
                    type = endpoint.Type,
                };
        }
        
        /// <summary>
        /// The data source must be a ServerVariableElement. protocol comes from its DataSourceId
        /// and typeVariable from its Id, while datasource holds only the parent path ending in a
        /// slash.
        /// </summary>
        static object SerializeServerEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
                {
                    protocol = ((ServerVariableElement) endpoint.DataSource).DataSourceId,
                    datasource = GetSourceConnectionDataSourcePath(endpoint.DataSource, connection),
                    typeVariable = endpoint.DataSource.Id,
                    property = endpoint.PropertyPath,
                    context = AwesomeHack(endpoint),
                    type = endpoint.Type
                };
        }
        
        /// <summary>
        /// Same shape as the server form, except that typeVariable holds the variable's Path and no
        /// property is written.
        /// </summary>
        static object SerializeProtocolTaskEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
            {
                protocol = ((ServerVariableElement)endpoint.DataSource).DataSourceId,
                datasource = GetSourceConnectionDataSourcePath(endpoint.DataSource, connection),
                typeVariable = ((ServerVariableElement) endpoint.DataSource).Path,
                context = AwesomeHack(endpoint),
                type = endpoint.Type
            };
        }

        /// <summary>
        /// Function block endpoints carry no data source path or context, so a fixed "/" and an
        /// empty string are written.
        /// </summary>
        static object SerializeFunctionBlockEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
                {
                    datasource = "/",
                    property = endpoint.PropertyPath,
                    context = string.Empty,
                    type = endpoint.Type,
            };
        }

        /// <summary>
        /// Client endpoints, and the SVG ones below, name the data source itself: "/" when it is
        /// the connection's parent, otherwise its full path from the window.
        /// </summary>
        static object SerializeSchemeEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
            {
                datasource = GetConnectionDataSourcePath(endpoint.DataSource, connection),
                property = endpoint.PropertyPath,
                context = AwesomeHack(endpoint),
                type = endpoint.Type
            };
        }

        static object SerializeSvgEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
            {
                datasource = GetConnectionDataSourcePath(endpoint.DataSource, connection),
                property = endpoint.PropertyPath,
                context = AwesomeHack(endpoint),
                type = endpoint.Type
            };
        }

        static object SerializeActionEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
            {
                datasource = GetActionConnectionDataSourcePath(endpoint.DataSource, connection),
                property = endpoint.PropertyPath,
                context = AwesomeHackForActions(endpoint),
                type = endpoint.Type,
            };
        }

        static object SerializeEventEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
            {
                datasource = GetEventConnectionDataSourcePath(endpoint.DataSource, connection),
                property = endpoint.PropertyPath,
                context = AwesomeHackForActions(endpoint),
                type = endpoint.Type
            };
        }

        static object SerializeConditionEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            return new
            {
                datasource = GetConditionConnectionDataSourcePath(endpoint.DataSource, connection),
                property = endpoint.PropertyPath,
                context = AwesomeHack(endpoint),
                type = endpoint.Type
            };
        }

        static object SerializeStaticEndpoint(ConnectionEndpoint endpoint, IConnection connection)
        {
            // The data source must be a StaticValue, and its value is written inline instead of a
            // path.
            var staticValue = endpoint.DataSource as StaticValue;
            return
                new
                    {
                        value = staticValue.Value,
                        type = endpoint.Type
                    };
        }

        /// <summary>
        /// Compares the data source itself, not its parent, with the connection's parent.
        /// </summary>
        private static string GetConnectionDataSourcePath(IRenderable dataSource, IConnection connection)
        {
            if (dataSource == connection.Parent)
            {
                return "/";
            }
            return
                SerializeHelper.GetFullElementPathFromWindow(dataSource);
        }

        /// <summary>
        /// The data source is read as an event, and its Type string is the local name. For example,
        /// a click event under an element that is not the connection's parent gives that element's
        /// window path followed by /click.
        /// </summary>
        private static string GetEventConnectionDataSourcePath(IRenderable dataSource, IConnection connection)
        {
            var dataSourceAsEvent = dataSource as IEvent;
            if (dataSource.Parent == connection.Parent)
            {
                return dataSourceAsEvent.Type;
            }

            return
                SerializeHelper.GetFullElementPathFromWindow(dataSource.Parent) + "/" + dataSourceAsEvent.Type;
        }

        /// <summary>
        /// For example, action a1 under the connection's own parent gives a1, while under another
        /// element it gives that element's window path followed by /a1.
        /// </summary>
        private static string GetActionConnectionDataSourcePath(IRenderable dataSource, IConnection connection)
        {
            var dataSourceAsAction = dataSource;
            if (dataSource.Parent == connection.Parent)
            {
                return dataSourceAsAction.Id;
            }
            return
                SerializeHelper.GetFullElementPathFromWindow(dataSource.Parent) + "/" + dataSourceAsAction.Id;
        }

        /// <summary>
        /// Returns only a parent path ending in a slash, or "/" alone when the parents match; the
        /// fields beside it identify the variable itself.
        /// </summary>
        private static string GetSourceConnectionDataSourcePath(IRenderable dataSource, IConnection connection)
        {
            if (dataSource.Parent == connection.Parent)
            {
                return "/";
            }
            return
                SerializeHelper.GetFullElementPathFromWindow(dataSource.Parent) + "/";
        }

        /// <summary>
        /// The outer case uses the parent's Id, not its full path. For example, condition c2 of
        /// trigger t1 gives t1/c2 locally, and btn1/t1/c2 when the data source's parent has id
        /// btn1.
        /// </summary>
        private static string GetConditionConnectionDataSourcePath(IRenderable dataSource, IConnection connection)
        {
            if (dataSource.Parent == connection.Parent)
            {
                return ((TriggerCondition)dataSource).Trigger.Id + "/" + dataSource.Id;
            }
            return
                string.Format("{0}{1}{2}{1}{3}", dataSource.Parent.Id, "/", ((TriggerCondition)dataSource).Trigger.Id, dataSource.Id);
        }

        /// <summary>
        /// The context is "/" when it is the data source or the data source's parent. Otherwise
        /// GetFullElementPath, not the window-relative form, names the context.
        /// </summary>
        static string AwesomeHack(ConnectionEndpoint endpoint)
        {
            if (endpoint.DataSource.Parent == endpoint.Context || endpoint.DataSource == endpoint.Context)
            {
                return "/";
            }
            return SerializeHelper.GetFullElementPath(endpoint.Context);
        }

        /// <summary>
        /// Also treats the data source's grandparent as local. DataSource.Parent.Parent is read
        /// only when the first two tests fail, and then the data source must have a parent.
        /// </summary>
        static string AwesomeHackForActions(ConnectionEndpoint endpoint)
        {
            if (endpoint.DataSource.Parent == endpoint.Context || endpoint.DataSource == endpoint.Context || endpoint.DataSource.Parent.Parent == endpoint.Context)
            {
                return "/";
            }
            return SerializeHelper.GetFullElementPath(endpoint.Context);
        }
    }
}
