/*
 * Converts a model print-dialog action into an OpenPrintDialogAction, or reports a warning through
 * the bridge and returns null when no window is chosen. The result carries the optional Width and
 * Height as ComplexValues and the converted window id. It also carries the dimension connections,
 * plus the input Parameters and output Results, all processed through ActionProcessorUtilities.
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
    /// Предоставляет функционал для процессинга действий для открытия окна печати
    /// </summary>
    public class OpenPrintActionProcessor
    {
        /// <summary>
        /// Выполняет процессинг действия для открытия окна печати
        /// </summary>
        /// <param name="action">Действие для процессинга</param>
        /// <param name="mnemoschema">Мнемосхема, к которой принадлежит действие (опционально)</param>
        /// <param name="serverVariables">Список переменных, определнных на сервере (опционально)</param>
        /// <param name="bridge">Bridge</param>
        /// <returns>Объект, наследующий IAction, соответствующий выполняемому действию</returns>
        public static IAction Process(DataModel.Action action, DataModel.Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, 
            IRenderable parent, ProcessingContext ctx)
        {
            // The action must be an OpenPrintDialogAction. Otherwise the as-cast gives null and
            // reading WindowID throws NullReferenceException.
            var openPrint = action as DataModel.OpenPrintDialogAction;
            if (openPrint.WindowID != null)
            {
                var res = new OpenPrintDialogAction
                {
                    Parent = parent,
                    Id = BridgeConverter.ConvertUID(openPrint.ID)
                };
                if (openPrint.Width != null)
                {
                    // ComplexValue keeps the source parameter together with its value converted to
                    // double. Height is handled the same way.
                    res.Width = new ComplexValue(openPrint.Width, BridgeConverter.ConvertDouble(openPrint.Width.Value));
                }
                if(openPrint.Height != null)
                {
                    res.Height = new ComplexValue(openPrint.Height, BridgeConverter.ConvertDouble(openPrint.Height.Value));
                }
                res.WindowId = BridgeConverter.ConvertUID(openPrint.WindowID);
                // Connections are processed only after res holds its id, sizes and window id, and
                // only for the dimensions that exist.
                if (openPrint.Width != null)
                {
                    ActionProcessorUtilities.ProcessParameterConnections(openPrint.Width, res, serverVariables, ctx);
                }
                if (openPrint.Height != null)
                {
                    ActionProcessorUtilities.ProcessParameterConnections(openPrint.Height, res, serverVariables, ctx);
                }
                // res is passed as both the holder and the owner of the parameters. Parameters are
                // registered as Input and Results as Output.
                ActionProcessorUtilities.ProcessParameter(openPrint.Parameters, serverVariables, res, res, ParameterType.Input, ctx: ctx);
                ActionProcessorUtilities.ProcessParameter(openPrint.Results, serverVariables, res, res, ParameterType.Output, ctx: ctx);
                return res;
            }
            else
            {
                // The warning text includes the action's Tag and runtime type name, and the
                // message is attached to that Tag. The null return lets the caller drop the
                // action.
                bridge.OnMessage(string.Format(Properties.Resources.Html5ModelBridge_Process_Не_выбрано_окно_для_печати_у_действия_открытия_окна_печати__0___1____Действие_будет_проигнорировано, action.Tag, action.GetType().Name), DataModel.ModelBridgeMessageTypes.Warning, action.Tag);
                return null;
            }
        }
    }
}
