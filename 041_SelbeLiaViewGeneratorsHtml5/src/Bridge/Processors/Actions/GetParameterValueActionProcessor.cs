/*
 * Builds the interpreter action that reads a parameter's value. Row parameters become journal
 * actions that carry their message field and static value. Other parameters take their value from
 * their first backward connection, which points either to a parameter of another element in the
 * same schema or to a server variable. When there is no such connection, they fall back to the
 * parameter's own static value.
 */
using BelvaLia.Interpreters.Core.Elements.Actions;
using System.Linq;
using SelbeLia.View.Model.DataModel;
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements;
using Element = SelbeLia.View.Model.DataModel.Element;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class GetParameterValueActionProcessor
	{
		public static GetParameterValueAction Process(Parameter param, IElement root, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge)
		{
			GetParameterValueAction result = null;
			if (param is RowParameter)
				result = ProcessRowParameter(param);
			else
				result = ProcessRegularParameter(param, root, mnemoschema, serverVariables, bridge);
			return result;
		}
		private static GetParameterValueAction ProcessRowParameter(Parameter param)
		{
			GetJournalParameterValueAction parameterValueAction = new GetJournalParameterValueAction();
			parameterValueAction.Id = BridgeConverter.ConvertUID(param.ID);
			parameterValueAction.STType = param.ID.STType;
			parameterValueAction.StaticValue = param.Value;
			parameterValueAction.MessageField = (param as RowParameter).Field;
			return parameterValueAction;
		}


		private static GetParameterValueAction ProcessRegularParameter(Parameter param, IElement root, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge)
		{
			GetParameterValueAction parameterValueAction = new GetParameterValueAction();
			parameterValueAction.Id = BridgeConverter.ConvertUID(param.ID);
			parameterValueAction.STType = param.ID.STType;
			if (param.Connections != null && param.Connections.Length != 0)
			{
				// Only the first connection whose Direction is "Backward" is used; connections
				// with other directions are ignored here.
				Connection bindingBackward = param.Connections.Where(x => x.Direction == "Backward").FirstOrDefault();
				if (bindingBackward != null)
				{
					if (bindingBackward.Target.UIDType == "Inner")
					{
						// Finds the schema element that owns the target parameter, then the
						// matching parameter by ID, and resolves that element in the runtime tree
						// by its converted ID.
						Element targetElement = (Element)Html5BridgeHelper.GetParent(mnemoschema, bindingBackward.Target);
						Parameter sourceParameter = targetElement.Parameters.Where(x => x.ID.Equals(bindingBackward.Target)).FirstOrDefault();
						parameterValueAction.SourceElement = root.FindElement(BridgeConverter.ConvertUID(targetElement.ID), true);
						parameterValueAction.SourceParameterName = BridgeConverter.ConvertParameterRole(sourceParameter);
					}
					else
					{
						parameterValueAction.ServerVariable = BridgeConverter.ConvertToServerVar(bindingBackward.Target);
						// Each server variable is appended to the shared list passed in, with no
						// duplicate check, so several parameters reading the same variable add
						// repeated entries.
						serverVariables.Add(parameterValueAction.ServerVariable);
					}
				}
				else
				{
					// A parameter with connections but none backward keeps its static value, just
					// as one with no connections does.
					parameterValueAction.StaticValue = param.Value;
				}
			}
			else
			{
				parameterValueAction.StaticValue = param.Value;
			}
			return parameterValueAction;
		}


	}
}
