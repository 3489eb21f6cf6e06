/*
 * Writes a ChangeConditionStateAction as its condition state text plus its trigger and condition
 * ids, with no parameters.
 */
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Serializers.Json.Base;
using BelvaLia.Interpreters.Serializers.Json.Helpers;
using System.Collections.Generic;
using static BelvaLia.Interpreters.Serializers.Json.Helpers.SerializeHelper;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Actions
{
    class ChangeConditionStateActionSerializer : ActionSerializerBase
    {
        protected override object SerializeConstants(IAction action)
        {
            var a = action as ChangeConditionStateAction;
            // ConditionState is turned into text with HtmlValueConverter.GetString here, the same
            // call EnumConverter makes.
            return new
            {
                ConditionState = HtmlValueConverter.GetString(a.ConditionState),
                TriggerId = a.TriggerId,
                ConditionId = a.ConditionId
            };
        }

        //Сериализация параметров.
        protected override IDictionary<string, object> SerializeParameters(IAction action)
        {
            // Returns null rather than an empty dictionary.
            return null;
        }
    }
}
