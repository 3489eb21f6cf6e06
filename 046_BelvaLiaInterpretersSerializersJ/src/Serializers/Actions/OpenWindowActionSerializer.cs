/*
 * Splits an open-window action into fixed constants (ids, frame path, input and output tags) and a
 * role-keyed parameter map for the base serializer. Both overrides cast to OpenWindowAction, so
 * other action types throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;
using BelvaLia.Interpreters.Serializers.Json.Helpers;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    class OpenWindowActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var typedAction = (OpenWindowAction)action;

            return new
            {
	            typedAction.WindowId,
	            typedAction.ObjectId,
	            typedAction.ServerTaskId,
				Frame = typedAction.Frame != null
					? SerializeHelper.GetFullElementPathFromWindow(typedAction.Frame)
					: null,
				InTags = typedAction.Parameters.Where(x=> x.Type == ParameterType.Input).Select(x=> new { role = x.Role, cu = x.ContiniuosUpdate }),
				OutTags = typedAction.Parameters.Where(x => x.Type == ParameterType.Output).Select(x => new { role = x.Role, cu = x.ContiniuosUpdate }),
			};
        }
        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var typedAction = (OpenWindowAction)action;

            // Duplicate roles make ToDictionary throw, and keys compare case-sensitively.
            var parameters = typedAction.Parameters.ToDictionary(x => x.Role, x => (object)x.ComplexValue, StringComparer.InvariantCulture);
            // Add throws if a parameter already has the role "OpenNew".
            parameters.Add("OpenNew", typedAction.OpenNew);
            return parameters;
        }
    }
}
