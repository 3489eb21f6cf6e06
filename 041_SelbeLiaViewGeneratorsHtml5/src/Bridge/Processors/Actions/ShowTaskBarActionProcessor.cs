/*
 * Produces a ShowTaskBarAction that carries only the converted action ID and the parent. It has
 * the same signature as the processors that receive a ProcessingContext.
 */
using System;
using System.Collections.Generic;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Themes;

using Action = System.Action;
using AlertAction = BelvaLia.Interpreters.Core.Elements.Actions.AlertAction;
using IAction = BelvaLia.Interpreters.Core.Elements.Actions.IAction;
using IElement = BelvaLia.Interpreters.Core.Elements.IElement;
using Query = System.Action;
using ShowTaskBarAction = BelvaLia.Interpreters.Core.Elements.Actions.ShowTaskBarAction;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class ShowTaskBarActionProcessor
	{
		public static IAction Process(Model.DataModel.Action action, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent, ProcessingContext ctx)
		{
			var result = new ShowTaskBarAction();
			result.Id = BridgeConverter.ConvertUID(action.ID);
			result.Parent = parent;

			return result;
		}
	}
}
