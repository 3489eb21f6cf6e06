/*
 * Builds a CallPOUAction from the program reference of a CallProgramAction. It copies the
 * reference's identity fields and runs Parameters as Input and Results as Output through
 * ActionProcessorUtilities, using the action as both parameter holder and connection target.
 * Without a program reference it reports an error through the bridge and returns null instead of
 * an action.
 */
using System;
using System.Collections.Generic;
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;

using IAction = BelvaLia.Interpreters.Core.Elements.Actions.IAction;
using Query = System.Action;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	public class CallPOUActionProcessor
	{
		public static IAction Process(Model.DataModel.Action action, Root mnemoschema, IList<ServerVariableElement> serverVariables, Html5ModelBridge bridge, IRenderable parent,
		ProcessingContext ctx)
		{
			var callProgramResult = new CallPOUAction {Parent = parent};

			var programId = ((CallProgramAction) action).ProgramID;

			if (programId != null)
			{
				// The Id is set only in this branch.
				callProgramResult.Id = BridgeConverter.ConvertUID(action.ID);
				callProgramResult.ProgramId = BridgeConverter.ConvertCallPOUId(action.ID, programId);
				callProgramResult.POUID = programId.ItemID;
				callProgramResult.Path = programId.Path;
				callProgramResult.TaskNumber = programId.TaskNumber;
				callProgramResult.TypeHash = programId.TypeHash;
				callProgramResult.FBType = programId.UIDType;

				// Parameters are processed before Results, so inputs come before outputs in the
				// same Parameters list. Inputs follow Backward connections and outputs follow
				// Forward ones.
				ActionProcessorUtilities.ProcessParameter(((CallProgramAction)action).Parameters, serverVariables, callProgramResult, callProgramResult, ParameterType.Input, ConnectionSourceType.Scheme, ctx);
				ActionProcessorUtilities.ProcessParameter(((CallProgramAction)action).Results, serverVariables, callProgramResult, callProgramResult, ParameterType.Output, ConnectionSourceType.Scheme, ctx);

				return callProgramResult;
			}

			// The error message is formatted with the action's Tag and runtime type name and sent
			// as ModelBridgeMessageTypes.Error, with the Tag attached.
			bridge.OnMessage(string.Format(Resources.Html5ModelBridge_Process_Не_задана_программа_у_действия_запуска_программы__0___1____Действие_будет_проигнорировано, action.Tag, action.GetType().Name), ModelBridgeMessageTypes.Error, action.Tag);
			return null;
		}
	}
}
