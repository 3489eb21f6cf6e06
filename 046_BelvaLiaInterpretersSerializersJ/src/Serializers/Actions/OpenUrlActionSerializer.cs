/*
 * Serializes an open-URL action. The constants give the path to the target frame, or null, and the
 * role and continuous-update flag of the input and output parameters in separate lists. The
 * parameters hold the address, the open-new flag and each parameter's value under its role.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    internal class OpenUrlActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var act = (OpenUrlAction)action;

            return new 
            {
                Frame = act.Frame != null ? 
                    Helpers.SerializeHelper.GetFullElementPathFromWindow(act.Frame) : null,

                InputParameters = act.Parameters.Where(x => x.Type == ParameterType.Input)
                    .Select(x => new { x.Role, x.ContiniuosUpdate }),

                OutputParameters = act.Parameters.Where(x => x.Type == ParameterType.Output)
                    .Select(x => new { x.Role, x.ContiniuosUpdate })
            };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var open = (OpenUrlAction)action;

            // The address and whether to open a new window travel as parameters, so they can
            // change at run time; the action's own parameters follow under their roles.
            var parameters = new Dictionary<string, object>
            {
                {"Address", open.Address},
                {"OpenNew", open.OpenNew}
            };
            // Roles go into a dictionary that already holds "Address" and "OpenNew", so a role
            // with either name, or a repeated role, makes Add throw ArgumentException.
            foreach (var p in open.Parameters)
                parameters.Add(p.Role, p.ComplexValue);
            return parameters;
        }
    }
}
