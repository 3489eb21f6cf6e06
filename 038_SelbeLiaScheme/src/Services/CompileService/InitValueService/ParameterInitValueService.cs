/*
 * Computes the ' := value' suffix for one parameter's initializer, or leaves the builder unchanged
 * when there is none. A parameter bound to an attribute takes its value from that attribute,
 * following chains of such bindings and converting to the bound parameter's type. When no scalar
 * value exists and the type is a struct, it recurses into the fields and builds a parenthesised
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;

using SelbeLia.Scheme.Services.ValueType;
using System;
using AlvaVio.Framework.Core.Properties;
using SelbeLia.Types;

using SchemeProperties = SelbeLia.Scheme.Common.SchemeProperties;
using SchemeTypes = SelbeLia.Scheme.Common.SchemeTypes;

namespace SelbeLia.Scheme.Services.CompileService.InitValueService
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    public class ParameterInitValueService : IParamInitValueService
    {

        /// <summary>
        /// Each public call starts its own visited list, so cycle detection covers only one chain
        /// of bindings.
        /// </summary>
        public void WriteInitialValue(ItemInstance itemInstance, StringBuilder initValue, ErrorCollection errors,bool ignoreInOutCheck=false)
        {
            InternalWriteInitialValue(itemInstance, new List<ItemInstance>(), initValue, errors, ignoreInOutCheck);
        }

        private void InternalWriteInitialValue(ItemInstance current, List<ItemInstance> visitedInstances,  StringBuilder text, ErrorCollection errors, bool ignoreInOutCheck = false, ItemInstance target = null)
        {
            // InOut parameters produce nothing unless the caller turns this check off. Recursive
            // calls into bindings and struct fields always keep the check on.
            if (!ignoreInOutCheck&&current.GetPropertyValue<SelbeLia.Types.AccessTypes>(SchemeProperties.AccessType) ==
                SelbeLia.Types.AccessTypes.InOut)
                return;

            var connectedPout = BaseCachedFormService.GetConnectedPout(current);
            // Bindings are followed only from a ProgramParam to an Attribute that is not a channel
            // system attribute. Any other connection is ignored and the parameter's own value is
            // used.
            if (connectedPout != null && !ItemTypeChecker.IsChannelSystemAttr(connectedPout) && current.ItemType.Is(SchemeTypes.ProgramParam) && connectedPout.ItemType.Is(SchemeTypes.Attribute))
            {
                visitedInstances.Add(current);
                // Cycle check: for a chain A -> B -> A, A and B are already in the list when A is
                // met again. A warning naming A, B, A is then recorded and nothing is written.
                if (connectedPout == current || visitedInstances.Contains(connectedPout))
                {
                    var objects = CollectionUtils.GetArrayString(visitedInstances.Concat(new[] { connectedPout }).Select(item => item.FullName));
                    errors.AddError(
                        string.Format(
                            Resources.BaseCachedFormService_InternalWriteInitialValue_Обнаружена_циклическая_связь_при_получении_начального_значения_для__0_,
                            objects), current, MessageType.Warning, "SelbeLia.Program.POUType");
                    return;
                }
                // The current parameter is passed as target, so the attribute's value is converted
                // to the parameter's type.
                InternalWriteInitialValue(connectedPout, visitedInstances, text, errors, false, current);
                return;
            }

            var paramValCache = current.GetService<ValueTypeService>();
            if (paramValCache == null)
                return;
            var targetParamValCache = target?.GetService<ValueTypeService>();
            // A conversion is used only when the type strings differ and the source has no complex
            // type. For example, an attribute typed INT bound to a REAL parameter has its value
            // converted by the REAL side.
            bool converterNeeded = targetParamValCache != null && paramValCache.ValueTypeString != targetParamValCache.ValueTypeString && paramValCache.ComplexType == null;
            string value = null;
            try
            {
                // Any exception while reading or converting is swallowed and treated as no value,
                // which sends execution on to the struct path below.
                value = !converterNeeded ? paramValCache.GetValueString(true) : targetParamValCache.ConvertValue(paramValCache.Value);
            }
            catch (Exception)
            {
            }
            if (!string.IsNullOrEmpty(value))
            {
                if (IsQuotesNeeded(value, paramValCache, targetParamValCache, converterNeeded))
                {
                    text.Append(" := '" + value + "'");
                    return;
                }
                text.Append(" := " + value);
                return;
            }

            // With no scalar value, only struct types get an initializer; any other type leaves
            // the text empty.
            var config = paramValCache.Config;
            var typeInstance = current.FollowLink(config.TypeLink).FirstOrDefault();
            if (typeInstance == null)
                return;

            StringBuilder structInit = new StringBuilder();

            if (typeInstance.ItemType.Is(SchemeTypes.Struct))
            {
                foreach (ItemInstance child in current.UngroupedChilds)
                {
                    StringBuilder childStringBuilder = new StringBuilder();
                    // Each field starts a fresh visited list and runs with the InOut check on.
                    InternalWriteInitialValue(child, new List<ItemInstance>(), childStringBuilder, errors);
                    GetInitValue(childStringBuilder, child, structInit);
                }

                if (structInit.Length > 0)
                {
                    // Fields A = 1 and B = 2 give '(A := 1, B := 2)', with names as
                    // CompileHelper.GetParamName returns them. The parameter then receives ' := (A
                    // := 1, B := 2)'.
                    structInit.Insert(0, "(");
                    structInit.Append(")");
                }
            }

            if (structInit.Length > 0)
            {
                text.Append($" := {structInit}");
            }
        }

        /// <summary>
        /// Text that already starts with a quote, or contains '#' after its first character, is
        /// left as it is. Otherwise quotes are added only for string-valued types that are neither
        /// arrays nor structs, judged by the target's type when a conversion was done.
        /// </summary>
        private bool IsQuotesNeeded(string inValue, ValueTypeService currentserv, ValueTypeService targeTypeService, bool converterNeeded)
        {
            if (inValue.IndexOf("'") == 0)
            {
                return false;
            }
            if (inValue.Contains('#') && inValue.IndexOf("#") != 0)
            {
                return false;
            }
            var quotingTypeService = converterNeeded ? targeTypeService : currentserv;
            return (quotingTypeService.NetValueType == typeof(string) && (!quotingTypeService.IsArray) && (quotingTypeService.ComplexType == null || !quotingTypeService.ComplexType.ItemType.Is(SchemeTypes.Struct)));
        }

        /// <summary>
        /// Appends the parameter name followed by its value to init, with ', ' before every entry
        /// but the first. Empty values are skipped.
        /// </summary>
        public void GetInitValue(StringBuilder value, ItemInstance param, StringBuilder init)
        {
            if (value.Length > 0)
            {
                if (init.Length > 0)
                {
                    init.Append(", ");
                }
                init.Append(CompileHelper.GetParamName(param, false) + value);
            }
        }
    }
}
