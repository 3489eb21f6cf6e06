/*
 * Describes a method-call action in two parts. The constants give the method name, the path to the
 * element that holds the method, and the parameter names. The parameters map each of those names
 * to its current complex value.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    internal class CallMethodActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var method = (CallMethodAction)action;

            return new
            {
                MethodName = method.MethodName,
                MethodContainer = method.MethodContainer != null ? 
                    Helpers.SerializeHelper.GetFullElementPathFromWindow(method.MethodContainer) : null,
                Parameters = method.Parameters.Select(x => x.Name)
            };
        }

        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var method = (CallMethodAction)action;

            var dict = new Dictionary<string, object>();

            foreach (var param in method.Parameters)
            {
                // Add throws ArgumentException on a repeated name, so parameter names must be
                // unique within one action.
                dict.Add(param.Name, param.ComplexValue);
            }

            return dict;
        }
    }
}
