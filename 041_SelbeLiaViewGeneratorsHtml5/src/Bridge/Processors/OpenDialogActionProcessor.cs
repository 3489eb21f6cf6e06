/*
 * Converts a data-model open-dialog action into the core OpenDialogAction. If the action is not an
 * open-dialog action or has no target window, it reports an error and returns null instead. The
 * conversion copies ids, sizes, flags, position, title and header colour as ComplexValue pairs of
 * source parameter and converted value. It then records "Backward" scheme connections for those
 * parameters and processes the action's input parameters and output results. The title may be
 * looked up by window id, so WindowId has to be assigned before the title.
 */
using System;
using System.Linq;
using SelbeLia.View.Generators.Html5.Bridge.Processors.Actions;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using DataModel = SelbeLia.View.Model.DataModel;
using Action = BelvaLia.Interpreters.Core.Elements.Actions.Action;
using OpenDialogAction = BelvaLia.Interpreters.Core.Elements.Actions.OpenDialogAction;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    public class OpenDialogActionProcessor
    {
        public static IAction Process(DataModel.Action action, Root mnemoschema, System.Collections.Generic.IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent, ProcessingContext ctx)
        {
            // The pattern match also binds openDialogAction. A missing WindowID sends control to
            // the error path at the end.
            if (action is DataModel.OpenDialogAction openDialogAction && openDialogAction.WindowID != null)
            {
                var reaction = new OpenDialogAction();
                reaction.Parent = parent;
                reaction.Id = BridgeConverter.ConvertUID(openDialogAction.ID);

                // Width and Height are optional. Without them, the reaction's properties stay
                // unset and no connections are made for them.
                if (openDialogAction.Width != null)
                    reaction.Width = new ComplexValue(openDialogAction.Width,
                        BridgeConverter.ConvertDouble(openDialogAction.Width.Value));

                if (openDialogAction.Height != null)
                    reaction.Height = new ComplexValue(openDialogAction.Height,
                        BridgeConverter.ConvertDouble(openDialogAction.Height.Value));

                reaction.WindowId = BridgeConverter.ConvertUID(openDialogAction.WindowID);
                reaction.ObjectId = openDialogAction.ObjectId;
                reaction.ServerTaskId = openDialogAction.ServerTaskId;

                // These four flags are read unconditionally. SizeToContent and OpenDialogPoint are
                // converted to integers, and the other flags to booleans.
                reaction.SizeToContent = new ComplexValue(openDialogAction.SizeToContent, BridgeConverter.ConvertInt32(openDialogAction.SizeToContent.Value));
                reaction.CanMinimize = new ComplexValue(openDialogAction.CanMinimize, BridgeConverter.ConvertBoolean(openDialogAction.CanMinimize.Value));
                reaction.CanClose = new ComplexValue(openDialogAction.CanClose, BridgeConverter.ConvertBoolean(openDialogAction.CanClose.Value));
                reaction.CanResize = new ComplexValue(openDialogAction.CanResize, BridgeConverter.ConvertBoolean(openDialogAction.CanResize.Value));
                if (openDialogAction.OpenDialogPoint != null)
                    reaction.OpenDialogPoint = new ComplexValue(openDialogAction.OpenDialogPoint,
                        BridgeConverter.ConvertInt32(openDialogAction.OpenDialogPoint.Value));

                // When the header text is empty and there is a parent, the title comes from the
                // target window. The first mnemoscheme named WindowId, or "Wrap" plus WindowId,
                // supplies its TreeObject, and if none matches the title value is null. For
                // example, WindowId "Main" matches a scheme named "Main" or "WrapMain".
                if (openDialogAction.HeaderText.Value == "" && reaction.Parent != null)
                {
                    reaction.Title = new ComplexValue(openDialogAction.HeaderText, mnemoschema.Mnemoschemes
                        .FirstOrDefault(x => x.Name == reaction.WindowId || x.Name == "Wrap" + reaction.WindowId)
                        ?.TreeObject);
                }
                else
                {
                    // Otherwise the header text is used literally as the title value.
                    reaction.Title = new ComplexValue(openDialogAction.HeaderText, openDialogAction.HeaderText.Value);
                }

                // Brush conversion problems are reported as warnings tagged with the header
                // background parameter rather than stopping the conversion.
                reaction.BackgroundColor = new ComplexValue(openDialogAction.HeaderBackground,
                   BridgeConverter.ConvertBrush(openDialogAction.HeaderBackground.Value,
                        msg => bridge.OnMessage(msg, ModelBridgeMessageTypes.Warning, openDialogAction.HeaderBackground.Tag)));

                // Each property parameter is registered with the "Backward" direction and the
                // Scheme source type. Width and Height are registered only when present.
                if (openDialogAction.Width != null)
                    ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.Width, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);

                if (openDialogAction.Height != null)
                    ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.Height, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);

                ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.HeaderBackground, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);
                ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.HeaderText, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);
                ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.CanMinimize, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);
                ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.CanClose, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);
                ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.CanResize, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);
                ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.SizeToContent, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);
                ActionProcessorUtilities.ProcessParameterConnections(openDialogAction.OpenDialogPoint, reaction, serverVariables, ctx, "Backward", ConnectionSourceType.Scheme);

                // Parameters are processed as inputs and Results as outputs, with the reaction
                // passed in both element positions.
                ActionProcessorUtilities.ProcessParameter(openDialogAction.Parameters, serverVariables, reaction, reaction, ParameterType.Input, ConnectionSourceType.Scheme, ctx);
                ActionProcessorUtilities.ProcessParameter(openDialogAction.Results, serverVariables, reaction, reaction, ParameterType.Output, ConnectionSourceType.Scheme, ctx);

                return reaction;
            }

            // The message receives the action's tag and runtime type name as its two format
            // arguments, and the error is tagged with the action. The caller receives null for
            // this action.
            bridge.OnMessage(string.Format(Resources.Html5ModelBridge_Process_Не_выбрано_окно_для_открытия_у_действия_открытия_окна__0___1____Действие_будет_проигнорировано, action.Tag, action.GetType().Name),
                ModelBridgeMessageTypes.Error, action.Tag);

            return null;
        }

    }
}
