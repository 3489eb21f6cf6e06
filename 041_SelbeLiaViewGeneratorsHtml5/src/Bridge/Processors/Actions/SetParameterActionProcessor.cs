/*
 * Converts a model set-parameter action into the interpreter's SetParameterValueAction. The action
 * needs a source and a target, each with an ID; if any of these is missing, the bridge receives a
 * message and null is returned. Otherwise the operation is parsed and both parameters are
 * registered in the processing context. Each is then wrapped with a value converted by its STType,
 * and its first connection, if any, is handed to ConnectionsProcessor.
 */
using System;
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements.Actions;
using SelbeLia.View.Model.DataModel;
using Action = BelvaLia.Interpreters.Core.Elements.Actions.Action;
using ISelbeLiaAction = SelbeLia.View.Model.DataModel.Action;
using SetParameterValueAction = BelvaLia.Interpreters.Core.Elements.Actions.SetParameterValueAction;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core;
using SelbeLia.View.Generators.Html5.Properties;
using Connection = SelbeLia.View.Model.DataModel.Connection;
using BelvaLia.Interpreters.Core.Elements;
using Operation = BelvaLia.Interpreters.Core.Elements.Operation;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class SetParameterActionProcessor
	{
		public static IAction Process(
			ISelbeLiaAction ac,
			Root mnemoschema,
			IList<ServerVariableElement> serverVariables,
			Html5ModelBridge bridge,
			IRenderable parent,
			ProcessingContext ctx)
		{
			SetParameterAction a = ac as SetParameterAction;
			if (a.Target == null || a.Target.ID == null || a.Source == null || a.Source.ID == null)
			{
				// The message carries the action's Tag and type name, so the skipped action can be
				// identified.
				bridge.OnMessage(string.Format(Resources.Html5ModelBridge_Process_Не_задан_приемник_у_действия_установки_параметра__0___1____Действие_будет_проигнорировано, a.Tag, a.GetType().Name), default(ModelBridgeMessageTypes), a.Tag);
				return null;
			}
			SetParameterValueAction setParameter = new SetParameterValueAction();
			setParameter.Parent = parent;
			// Enum.Parse accepts a member name or numeric text, so "2" yields the member with
			// value 2, which is then cast by value to the elements' Operation; unknown text throws
			// ArgumentException.
			setParameter.Operation = (Operation)Enum.Parse(typeof(BelvaLia.Interpreters.Core.Operation), a.Operation.Value);
			setParameter.Id = BridgeConverter.ConvertUID(a.ID);

			if (a.Source != null)
			{
				// Each parameter is added to ctx before its value is converted, and the same ctx
				// is passed to the conversion.
				ctx.Parameters.Add(a.Source.ID, a.Source);
				setParameter.SourceValue = new ComplexValue(a.Source, BridgeConverter.ConverParameterValueBySTType(a.Source.ID.STType, a.Source.Value, ctx));
				if (a.Source.Connections != null && a.Source.Connections.Length > 0)
				{
					// Only the source's first connection is processed, with the default
					// ConnectionSourceType; the target is handled the same way below.
					ConnectionsProcessor.Process(setParameter, a.Source, a.Source.Connections[0], serverVariables, ctx, default(ConnectionSourceType));
				}
			}

			if (a.Target != null)
			{
				ctx.Parameters.Add(a.Target.ID, a.Target);
				setParameter.TargetValue = new ComplexValue(a.Target, BridgeConverter.ConverParameterValueBySTType(a.Target.ID.STType, a.Target.Value, ctx));
				if (a.Target != null && a.Target.Connections != null && a.Target.Connections.Length > 0)
				{
					ConnectionsProcessor.Process(setParameter, a.Target, a.Target.Connections[0], serverVariables, ctx, default(ConnectionSourceType));
				}
			}
			return setParameter;
		}

	}
}
