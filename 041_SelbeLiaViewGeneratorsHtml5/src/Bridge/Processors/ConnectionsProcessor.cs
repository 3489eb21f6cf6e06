/*
 * Turns model connections between parameters, SVG paths, screen tasks, master-PLC variables and
 * data-source variables into IConnection objects for the HTML5 bridge. Process is the entry point.
 * CreateConnection gets a connection from the factory and fills its source and target endpoints by
 * kind. AppendConnectionToHolder then attaches it to a holder found through
 * Html5BridgeHelper.GetElementContext, and the connection is added to
 * ctx.RootNode.ProjectConnections. Property paths come from walking a parameter's parent chain
 * through ctx.Parameters and joining roles root-first. Server variables are shared through the
 * serverVariables list and ctx.RootNode.ProjectServerVariables, and get Read or Write flags from
 * the connections that use them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TranslatorST.Metadata;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Core.Elements.Themes;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Journal;
using Action = SelbeLia.View.Model.DataModel.Action;
using Operation = BelvaLia.Interpreters.Core.Elements.Operation;

// ReSharper disable PossibleMultipleEnumeration

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    /// <summary>
    /// Процессор связей
    /// </summary>
    public class ConnectionsProcessor
    {
        /// <summary>
        /// Builds, attaches and registers one connection. When CreateConnection returns null
        /// because the target cannot be resolved, nothing is attached or registered. Exceptions
        /// from CreateConnection, such as ConnectionNotSupportedException for an unknown target
        /// type, reach the caller unchanged.
        /// </summary>
        internal static void Process(IConnectionHolder sourceElement, Parameter parameter, Model.DataModel.Connection connection, IList<ServerVariableElement> serverVariables, ProcessingContext ctx, ConnectionSourceType connectionSourceType)
        {
            var newConnection = CreateConnection(sourceElement, parameter, connection, serverVariables, ctx, connectionSourceType);
            // Attaching happens before OneTime is set; AppendConnectionToHolder itself returns
            // early on a null connection.
            AppendConnectionToHolder(sourceElement, connection, newConnection);
            if (newConnection != null)
            {
                // UpdateType false makes the connection one-time; true keeps it updating.
                newConnection.OneTime = !connection.UpdateType;
                ctx.RootNode.ProjectConnections.Add(newConnection);
            }
        }

        /// <summary>
        /// Picks the holder that owns the connection from the model direction. For Forward, the
        /// source element's context is the owner, unless the source is a protocol-task variable; in
        /// that case the context of the target's data source owns it. For Backward, ChangeDirection
        /// is called first, and the context of the resulting target's data source is the owner.
        /// </summary>
        private static void AppendConnectionToHolder(IConnectionHolder elem, Model.DataModel.Connection connection, IConnection result)
        {
            if (result == null || elem == null)
                return;

            IConnectionHolder resultHolder = null;

            if (connection.Direction == "Forward")
            {
                if (result.Source.Type == ConnectionType.ProtocolTask)
                {
                    resultHolder = Html5BridgeHelper.GetElementContext(result.Target.DataSource) as IConnectionHolder;
                }
                else
                {

                    resultHolder = Html5BridgeHelper.GetElementContext(elem) as IConnectionHolder;
                }
            }
            else if (connection.Direction == "Backward")
            {
                result.ChangeDirection();
                resultHolder = Html5BridgeHelper.GetElementContext(result.Target.DataSource) as IConnectionHolder;
            }

            resultHolder.Connections.Add(result);

            // The flags are OR-ed in, so a variable written by one connection and read by another
            // ends up with both Write and Read.
            if (result.Target.DataSource is ServerVariableElement)
                ((ServerVariableElement)result.Target.DataSource).Mode |= ServerVariableAccessMode.Write;

            if (result.Source.DataSource is ServerVariableElement)
                ((ServerVariableElement)result.Source.DataSource).Mode |= ServerVariableAccessMode.Read;
        }

        /// <summary>
        /// Процессинг создания запроса на OPC сервер
        /// </summary>
        /// <param name="sourceElement">Элемент М-СКАДА</param>
        /// <param name="parameter"></param>
        /// <param name="connection">Связь М-СКАДА</param>
        /// <param name="serverVariables">Список серверных переменных</param>
        /// <returns></returns>
        internal static IConnection CreateConnection(IConnectionHolder sourceElement, Parameter parameter, Model.DataModel.Connection connection, IList<ServerVariableElement> serverVariables, ProcessingContext ctx, ConnectionSourceType connectionSourceType)
        {
            // Every connection starts as a Get operation. The source endpoint is filled according
            // to connectionSourceType and the target according to connection.Target.UIDType.
            var result = ctx.ConnectionFactory.CreateSchemeConnection();

            result.Operation = Operation.Get;

            //SourceEndpoint Part
            switch (connectionSourceType)
            {
                case ConnectionSourceType.Scheme:
                    // For a scheme source, the connection id is also recorded in the Connections
                    // list of the complex value keyed by this parameter, if such a value exists.
                    ProcessSchemeEndPoint(sourceElement, parameter, result.Source, ctx);
                    if (ctx.ComplexValues.ContainsKey(parameter.ID))
                        ctx.ComplexValues[parameter.ID].Connections.Add(result.ConnectionId);
                    break;
                case ConnectionSourceType.ScreenTask:
                    ProcessFBEndPoint(sourceElement, parameter.ID, result.Source);
                    break;
                case ConnectionSourceType.DataSource:
                    // A data-source source gets an empty ancestor list; its id path is split at
                    // the first dot by ProcessProtocolTaskEndPoint.
                    ProcessProtocolTaskEndPoint(sourceElement, parameter.ID, serverVariables, new List<Parameter>(), result.Source, ctx);
                    break;
            }

            //TargetEndpoint Part
            var sourceAncestors = connectionSourceType == ConnectionSourceType.ScreenTask ? null : GetParameterAncestorsChain(parameter, ctx);
            switch (connection.Target.UIDType)
            {
                case "Inner":
                case "SVG":
                    // A path containing "svg:" targets SVG content of the source element itself.
                    // Any other Inner or SVG target must be a known parameter; otherwise the
                    // connection is dropped by returning null.
                    if (connection.Target.Path.Contains("svg:"))
                    {
                        ProcessSVGEndPoint(sourceElement, connection, result.Target);
                    }
                    else
                    {
                        if (!ctx.Parameters.ContainsKey(connection.Target))
                            return null;

                        // The element owning the target parameter is found through the last entry
                        // of its ancestor chain, the topmost parameter. That entry's Parent id is
                        // looked up in ctx.Elements, so the owning element must already be
                        // registered there.
                        var ancestors1 = GetParameterAncestorsChain(ctx.Parameters[connection.Target], ctx);
                        ProcessSchemeEndPoint(ctx.Elements[ancestors1.Last().Parent], ctx.Parameters[connection.Target], result.Target, ctx);
                    }


                    break;
                case "ScreenTask":
                    ProcessFBEndPoint(sourceElement, connection.Target, result.Target);
                    break;
                case "MasterPLC":
                    // Master-PLC targets without a data type are dropped by returning null.
                    if(connection.Target.DataType == null)
                        return null;
                    ProcessServerEndPoint(sourceElement, connection.Target, serverVariables, sourceAncestors, result.Target, ctx);
                    break;
                case "ScreenProtocolTask":
                    ProcessProtocolTaskEndPoint(sourceElement, connection.Target, serverVariables, sourceAncestors, result.Target, ctx);
                    break;
                default:
                    throw new ConnectionNotSupportedException(string.Format(
                        "Связь от параметра {0} ({1}) к параметру ({2}): неизвестный тип связи {3}. Связьбудет проигнорирована.",
                        parameter.Name, parameter.Tag, connection.Tag, connection.Target.UIDType));
            }

            if (result == null)
            {
                throw new ConnectionNotSupportedException(string.Format( "Связь от параметра {0} ({1}) к параметру ({2}) не поддерживается и будет проигнорирована.", parameter.Name, parameter.Tag, connection.Target.UIDType));
            }

            // When a protocol-task variable feeds a client property, the variable is moved from
            // the source element's server-variable list to that of the target's context. Both
            // sides must implement IServerVariablesContainer for the casts to succeed.
            if (result.Source.Type == ConnectionType.ProtocolTask && result.Target.Type == ConnectionType.Client)
            {
                var variable = result.Source.DataSource as ServerVariableElement;
                ((IServerVariablesContainer)sourceElement).ServerVariables.Remove(variable);
                ((IServerVariablesContainer)result.Target.Context).ServerVariables.Add(variable);
            }

            if (connection.Convertations != null)
            {
                // Conversions are processed in model order, and any that ConvertationProcessor
                // returns as null are skipped.
                foreach (var xml_convertation in connection.Convertations)
                {
                    var conv = ConvertationProcessor.Process(xml_convertation, sourceElement, serverVariables,ctx);
                    if (conv != null)
                    {
                        result.Convertations.Add(conv);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Процессинг пользовательской переменной на схеме
        /// </summary>
        /// <param name="param">Параметр</param>
        /// <param name="endPoint">Точка назначения связи</param>
        private static void ProcessSchemeEndPoint(IRenderable endPointElement, Parameter param, ConnectionEndpoint endPoint, ProcessingContext ctx)
        {
            // The chain runs from param up to its topmost ancestor. It yields the dotted property
            // path and is also handed to the type selection.
            var pars = GetParameterAncestorsChain(param, ctx);

            endPoint.DataSource = endPointElement;
            endPoint.PropertyPath = BuildPropertyPath(pars, ctx);
            endPoint.Type = GetClientConnectionType(endPointElement, pars);
            endPoint.Context = Html5BridgeHelper.GetElementContext(endPointElement);
        }

        /// <summary>
        /// Function-block endpoints use the raw UID path as their property path and set no Context.
        /// </summary>
        private static void ProcessFBEndPoint(IRenderable sourceElement, UID paramId, ConnectionEndpoint endPoint)
        {
            endPoint.DataSource = sourceElement;
            endPoint.PropertyPath = paramId.Path;
            endPoint.Type = ConnectionType.FunctionBlock;
        }

        /// <summary>
        /// The full target path, including its "svg:" marker, becomes the property path on the
        /// source element.
        /// </summary>
        private static void ProcessSVGEndPoint(IRenderable sourceElement, Model.DataModel.Connection connection, ConnectionEndpoint endPoint)
        {
            endPoint.DataSource = sourceElement;
            endPoint.PropertyPath = connection.Target.Path;
            endPoint.Type = ConnectionType.Svg;
            endPoint.Context = Html5BridgeHelper.GetElementContext(sourceElement);
        }

        /// <summary>
        /// Процессинг переменной OPC
        /// </summary>
        /// <param name="sourceElement"></param>
        /// <param name="serverVarId"></param>
        /// <param name="serverVariables"></param>
        /// <param name="endPoint"></param>
        private static void ProcessServerEndPoint(IConnectionHolder sourceElement, UID serverVarId, IList<ServerVariableElement> serverVariables, IList<Parameter> sourceAncestors, ConnectionEndpoint endPoint, ProcessingContext ctx)
        {
            // GetServerVariablesContainer returns serverVariables as is, so the variable is looked
            // up in, and added to, the shared list.
            var serVars = GetServerVariablesContainer(sourceElement, sourceAncestors, serverVariables);
            endPoint.DataSource = GetServerVariable(serverVarId, serVars, ctx);
            ((ServerVariableElement)endPoint.DataSource).DataSourceId = "MPLCDataSource";
            endPoint.PropertyPath = serverVarId.Path;
            endPoint.Type = ConnectionType.Server;
        }

        /// <summary>
        /// Процессинг переменной DataSource
        /// </summary>
        /// <param name="sourceElement"></param>
        /// <param name="serverVarId"></param>
        /// <param name="serverVariables"></param>
        /// <param name="sourceAncestors"></param>
        /// <param name="endPoint"></param>
        private static void ProcessProtocolTaskEndPoint(IConnectionHolder sourceElement, UID serverVarId, IList<ServerVariableElement> serverVariables, IList<Parameter> sourceAncestors, ConnectionEndpoint endPoint, ProcessingContext ctx)
        {
            var serVars = GetServerVariablesContainer(sourceElement, sourceAncestors, serverVariables);
            endPoint.DataSource = GetDataSourceVariable(serverVarId, serVars, ctx);
            ((ServerVariableElement)endPoint.DataSource).DataSourceId = serverVarId.Path.Substring(0, serverVarId.Path.IndexOf("."));
            endPoint.PropertyPath = serverVarId.Path.Substring(serverVarId.Path.IndexOf(".") + 1);
            endPoint.Type = ConnectionType.ProtocolTask;
        }

        /// <summary>
        ///  Добавление серверной переменной
        /// </summary>
        /// <param name="id"></param>
        /// <param name="serverVariables"></param>
        /// <returns></returns>
        private static ServerVariableElement GetDataSourceVariable(UID id, IList<ServerVariableElement> serverVariables, ProcessingContext ctx)
        {
            // Reuses a listed variable whose ItemId equals that of the freshly converted one.
            // Otherwise the converted variable gets a path built from the parameter chain of id,
            // and id must be in ctx.Parameters or the indexer throws KeyNotFoundException. It also
            // gets an ItemId from id.GetHashCode() and is appended to the list. Unlike
            // GetServerVariable, it is not added to ctx.RootNode.ProjectServerVariables.
            var newServerVariable = BridgeConverter.ConvertToServerVar(id);
            var result = serverVariables.Where(x => x.ItemId == newServerVariable.ItemId).FirstOrDefault();
            if (result == null)
            {
                var pars = GetParameterAncestorsChain(ctx.Parameters[id], ctx);
                newServerVariable.Path = BuildPropertyPath(pars, ctx);
                newServerVariable.ItemId = id.GetHashCode();
                serverVariables.Add(newServerVariable);
                return newServerVariable;
            }

            return result;
        }

        /// <summary>
        ///  Добавление серверной переменной
        /// </summary>
        /// <param name="id"></param>
        /// <param name="serverVariables"></param>
        /// <param name="isToAdd"></param>
        /// <returns></returns>
        private static ServerVariableElement GetServerVariable(UID id, IList<ServerVariableElement> serverVariables, ProcessingContext ctx, bool isToAdd = true)
        {
            // A variable matches only if both ItemId and Path agree. A new variable always goes
            // into ctx.RootNode.ProjectServerVariables, and into the local list only when isToAdd
            // is true, which is the default.
            var newServerVariable = BridgeConverter.ConvertToServerVar(id);
            var result = serverVariables.Where(x => x.ItemId == newServerVariable.ItemId && x.Path == newServerVariable.Path).FirstOrDefault();
            if (result == null)
            {
                if(isToAdd)
                    serverVariables.Add(newServerVariable);

                ctx.RootNode.ProjectServerVariables.Add(newServerVariable);
                return newServerVariable;
            }
            return result;
        }

        /// <summary>
        /// The checks run in the order Event, Action, Condition, so an element implementing several
        /// of these interfaces gets the first match. Anything else is a plain client binding.
        /// </summary>
        internal static ConnectionType GetClientConnectionType(IRenderable element, IList<Parameter> ancestors)
        {
            if (element is IEvent)
                return ConnectionType.Event;
            if (element is IAction)
                return ConnectionType.Action;
            if (element is ICondition)
                return ConnectionType.Condition;
            return ConnectionType.Client;
        }

        /// <summary>
        /// Follows Parent ids through ctx.Parameters until a lookup fails, adding each parameter
        /// found. The result starts with sourceParameter and ends with its topmost ancestor; it has
        /// one entry when the parent is not a parameter. The loop flag becomes true once no further
        /// parent exists.
        /// </summary>
        private static IList<Parameter> GetParameterAncestorsChain(Parameter sourceParameter, ProcessingContext ctx)
        {
            var chain = new List<Parameter> { sourceParameter };
            var nextParent = sourceParameter;
            bool parentFound = false;
            while (!parentFound)
            {
                parentFound = !ctx.Parameters.TryGetValue(nextParent.Parent, out nextParent);
                if (!parentFound)
                    chain.Add(nextParent);
            }
            return chain;
        }

        /// <summary>
        /// Builds a root-first path from a leaf-first chain, and a one-entry chain gives just its
        /// Role. Otherwise, when the next entry up is array-typed and its role is not
        /// PanelDataSource, the current entry becomes that array's role plus the entry's index in
        /// its ChildValues, and the array entry is skipped. Example: chain Value, Items (array,
        /// Value at index 2), Data yields parts "Items[2]", ".", "Data", which reverse to
        /// "Data.Items[2]".
        /// </summary>
        private static string BuildPropertyPath(IList<Parameter> parametersChain, ProcessingContext ctx)
        {
            if (parametersChain.Count() == 1)
                return parametersChain[0].Role;

            var chainsCount = parametersChain.Count - 1;
            var result = new List<string>(chainsCount);
            for (var i = 0; i < parametersChain.Count; i++)
            {
                var paramName = parametersChain[i].Role;
                var prevParam = i < chainsCount ? parametersChain[i + 1] : null;
                if (prevParam != null && prevParam.Role != "PanelDataSource" && GetPropertyDescriptionByStType(prevParam.ID.STType, ctx).Type == PropertyType.Array)
                {
                    result.Add(prevParam.Role + string.Format("[{0}]", Array.IndexOf(prevParam.ChildValues, parametersChain[i])));
                    i++;
                }
                else
                    result.Add(paramName);
                if (i < chainsCount)
                    result.Add(".");
            }
            return string.Join("", result.AsEnumerable().Reverse());
        }

        /// <summary>
        /// Поиск описания свойства по-имени
        /// </summary>
        /// <param name="ptype"></param>
        /// <returns></returns>
        private static IPropertyDescription GetPropertyDescriptionByStType(string ptype, ProcessingContext ctx)
        {
            // The STType match is case-insensitive. Single throws InvalidOperationException when
            // no data type matches or when more than one does.
            return ctx.DataTypes.Where(x => string.Compare(x.STType, ptype, true) == 0).Single();
        }

        /// <summary>
        /// Returns serverVariables unchanged; sourceElement and sourceAncestors do not affect the
        /// result.
        /// </summary>
        private static IList<ServerVariableElement> GetServerVariablesContainer(IConnectionHolder sourceElement, IList<Parameter> sourceAncestors, IList<ServerVariableElement> serverVariables)
        {
            return serverVariables;
        }
    }
}
