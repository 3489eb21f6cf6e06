/*
 * Builds a CallEventAction that names the event by its Path and points at the element that owns
 * it. The owning element is found in ctx.Elements. The element must therefore have been processed
 * and registered before this action, or the container stays unset.
 */
using System;
using System.Collections.Generic;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Themes;

using SelbeLia.View.Generators.Html5.Properties;

using Action = System.Action;
using CallEventAction = BelvaLia.Interpreters.Core.Elements.Actions.CallEventAction;
using IAction = BelvaLia.Interpreters.Core.Elements.Actions.IAction;
using IElement = BelvaLia.Interpreters.Core.Elements.IElement;
using Query = System.Action;
using TranslatorST.Metadata;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public static class CallEventActionProcessor
	{
		public static IAction Process(Model.DataModel.Action ac, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent,
		Generators.Html5.Bridge.ProcessingContext ctx)
		{
			// Throws InvalidCastException for any other action type.
			var eventAction = (Model.DataModel.CallEventAction) ac;

			var result = new CallEventAction
			{
				Id = BridgeConverter.ConvertUID(eventAction.ID),
				Parent = parent
			};

			// A null EventID leaves both EventRole and EventContainer unset.
			if (eventAction.EventID != null)
			{
				result.EventRole = eventAction.EventID.Path;
			}

			if (eventAction.EventID != null) 
			{
				// The entry whose ItemID matches is taken; the Path is the event's role, not the
				// element's. If nothing matches, EventContainer stays unset.
				foreach (var charElement in ctx.Elements) 
				{
					// Only the ItemID of each key is compared, so a key that differs in its other
					// fields still matches.
					if (charElement.Key.ItemID == eventAction.EventID.ItemID) 
					{
						result.EventContainer = charElement.Value;
						break;
					}	
				}
			}

			return result;
		}
	}
}
