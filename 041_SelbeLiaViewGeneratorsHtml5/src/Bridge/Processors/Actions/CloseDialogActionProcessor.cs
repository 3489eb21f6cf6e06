/*
 * Produces a CloseDialogAction that carries only the converted action ID and the parent.
 */
using System;
using System.Collections.Generic;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;

using CloseDialogAction = BelvaLia.Interpreters.Core.Elements.Actions.CloseDialogAction;
using IAction = BelvaLia.Interpreters.Core.Elements.Actions.IAction;
using Query = System.Action;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class CloseDialogActionProcessor
	{
		/// <summary>
		/// Unlike the processors that take a ProcessingContext, this signature has none, and only
		/// action.ID and parent shape the result.
		/// </summary>
		public static IAction Process(Model.DataModel.Action action, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent)
		{
			var result = new CloseDialogAction();
			result.Id = BridgeConverter.ConvertUID(action.ID);
			result.Parent = parent;

			return result;
		}
	}
}
