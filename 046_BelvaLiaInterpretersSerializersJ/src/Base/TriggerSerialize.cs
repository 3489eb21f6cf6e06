/*
 * Converts an element's triggers into a list of objects, each holding the trigger id, the ids of
 * its apply actions and its condition tree. Nested conditions are handled by recursion. Full
 * action bodies are written in the element's actions array, so only ids appear here.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Themes;
using BelvaLia.Interpreters.Serializers.Json.Helpers;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class TriggerSerialize
    {
        public static object Serialize(IList<BaseTrigger> elementTriggers)
        {
            var result = new List<object>();

            foreach (var trigger in elementTriggers)
            {
                result.Add(SerializeTrigger(trigger));
            }

            return result;
        }

        static object SerializeTrigger(BaseTrigger trigger)
        {
            return new
            {
                triggerId = trigger.Id,
                applyActions = SerializeTriggerActions(trigger.ApplyActions),
                conditions = SerializeConditions(trigger.Conditions)
            };
        }

        static object SerializeConditions(IList<ICondition> list)
        {
            var result = new List<object>();
            // Every condition must be a TriggerCondition, because the foreach casts each item and
            // throws otherwise. Recursion stops at a condition whose Conditions list is empty.
            foreach (TriggerCondition source in list)
            {
                result.Add(new
                    {
                        type = HtmlValueConverter.GetString(source.ConditionType),
                        conditionId = source.Id,
                        comparer = source.Comparer,
                        operand = source.Operand,
                        value = source.CompareWith,
                        conditions = SerializeConditions(source.Conditions)
                });
            }
            return result;
        }

        static object SerializeTriggerActions(List<IAction> list)
        {
            // Lazy, so the ids are read only when the JSON writer enumerates the sequence.
            return list.Select(x => x.Id);
        }
    }
}
