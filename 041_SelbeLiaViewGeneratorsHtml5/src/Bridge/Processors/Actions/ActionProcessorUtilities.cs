/*
 * Turns model parameters into interpreter ComplexParameters and wires up their connections.
 * ProcessParameter converts each parameter's value by its STType and picks a connection direction
 * from the parameter type. It then hands the parameter to ProcessParameterConnections before
 * adding the result to the holder. ProcessParameterConnections records the parameter in
 * ctx.Parameters and passes at most one matching connection on to ConnectionsProcessor.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using ComplexParameter = BelvaLia.Interpreters.Core.Elements.ComplexParameter;
using IElement = BelvaLia.Interpreters.Core.Elements.IElement;
using IParametersHolder = BelvaLia.Interpreters.Core.Elements.IParametersHolder;
using Parameter = SelbeLia.View.Model.DataModel.Parameter;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors.Actions
{
	class ActionProcessorUtilities
	{
		/// <summary>
		/// A null array adds nothing. Otherwise each parameter yields one ComplexParameter,
		/// appended to parameterHolder.Parameters in array order after its connection has been
		/// handled.
		/// </summary>
		public static void ProcessParameter(Parameter[] parameters, IList<ServerVariableElement> serverVariables, IParametersHolder parameterHolder, IConnectionHolder element, ParameterType type, ConnectionSourceType sourceType = ConnectionSourceType.Scheme, ProcessingContext ctx = null)
		{
			if (parameters != null)
				foreach (var parameter in parameters)
				{
					var param = new ComplexParameter
					{
						ContiniuosUpdate = parameter.ContiniuosUpdate,
						Type = type,
						Name = parameter.Name,
						Role = parameter.Role,
						ComplexValue = new ComplexValue(parameter, BridgeConverter.ConverParameterValueBySTType(parameter.ID.STType, parameter.Value, ctx))
					};

					// Input parameters follow their Backward connection. Every other
					// ParameterType, such as Output, follows Forward.
					var dir = type == ParameterType.Input ? "Backward" : "Forward";

					ProcessParameterConnections(parameter, element, serverVariables, ctx, dir, sourceType);

					parameterHolder.Parameters.Add(param);
				}
		}

		/// <summary>
		/// The parameter is added to ctx.Parameters before its connections are checked, so it is
		/// recorded even when it has none. Only the first connection whose Direction equals the
		/// given string is processed.
		/// </summary>
		public static void ProcessParameterConnections(Parameter param, IConnectionHolder element, IList<ServerVariableElement> serverVariables, ProcessingContext ctx, string direction = "Backward",
		ConnectionSourceType sourceType = ConnectionSourceType.Scheme)
		{
			ctx.Parameters.Add(param.ID, param);

			if (param.Connections != null && param.Connections.Any())
			{
				var connection = param.Connections.Where(x => x.Direction == direction).FirstOrDefault();

				if (connection != null)
					ConnectionsProcessor.Process(element, param, connection, serverVariables, ctx, sourceType);
			}
		}
	}
}
