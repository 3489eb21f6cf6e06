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
    /// Предоставляет функционал для процессинга действий для открытия окна браузера
    /// </summary>
    public class OpenUrlActionProcessor
    {
        /// <summary>
        /// Выполняет процессинг действия для открытия окна браузера
        /// </summary>
        /// <param name="action">Действие для процессинга</param>
        /// <param name="mnemoschema">Мнемосхема, к которой принадлежит действие (опционально)</param>
        /// <param name="serverVariables">Список переменных, определнных на сервере (опционально)</param>
        /// <param name="bridge">Bridge</param>
        /// <returns>Объект, наследующий IAction, соответствующий выполняемому действию</returns>
        public static IAction Process(DataModel.Action action, DataModel.Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, 
            IRenderable parent, ProcessingContext ctx)
        {
            // OpenNew and Address are read without a null check, so a URL action must always carry
            // both parameters.
            var openURL = action as DataModel.OpenUrlAction;
            var res = new OpenUrlAction
            {
                Parent = parent,
                Id = BridgeConverter.ConvertUID(openURL.ID),
                OpenNew = new ComplexValue(openURL.OpenNew, BridgeConverter.ConvertBoolean(openURL.OpenNew.Value)),
                Address = new ComplexValue(openURL.Address, openURL.Address.Value),
            };
            // A frame that is not among the processed elements is ignored silently and the page
            // opens without a frame target.
            if (openURL.FrameID != null && ctx.Elements.ContainsKey(openURL.FrameID))
            {
                res.Frame = ctx.Elements[openURL.FrameID];
            }
            // Address and OpenNew can both be bound to variables, so each gets its own connections
            // on the same action.
            ActionProcessorUtilities.ProcessParameterConnections(openURL.Address, res, serverVariables, ctx);
            ActionProcessorUtilities.ProcessParameterConnections(openURL.OpenNew, res, serverVariables, ctx);
            return res;
        }
    }
}
