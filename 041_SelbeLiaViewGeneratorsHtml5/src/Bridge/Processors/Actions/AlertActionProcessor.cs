/*
 * Builds an AlertAction from a ShowMessageAction. The message Text becomes a ComplexValue and is
 * recorded in ctx.Parameters. The first Backward connection of that text, if any, is attached to
 * the new action through ConnectionsProcessor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;

using AlertAction = BelvaLia.Interpreters.Core.Elements.Actions.AlertAction;
using IAction = BelvaLia.Interpreters.Core.Elements.Actions.IAction;
using Query = System.Action;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class AlertActionProcessor
	{
		public static IAction Process(Model.DataModel.Action action, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent,
			                           ProcessingContext ctx)
		{
			var result = new AlertAction();
			result.Id = BridgeConverter.ConvertUID(action.ID);

			// The cast throws InvalidCastException if the action is not a ShowMessageAction.
			var parameter = ((Model.DataModel.ShowMessageAction) action).Text;

			// The text value is used exactly as stored, without the STType conversion the other
			// processors apply to parameter values.
			result.Text = new ComplexValue(parameter, parameter.Value);
			result.Parent = parent;
			ctx.Parameters.Add(parameter.ID, parameter);

			if (parameter.Connections != null && parameter.Connections.Any())
			{
				var connection = parameter.Connections.Where(x => x.Direction == "Backward").FirstOrDefault();

				if (connection != null)
					ConnectionsProcessor.Process(result, parameter, connection, serverVariables, ctx, ConnectionSourceType.Scheme);
			}

			return result;
		}
	}
}
