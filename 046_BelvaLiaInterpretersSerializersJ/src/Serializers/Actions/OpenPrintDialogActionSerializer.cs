/*
 * Serializes an open-print-dialog action. The constants hold the window id and, in separate lists
 * for input and output parameters, each parameter's role and continuous-update flag. The
 * parameters map each role to its value and add the width and height.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    internal class OpenPrintDialogActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var act = (OpenPrintDialogAction)action;

            return new 
            {
                act.WindowId,

                InputParameters = act.Parameters.Where(x => x.Type == ParameterType.Input)
                    .Select(x => new { x.Role, x.ContiniuosUpdate }),

                OutputParameters = act.Parameters.Where(x => x.Type == ParameterType.Output)
                    .Select(x => new { x.Role, x.ContiniuosUpdate })
            };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var open = (OpenPrintDialogAction)action;

            var dict = new Dictionary<string, object>();

            foreach (var parameter in open.Parameters)
            {
                // Roles become dictionary keys, so a repeated role makes Add throw
                // ArgumentException. A role named "Width" or "Height" makes the Add calls that
                // follow throw.
                dict.Add(parameter.Role, parameter.ComplexValue);
            }

            dict.Add("Width", open.Width);
            dict.Add("Height", open.Height);            

            return dict;
        }
    }
}
