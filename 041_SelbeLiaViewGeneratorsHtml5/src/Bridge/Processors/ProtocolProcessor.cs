/*
 * Builds the root node's protocol settings from the model's protocol tasks, then adds one fixed
 * master PLC data source. For each task, its parameters are converted through ParametersProcessor,
 * which receives a per-task dictionary mapping elements to parameter/connection pairs. Those pairs
 * are then processed as data-source connections before the task's ProtocolSettings is added.
 * Connection failures are reported through the bridge and do not stop the remaining connections or
 * tasks.
 */
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Protocol;
using System.Collections.Generic;
using DataModel = SelbeLia.View.Model.DataModel;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    /// <summary>
    /// Предоставляет функционал для процессинга протоколов
    /// </summary>
    public class ProtocolProcessor
    {
        public static void Process(Root root, ProcessingContext ctx, Html5ModelBridge bridge)
        {
            // Обрабатываем задачи, предназначенные для работы с протоколами
            if (root.ProtocolTasks != null)
            {
                foreach (var protocolTask in root.ProtocolTasks)
                {
                    // The dictionary is created fresh for each task, so connections gathered for
                    // one task are never processed with another task's.
                    var protocolConnectionDictionary = new Dictionary<IRenderable, List<System.Tuple<DataModel.Parameter, Connection>>>();
                    var protocol = new ProtocolSettings();

                    protocol.Id = protocolTask.ID.Path;
                    protocol.ProtocolType = protocolTask.ProtocolType;
                    foreach (var param in protocolTask.Parameters)
                    {
                        protocol.Parameters.Add(CreateParameter(ctx, protocolConnectionDictionary, param));
                    }

                    // The foreach casts each key to IConnectionHolder, so every element placed in
                    // the dictionary must implement it or an InvalidCastException is thrown.
                    foreach (IConnectionHolder holder in protocolConnectionDictionary.Keys) // processing connections
                    {
                        foreach (var connectionObject in protocolConnectionDictionary[(IRenderable)holder])
                        {
                            if (connectionObject.Item2.Target != null) // process the connection only if it is assigned to an element
                            {
                                try
                                {
                                    ConnectionsProcessor.Process(holder, connectionObject.Item1, connectionObject.Item2, ctx.RootNode.ServerVariables, ctx, ConnectionSourceType.DataSource);
                                }
                                catch (ConnectionNotSupportedException e)
                                {
                                    // Unsupported connections are reported as errors carrying the
                                    // exception's message. Any other exception becomes a warning
                                    // with fixed text, and the exception itself is passed to
                                    // OnExceptionOccurred.
                                    bridge.OnMessage(e.Message, ModelBridgeMessageTypes.Error, connectionObject.Item2.Tag);
                                }
                                catch (System.Exception ex)
                                {
                                    bridge.OnMessage(Properties.Resources.Html5ModelBridge_Process_Неизвестный_тип_действия_связи__Связь_будет_проигнорирована, ModelBridgeMessageTypes.Warning, connectionObject.Item2.Tag);
                                    bridge.OnExceptionOccurred(ex);
                                }
                            }
                        }
                    }

                    ctx.RootNode.ProtocolsSettings.Add(protocol);
                }
            }

            // This entry is added even when ProtocolTasks is null, so each call appends one more
            // setting than there are tasks; two tasks give three settings.
            ctx.RootNode.ProtocolsSettings.Add(CreateMPLCDataSource(ctx));
        }

        private static ProtocolSettings CreateMPLCDataSource(ProcessingContext ctx)
        {
            // Parameters = { ... } is a collection initializer, so it adds to the Parameters list
            // that ProtocolSettings already holds rather than replacing it. The single Interval
            // parameter takes the root node's UpdateInterval.
            var MPLCDatsSource = new ProtocolSettings
            {
                Id = "MPLCDataSource",
                ProtocolType = "MASTERPLC",

                Parameters ={ new ComplexParameter
                        {
                            Name = "Interval",
                            Role = "Interval",
                            ComplexValue = ctx.RootNode.UpdateInterval
                        }
                }
            };

            return MPLCDatsSource;
        }

        /// <summary>
        /// The root node is passed as the owning element and the other context arguments are null.
        /// The dictionary is handed on, and Process later reads the connection pairs from it.
        /// </summary>
        private static ComplexParameter CreateParameter(ProcessingContext ctx, Dictionary<IRenderable, List<System.Tuple<DataModel.Parameter, Connection>>> protocolConnectionDictionary, DataModel.Parameter parameter)
        {
            var res = new ComplexParameter
            {
                Name = parameter.Name,
                Role = parameter.Role,
                ComplexValue = ParametersProcessor.ProcessComplexParameter(parameter, null, ctx.RootNode, protocolConnectionDictionary, null, null, ctx)
            };
            return res;
        }
    }
}
