/*
 * Builds a CallMethodAction from a method name, an optional target element and a list of argument
 * parameters. Each argument is recorded in ctx.Parameters, and its value is converted by STType.
 * Its first Backward connection is attached to the action itself, and the argument is then
 * appended in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;

using CallMethodAction = BelvaLia.Interpreters.Core.Elements.Actions.CallMethodAction;
using ComplexParameter = BelvaLia.Interpreters.Core.Elements.ComplexParameter;
using IAction = BelvaLia.Interpreters.Core.Elements.Actions.IAction;
using Query = System.Action;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class CallMethodActionProcessor
	{
		public static IAction Process(Model.DataModel.Action ac, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent, Generators.Html5.Bridge.ProcessingContext ctx)
		{
			var action = (Model.DataModel.CallMethodAction)ac;

			var result = new CallMethodAction
			{
				Id = BridgeConverter.ConvertUID(action.ID),
				Parent = parent,
				MethodName = action.MethodName
			};

			// If ElementID is null or not yet a key in ctx.Elements, MethodContainer stays unset.
			// Elements must be registered before their actions are processed.
			if (action.ElementID != null && ctx.Elements.ContainsKey(action.ElementID))
				result.MethodContainer = ctx.Elements[action.ElementID];

			if (action.Parameters != null)
                foreach (var parameter in action.Parameters)
                {
					ctx.Parameters.Add(parameter.ID, parameter);
                    // Unlike ActionProcessorUtilities.ProcessParameter, only Name and ComplexValue
                    // are set here; Type, Role and ContiniuosUpdate are left at their defaults.
                    var param = new ComplexParameter
                    {
						Name = parameter.Name,
                        ComplexValue = new ComplexValue(parameter, BridgeConverter.ConverParameterValueBySTType(parameter.ID.STType, parameter.Value, ctx))
                    };

					if (parameter.Connections != null && parameter.Connections.Any())
					{
						var connection = parameter.Connections.Where(x => x.Direction == "Backward").FirstOrDefault();

						// The connection target is the action result, not the ComplexParameter.
						if (connection != null)
							ConnectionsProcessor.Process(result, parameter, connection, serverVariables, ctx, ConnectionSourceType.Scheme);
						
					}

                    result.Parameters.Add(param);
                }
				
			return result;
		}
	}
}
