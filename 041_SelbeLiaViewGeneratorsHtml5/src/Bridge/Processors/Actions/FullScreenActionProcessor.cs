/*
 * Produces a FullScreenAction whose direction is chosen from the runtime type of the model action.
 */
using System;
using System.Collections.Generic;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;

using EnterFullScreenAction = SelbeLia.View.Model.DataModel.EnterFullScreenAction;
using FullScreenAction = BelvaLia.Interpreters.Core.Elements.Actions.FullScreenAction;
using IAction = BelvaLia.Interpreters.Core.Elements.Actions.IAction;
using Query = System.Action;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class FullScreenActionProcessor
	{
		public static IAction Process(Model.DataModel.Action action, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent)
		{
			var result = new FullScreenAction();
			result.Id = BridgeConverter.ConvertUID(action.ID);
			// This is an exact type comparison. Only an EnterFullScreenAction instance gives
			// Enter; any other type, a subclass of it included, gives Exit.
			result.Direction = action.GetType() == typeof (EnterFullScreenAction) ? FullScreenDirection.Enter : FullScreenDirection.Exit;
			result.Parent = parent;

			return result;
		}
	}
}
