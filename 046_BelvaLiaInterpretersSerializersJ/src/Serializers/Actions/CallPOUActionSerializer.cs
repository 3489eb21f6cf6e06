/*
 * Writes a CallPOUAction's identifying fields, the names of its input and output parameters, and a
 * map from every parameter name to its value.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;
using System.Collections.Generic;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    class CallPOUActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var a = action as CallPOUAction;
            // Input names go to ValueParameters and Output names to VariableParameters; a
            // parameter of any other type appears in neither list.
            return new
            {
                a.TaskNumber,
                ThreadId = 0,
                a.POUID,
                a.TypeHash,
                a.Path,
                a.FBType,
                ValueParameters = from x in a.Parameters where x.Type == ParameterType.Input select x.Name,
                VariableParameters = from x in a.Parameters where x.Type == ParameterType.Output select x.Name
            };
        }

        //Сериализация параметров.
        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var a = action as CallPOUAction;
            var parameters = new Dictionary<string, object>();
            // Every parameter is included here whatever its type, and a repeated name makes Add
            // throw ArgumentException.
            foreach (var p in a.Parameters)
                parameters.Add(p.Name, p.ComplexValue);
            return parameters;
        }
    }
}
