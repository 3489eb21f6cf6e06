/*
 * Writes an OpenDialogAction as its window, object and server task ids together with input and
 * output parameter descriptions. It also builds a parameter map that combines the dialog's own
 * parameters with its window settings.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;
using System.Collections.Generic;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    class OpenDialogActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var a = action as OpenDialogAction;
            // Parameters are identified by Role here, each with its ContiniuosUpdate flag; a
            // parameter whose type is neither Input nor Output is left out of both lists.
            return new
            {
                a.WindowId,
                a.ObjectId,
                a.ServerTaskId,
                ValueParameters = from x in a.Parameters where x.Type == ParameterType.Input select new { Name = x.Role, x.ContiniuosUpdate },
                VariableParameters = from x in a.Parameters where x.Type == ParameterType.Output select new { Name = x.Role, x.ContiniuosUpdate }
            };
        }

        //Сериализация параметров.
        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            var a = action as OpenDialogAction;

            var parameters = new Dictionary<string, object>();
            foreach (var p in a.Parameters)
                parameters.Add(p.Role, p.ComplexValue);
            // The fixed keys are added after the parameter roles, so a parameter whose Role is
            // 'Text', 'Width' or any other fixed key makes this Add throw ArgumentException. The
            // title goes under 'Text' and BackgroundColor under 'HeaderBackgroundColor'.
            parameters.Add("Text", a.Title);
            parameters.Add("Width", a.Width);
            parameters.Add("Height", a.Height);
            parameters.Add("CanResize", a.CanResize);
            parameters.Add("SizeToContent", a.SizeToContent);
            parameters.Add("OpenDialogPoint", a.OpenDialogPoint);
            parameters.Add("CanMinimize", a.CanMinimize);
            parameters.Add("CanClose", a.CanClose);
            parameters.Add("HeaderBackgroundColor", a.BackgroundColor);
            parameters.Add("HeaderTextColor", new ComplexValue()
            {
                STType = "STRING",
                Value = "Red"
            });
            return parameters;
        }
    }
}
