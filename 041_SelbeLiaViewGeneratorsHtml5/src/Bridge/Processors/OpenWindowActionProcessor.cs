/*
 * Converts a model open-window action into an OpenWindowAction carrying the converted window id,
 * the OpenNew flag, an optional target frame, and the processed connections and parameters.
 * Without a WindowID it reports a warning through the bridge and returns null instead.
 */
using SelbeLia.View.Generators.Html5.Bridge.Processors.Actions;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using System.Collections.Generic;
using ServerVariableElement = BelvaLia.Interpreters.Core.Elements.ServerVariableElement;
using DataModel = SelbeLia.View.Model.DataModel;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    /// <summary>
    /// Предоставляет функционал для процессинга действий для открытия окна
    /// </summary>
    public class OpenWindowActionProcessor
    {
        /// <summary>
        /// Выполняет процессинг действия для открытия окна
        /// </summary>
        /// <param name="action">Действие для процессинга</param>
        /// <param name="mnemoschema">Мнемосхема, к которой принадлежит действие (опционально)</param>
        /// <param name="serverVariables">Список переменных, определнных на сервере (опционально)</param>
        /// <param name="bridge">Bridge</param>
        /// <returns>Объект, наследующий IAction, соответствующий выполняемому действию</returns>
        public static IAction Process(DataModel.Action action, DataModel.Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge,
            IRenderable parent, ProcessingContext ctx)
        {
            // Requires an OpenWindowAction. Any other type yields null from the cast and a
            // NullReferenceException at the WindowID check.
            var openWindow = action as DataModel.OpenWindowAction;
            if (openWindow.WindowID != null)
            {
                // OpenNew keeps the source parameter alongside its value converted to a boolean.
                var res = new OpenWindowAction()
                {
                    Parent = parent,
                    Id = BridgeConverter.ConvertUID(openWindow.ID),
                    OpenNew = new ComplexValue(openWindow.OpenNew, BridgeConverter.ConvertBoolean(openWindow.OpenNew.Value)),
                    WindowId = BridgeConverter.ConvertUID(openWindow.WindowID)
                };
                // Frame is looked up only among elements already registered in ctx.Elements. An
                // unknown or missing FrameID leaves Frame unset without any message, so the frame
                // element has to be registered before this action is processed.
                if (openWindow.FrameID != null && ctx.Elements.ContainsKey(openWindow.FrameID))
                {
                    res.Frame = ctx.Elements[openWindow.FrameID];
                }
                // Only OpenNew has its connections processed. After that, Parameters go in as
                // Input and Results as Output, with res as both holder and owner.
                ActionProcessorUtilities.ProcessParameterConnections(openWindow.OpenNew, res, serverVariables, ctx);
                ActionProcessorUtilities.ProcessParameter(openWindow.Parameters, serverVariables, res, res, ParameterType.Input, ctx: ctx);
                ActionProcessorUtilities.ProcessParameter(openWindow.Results, serverVariables, res, res, ParameterType.Output, ctx: ctx);
                return res;
            }
            else
            {
                bridge.OnMessage(string.Format(Properties.Resources.Html5ModelBridge_Process_Не_выбрано_окно_для_открытия_у_действия_открытия_окна__0___1____Действие_будет_проигнорировано, action.Tag, action.GetType().Name), DataModel.ModelBridgeMessageTypes.Warning, action.Tag);
                return null;
            }
        }
    }
}
