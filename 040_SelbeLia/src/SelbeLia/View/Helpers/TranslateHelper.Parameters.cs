/*
 * Converts scheme parameter instances into generator DataModel.Parameter objects.
 * TranslateParameter is the central step: it builds the parameter, normalises its initial value
 * through CorrectParameterValue, attaches connections from TranslateParamConnections, recurses
 * into child instances, and may drop the result through OptimizeParameter. The converter and
 * individual wrappers call it with fixed arguments. Value normalisation covers several cases:
 * conditions become strings, dates and time spans become millisecond counts, enum values become
 * indexes, font sizes are scaled by DPI, and resource references are queued in
 * _replaceResourceName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Library;
using AlvaVio.Library.Helpers;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Services;
using TranslatorST.Metadata;
using DataModel = SelbeLia.View.Model.DataModel;
using ValueType = SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.View.Helpers
{
    public partial class TranslateHelper : IDisposable
    {
        /// <summary>
        /// Returns the first child, in OrderedChilds order, whose sub-type name matches SubTypeName
        /// ignoring case, so "Fill" and "FILL" are equal. Returns null when no child matches.
        /// </summary>
        private ItemInstance GetInstBySubType(ItemInstance inst, string SubTypeName)
        {
            foreach (ItemInstance item in inst.OrderedChilds)
            {
                string subTypeName = GetSubTypeName(item, true).ToUpper();
                if (subTypeName == SubTypeName.ToUpper())
                {
                    return item;
                }
            }
            return null;
        }

        private UID GetConnectedSourceElementUID(ItemInstance paramControl, ItemInstance param, ItemInstance parentMnemo, ItemInstance ancestorControl)
        {
            // A null element means the parameter has no connected source. In that case null is
            // returned instead of a UID.
            var elInst = Scheme.Helper.CompileHelper.GetConnectedSourceElement(paramControl, param, ancestorControl);
            if (elInst == null)
            {
                return null;
            }
            return GetRelativeUID( elInst,parentMnemo);
        }

        /// <summary>
        /// Passes null for the ancestor control and the element type. Because there is no element
        /// type, OptimizeParameter cannot set the result to null here, and the optional
        /// valueTypeService overrides the instance's own type.
        /// </summary>
        private DataModel.Parameter TranslateIndividualParameter(ItemInstance owner,ItemInstance parametrInst, ItemInstance parentMnemo, DataModel.BaseIDElement parent,
            List<DataModel.Resource> resources = null, string name = null,ValueType.ValueTypeService valueTypeService = null)
        {
            var param = TranslateParameter<DataModel.Parameter>(owner, null, parametrInst, parentMnemo, parent,null,null, false, resources, name, valueTypeService);
            return param;
        }
        private DataModel.Parameter TranslateConverterParameter(ItemInstance owner, ItemInstance parametrInst, ItemInstance parentMnemo, DataModel.BaseIDElement parent, List<DataModel.Resource> resources = null, string name = null)
        {
            // Unlike the individual wrapper, this passes no value type override.
            var param = TranslateParameter<DataModel.Parameter>(owner, null, parametrInst, parentMnemo, parent,null, null, false, resources, name);
            if (param != null)
            {
                // A Reference link takes priority, and ReadValue is used only when no Reference
                // link exists.
                var link = parametrInst.FollowLink(CommonLinks.Reference).FirstOrDefault();

                if (link == null)
                {
                    link = parametrInst.FollowLink(SchemeLinks.ReadValue).FirstOrDefault();
                }

                if (link != null)
                {
                    // Builds a single backward connection named "<param id>ReadValue". Assigning
                    // the array below replaces any connections TranslateParameter attached.
                    DataModel.Connection conn = new DataModel.Connection(param.ID);
                    conn.Name = conn.ShortName = param.ID.ToString()+"ReadValue";
                    conn.ID = GetUID();
                    conn.Tag = (long)parametrInst.Id;

                    conn.UpdateType = true;
                    conn.Direction = "Backward";
                    conn.Target = GetRelativeUID(link, parentMnemo);
                    param.Connections = new[] { conn };
                }

            }
            return param;
        }


        private static double DateTimeToUnixTime(DateTime val)
        {
            // Counts milliseconds since 1970-01-01 UTC, after first converting the value to UTC.
            // For example, 1970-01-01 00:00:01 UTC gives 1000.
            var timeSpan = (val.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            var result = timeSpan.TotalMilliseconds;
            // Dates before the epoch produce a negative span and are clamped to 0.
            return result>=0.0d?result:0.0d;
        }
        private static double TimeSpanToUnixTime(TimeSpan val)
        {
            // A time span is already a duration, so it needs no epoch; 1 minute gives 60000.
            return val.TotalMilliseconds;
        }

        private string GetIndex(ValueType.ValueTypeService serv, string value, ItemInstance source)
        {
            // Looks the value up in three ways, in this order: first the unlocalized enum names,
            // then the localized standard values, and last the value read as a plain number. The
            // resulting position is returned as text.
            var index = serv.UnlocalizedEnumStandartValues.IndexOf(value);
            if (index < 0) index = serv.StandartValues.IndexOf(value);
            if (index < 0) int.TryParse(value, out index);
            if (index<0) WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs("Неверное значение enum : " + value, ModelBridgeMessageTypes.Error, source.Id));
            return index.ToString();
        }

        /// <summary>
        /// Значение градиента для генератора (WPF: кисть из строки); отдельно от CorrectParameterValue, чтобы
        /// параметры других типов переводились и там, где WPF нет.
        /// </summary>
        private static object GradientToValue(object value)
        {
            // Parses the stored string into a WPF brush so its kind and gradient stops can be
            // read.
            var brushStr = ColorHelper.StringToBrush(value.ToString());
            if (brushStr is RadialGradientBrush)
            {
                var radialValue = (RadialGradientBrush)brushStr;
                // A radial gradient with one stop is really a solid colour, so only that colour is
                // passed on.
                if (radialValue.GradientStops.Count == 1)
                {
                    value = radialValue.GradientStops[0].Color;
                }
                else
                {
                    // Encodes a multi-stop radial gradient as a string. It holds origin X/Y,
                    // center X/Y and radius X/Y, followed by each stop colour, separated by
                    // spaces.
                    value = String.Format("RadialGradient {0} {1} {2} {3} {4} {5}", radialValue.GradientOrigin.X, radialValue.GradientOrigin.Y, radialValue.Center.X, radialValue.Center.Y, radialValue.RadiusX, radialValue.RadiusY);
                    foreach (var item in radialValue.GradientStops)
                    {
                        value += " " + item.Color;
                    }
                    
                }
            }
            else
            {
                // A linear gradient is reduced only when it has a single stop. Otherwise, and for
                // any other brush, the original value is returned unchanged.
                var lineValue = brushStr as LinearGradientBrush;
                if (lineValue != null && lineValue.GradientStops.Count == 1)
                {
                    value = lineValue.GradientStops[0].Color;
                }
            }
            return value;
        }

        private void CorrectParameterValue(object value, ItemInstance parametrInst, DataModel.Parameter param,
            ItemInstance parentMnemo, ref string subType, List<DataModel.Resource> resources = null,ValueType.ValueTypeService valueTypeService = null)
        {
            // Without an instance there is nothing to normalise, so param and subType are left as
            // they came in.
            if (parametrInst == null)
            {
                return;
            }
            // subType is passed by ref so that TranslateParameter can use the role chosen here,
            // including the Dock rename below. It also needs it when this method throws partway.
            subType = GetSubTypeName(parametrInst, true);
            if (value == null)
            {
                value = "";
            }
            if (subType == "Condition")
            {
                // Conditions come from the instance's structure rather than from the initial
                // value, so the passed value is replaced completely.
                value = ConditionsToString(parametrInst, parentMnemo);
            }
            else if (parametrInst.RefName==JournalProperties.MessageField)
            {
                value = FieldValueService.UnlocalizeAlarmField(parametrInst, value.ToString());
            }
            var valueTyService = parametrInst.GetService<ValueType.ValueTypeService>();

            // An explicitly passed value type service overrides the type name. The gradient,
            // matrix and date branches, however, still read from the instance's own service.
            var vType = valueTypeService ?? valueTyService;
            var vTypTypeNameUpper = vType?.ValueTypeString.ToUpper();

            if (valueTyService != null && value != null)
            {
                // The matrix and gradient conversions run only when the instance itself has a
                // value type service.
                if (vTypTypeNameUpper == "HMI.MATRIXCOLORTYPE")
                {
                    value = ResourceService.RgbToMatrix(value.ToString());
                }
                else if (vTypTypeNameUpper == "HMI.GRADIENTCOLORTYPE")
                {
                    value = GradientToValue(value);
                }
            }

            if (vTypTypeNameUpper != null)
            {
                // Maps the type name to a CLR type. Only DateTime and TimeSpan change the value
                // below, and both are turned into millisecond numbers.
                var cType = DataTypesHelper.STtoType(vTypTypeNameUpper, false);

                if (cType == typeof(DateTime))
                {
                    var valueStr = valueTyService.ValueString;
                    // A non-empty value string without ':' is treated as already numeric. An
                    // integer string is kept as that integer, and anything else is converted from
                    // the service's Value.
                    if (!string.IsNullOrEmpty(valueStr) && !valueStr.Contains(":"))
                    {
                        int ret;
                        if (int.TryParse(valueStr, out ret))
                        {
                            // The integer is used as is, so a stored "5000" stays 5000 and is not
                            // read as a date.
                            value = ret;
                }
                else
                {
                            if (valueTyService.Value is string)
                {
                                // String values are parsed by the value type definition before
                                // being converted to milliseconds.
                                value = DateTimeToUnixTime((DateTime)vType.ValueTypeDef.StringToValue((string)valueTyService.Value));
                }
                else
                {
                                value = DateTimeToUnixTime(valueTyService.Value.Convert<DateTime>());
                            }
                        }
                    }
                    else if (valueTyService.Value is DateTime)
                    {
                        // Empty strings, and strings containing ':' such as a formatted date, end
                        // up in one of these three branches.
                        var v = (DateTime)valueTyService.Value;
                        value = DateTimeToUnixTime(v);
                    }
                    else if (valueTyService.Value is string)
                    {
                        value = DateTimeToUnixTime((DateTime) vType.ValueTypeDef.StringToValue((string) valueTyService.Value));
                    }
                    else
                    {
                        value = DateTimeToUnixTime(valueTyService.Value.Convert<DateTime>());
                    }
                }

                if (cType == typeof(TimeSpan))
                {
                    var valueStr = valueTyService.ValueString;
                    // Follows the same numeric-string rule as the DateTime branch, so "1500" stays
                    // 1500 milliseconds.
                    if (!string.IsNullOrEmpty(valueStr) && !valueStr.Contains(":"))
                    {
                        int ret;
                        if (int.TryParse(valueStr, out ret))
                        {
                            value = ret;
                }
                else
                {
                            if (valueTyService.Value is string)
                            {
                                value = TimeSpanToUnixTime((TimeSpan)vType.ValueTypeDef.StringToValue((string)valueTyService.Value));
                    }
                    else
                    {
                                value = TimeSpanToUnixTime(valueTyService.Value.Convert<TimeSpan>());
                            }
                        }
                    }
                    else if (valueTyService.Value is TimeSpan)
                    {
                        var v = (TimeSpan)valueTyService.Value;
                        // A TimeSpan of 2 seconds becomes 2000.
                        value = TimeSpanToUnixTime(v);
                    }
                    else if (valueTyService.Value is string)
                    {
                        value = TimeSpanToUnixTime((TimeSpan)vType.ValueTypeDef.StringToValue((string)valueTyService.Value));
                    }
                    else
                    {
                        value = TimeSpanToUnixTime((TimeSpan)valueTyService.Value.Convert<TimeSpan>());
                    }
                }
            }
            // The generator expects the role name DockStyle instead of Dock.
            if (subType== "Dock")
            {
                subType = "DockStyle";
            }

            if (subType == "Condition")
            {
                // A condition's value is the string built by ConditionsToString, so its data type
                // is forced to STRING.
                param.ID.DataType = GetDataType(null, "STRING");
            }

            param.Role = subType;
            if (subType == "FontSize")
            {
                var val = value.ToString();

                double pointSize;
                // Sizes are stored in points and emitted in pixels. With a DPI twice
                // BuildOptions.DefaultDPI, 10 becomes 20. Text that does not parse is copied
                // unchanged.
                if (double.TryParse(val, out pointSize))
                {
                    var dpi = _options.DPI;
                    param.Value = PointsToPixels(pointSize, dpi).ToString();
                }
                else
                {
                    param.Value = value.ToString();
                }
            }
            else
            {
                param.Value = value.ToString();
            }

            // Runs after the value has been turned into text, so GetIndex receives the final
            // string form.
            if (vType!=null&&vType.IsEnum)
            {
                param.Value = GetIndex(vType, param.Value, parametrInst);
            }

            if (param.Role == CommonProperties.Theme.TypeName)
            {
                param.Value = Translite(param.Value);
            }
            // Only ResourceRef parameters are resolved, and only when a resource list was
            // supplied.
            if (!string.IsNullOrEmpty(param.Value) && parametrInst.RefName.ToUpper() == "ResourceRef".ToUpper() && resources != null)
            {
                DataModel.Resource res = null;
                string resName = param.Value;
                // A resource found in the scheme itself wins: its full name is recorded, and the
                // list below is not searched.
                var instRes = DynamizationHelper.FindResource(parametrInst, param.Value);
                if (instRes != null)
                {
                    _replaceResourceName.Add(param, instRes.FullName);
                    return;
                }
                foreach (DataModel.Resource item in resources)
                {
                    // List entries are compared by the last dotted segment of their name. So
                    // "A.B.Red" matches a value of "Red".
                    var displayName = item.Name.Split('.').LastOrDefault();
                    if (displayName == resName)
                    {
                        // A match whose parent item is the parameter's own parent is taken at
                        // once. Otherwise the last matching entry found in the list is kept.
                        if (param.Parent.ItemID == item.Parent.ItemID)
                        {
                            res = item; ;
                            break;
                        }
                        else
                        {
                            res = item;
                        }
                    }
                }

                if (res != null)
                {
                    _replaceResourceName.Add(param, res.Name);

                }
            }

        }

       

        /// <summary>
        /// Builds a dotted path by prepending display names while walking upward. Each step uses
        /// FindParent with ObjectOrTagBase on the current item's parent. For example, tag T1 under
        /// object Pump under object Plant gives "Plant.Pump.T1".
        /// </summary>
        public static String GetObjectsPathName(ItemInstance inst)
        {
            StringBuilder sb = new StringBuilder();
            var parent = inst;
            bool first = true;
            while (parent != null)
            {
                if (!first)
                {
                    // The separator goes in before every name except the first one inserted, which
                    // is the innermost. This keeps the result free of a trailing dot.
                    sb.Insert(0, '.');
                }
                else
                {
                    first = false;
                }

                sb.Insert(0, parent.DisplayName);

                // The walk stops at an item with no parent, and also when FindParent returns null.
                if (parent.Parent == null)
                {
                    break;
                }
                parent = parent.Parent.FindParent(SelbeLiaTypes.ObjectOrTagBase,false);
                
            }

            return sb.ToString();

        }


        /// <summary>
        /// Builds a parameter of type T and returns null when parametrInst is null. The result can
        /// also be null when OptimizeParameter discards it. Recursive calls pass a null element
        /// type, so child parameters are never discarded that way.
        /// </summary>
        public T TranslateParameter<T>(ItemInstance ownerControl, ItemInstance ancestorControl, ItemInstance parametrInst, ItemInstance parentMnemo, DataModel.BaseIDElement parent, DataModel.Element elementTyp = null, DataModel.Element parentEl = null, bool skipOptimization = false, List<DataModel.Resource> resources = null, string name = null,ValueType.ValueTypeService valueTypeService = null)
            where T : DataModel.Parameter, new()
        {
            if (parametrInst == null)
            {
                return null;
            }
            T paramItem = new T();
            paramItem.Parent = parent != null ? parent.ID : null;
            // An explicit name overrides the instance's display name. Either way the name is
            // transliterated.
            paramItem.Name = Translite(name??parametrInst.DisplayName);

            // ShortName and Tag both carry the instance Id, while ID is the generated UID.
            paramItem.ShortName = parametrInst.Id.ToString();
            paramItem.ID = GetUID(parametrInst);
            paramItem.Tag = parametrInst.Id;
            T param = paramItem;

            string subType = null;
            var value = parametrInst.GetPropertyValue(SchemeProperties.InitialValue);
            try
            {
                // Any failure during normalisation is logged. In that case the parameter keeps
                // whatever role had been worked out so far, and its value becomes the type's empty
                // value string.
                CorrectParameterValue(value, parametrInst, param, parentMnemo, ref subType, resources,valueTypeService);
            }
            catch (Exception e)
            {
                var valueTyService = parametrInst.GetService<ValueType.ValueTypeService>();

                var vType = valueTypeService ?? valueTyService;
                param.Role = subType;
                param.Value = vType.ValueTypeDef.EmptyValueString;
                TimedTrace.WriteException(false, e, value, parametrInst.FullNameWithId);
            }
            // Connections are translated after the value. The parameter passed as parentControl
            // becomes the parent for connection translation.
            param.Connections = this.TranslateParamConnections(parametrInst, param, parentMnemo, ancestorControl: ancestorControl, ownerControl:ownerControl, parentControl:parent).ToArray();

            if (subType == "PanelDataSource")
            {
                // A PanelDataSource takes its data type from the target of its first backward
                // connection, when there is one.
                var conn = param.Connections.FirstOrDefault(c => c.Direction == "Backward");

                if (conn != null)
                {
                    param.ID.DataType = conn.Target.DataType;
                }
            }

            List<DataModel.Parameter> childParams = new List<DataModel.Parameter>();
            // Condition children are skipped, because their content is already encoded in the
            // condition string built during value correction.
            if (subType != "Condition")
            {
                
                foreach (ItemInstance paramChild in parametrInst.OrderedChilds)
                {
                    // Each child is translated with this parameter as its parent and the same
                    // owner, ancestor, resources and optimisation flag. The name argument is
                    // dropped, so children keep their own display names.
                    DataModel.Parameter childParam = TranslateParameter<DataModel.Parameter>(ownerControl, ancestorControl, paramChild, parentMnemo, param,null, parentEl, skipOptimization, resources, null);
                    if (childParam != null)
                    {
                        childParams.Add(childParam);
                    }
                }
            }
            
            if (subType == "Filter")
            {
                // Adds a STRING child carrying the filter's display name under the role
                // DisplayName.
                var pseudoParameterCondition = CreatePseudoParameter(parametrInst.DisplayName, "DisplayName", "DisplayName", null, param, "STRING");
                childParams.Add(pseudoParameterCondition);
            }

            // ChildValues is only assigned when there is at least one child. Otherwise it keeps
            // whatever a new T holds.
            if (childParams.Count != 0)
            {
                param.ChildValues = childParams.ToArray();
            }

            if (!skipOptimization)
            {
                // Only parameters without connections are candidates for optimisation.
                if (param.Connections == null || param.Connections.Length == 0)
                {
                    OptimizeParameter(parametrInst, param.Role, elementTyp, ref param);
                }
            }

            return param;
        }

        public List<DataModel.Connection> TranslateParamConnections<T>(ItemInstance parametrInst, T param,
            ItemInstance parentMnemo = null, ItemInstance ancestorControl = null, ItemInstance ownerControl = null,
            List<DataModel.Resource> resources = null, DataModel.BaseIDElement parentControl = null) where T: DataModel.Parameter, new()
        {
            // Gathers link targets for the parameter itself and, when an ancestor control is
            // given, for the matching parameter on that ancestor.
            var connTypes = GetParamConnections(parametrInst, ancestorControl, ownerControl);
            var result = new List<DataModel.Connection>();
            var paramLinks = new HashSet<string>();

            if (param.Connections != null && param.Connections .Length>0)
            {
                // This reflects connections that param already had on entry, not the ones built in
                // this call.
                param.IsDynamized = true;
            }
           
            foreach (var conn in connTypes)
            {
                foreach (var targetParameter in conn.Value)
                {
                    try
                    {
                        // The key pairs this parameter's Id with the target's Id rather than using
                        // the source key. So a target reached both from the parameter and from its
                        // synced counterpart is translated only once.
                        var uniqueLink = parametrInst.Id + "_" + targetParameter.Id;

                        if (!paramLinks.Add(uniqueLink))
                        {
                            continue;
                        }
                        DataModel.Connection connection = TranslateConnection(ownerControl, conn.Key, targetParameter, param, parentMnemo, resources, parentControl);
                        if (connection == null)
                        {
                            continue;
                        }
                        result.Add(connection);
                    }
                    catch (Exception e)
                    {
                        // A target that fails to translate is logged and reported as an
                        // unsupported connection warning. It is then skipped, so the remaining
                        // targets are still processed.
                        TimedTrace.WriteException(false, e, targetParameter.FullNameWithId);

                        WriteCodeGeneratorLog(new ModelBridgeMessageEventArgs("Связь не поддерживается : " + targetParameter.FullNameWithId + " (" + e.Message + ")", ModelBridgeMessageTypes.Warning, targetParameter.Id));
                    }
                }
            }

            if (ownerControl != null)
            {
                // A sub-type name of the form "SVG:<element>:<property>" binds the parameter to a
                // property of an SVG element inside the owner control.
                var svgSubType = parametrInst.SubTypeName.Split(':');
                if (svgSubType.Length >= 3 && svgSubType[0].ToUpper() == "SVG")
                {
                    var svgElementName = svgSubType[1];
                    string elName = svgElementName;
                    
                    var spl = svgElementName.Split('*');
                    if (spl.Length > 1)
                    {
                        // When the element part contains '*', the text after the first '*' is used
                        // without its first character. For example, "a*_rect" becomes "rect".
                        elName = spl[1].Substring(1, spl[1].Length - 1);
                    }
                    var propName = svgSubType[2];

                    DataModel.Connection conn = new DataModel.Connection(param.ID);

                    conn.Direction = "Forward";
                    // The target UID addresses the owner control by Id and names the element and
                    // property as "svg:rect:fill", typed as STRING.
                    conn.Target = new UID(0, ownerControl.Id, $"svg:{elName}:{propName}", "SVG", GetDataType(null, "STRING"));
                    result.Add(conn);
                    // The role is replaced with an identifier made from the parameter's name,
                    // since the SVG sub-type itself is not a usable role.
                    param.Role = TransliteIdent(param.Name);
                }
            }

            return result;
        }

       

        private static void OptimizeParameter<T>(ItemInstance parametrInst, string paramRole, DataModel.Element elementTyp, ref T param) where T: DataModel.Parameter,  new()
        {
            // Checks for any incoming, outgoing or reference link. When the instance is null, as
            // for pseudo parameters, all three are null.
            var inLink = parametrInst?.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            var outLink = parametrInst?.FollowLink(SchemeLinks.InLink, LinkDirection.Forward).FirstOrDefault();
            var refLink = parametrInst?.FollowLink(CommonLinks.Reference).FirstOrDefault();
            if (inLink == null && outLink == null && refLink == null)
            {
                //удаление лишнего
                DataModel.Parameter sameParam = null;
                if (elementTyp != null)
                {
                    if (elementTyp.Parameters != null)
                    {
                        // Looks for a parameter with the same role on the element type.
                        sameParam = elementTyp.Parameters.FirstOrDefault(c => c != null && c.Role == paramRole);
                    }

                    // When the type has an equal parameter with this role, param is kept
                    // unchanged. When the type has a same-role parameter that differs, param is
                    // also kept.
                    if (sameParam != null && sameParam.IsEqual(param))
                    {
                        return;
                    }
                }

                // param is set to null only when an element type is given and it has no parameter
                // with this role. Callers must handle that null result.
                if (sameParam == null && elementTyp != null)
                {
                    param = null;
                    return;
                }
            }
        }

        

        public static double PointsToPixels(double points, double dpi)
        {
            // Scales by the ratio of the target DPI to BuildOptions.DefaultDPI. For example, at
            // 1.5 times the default, 12 points become 18 pixels.
            return points * (dpi / BuildOptions.DefaultDPI);
        }

        private static List<KeyValuePair<ItemInstance, IEnumerable<ItemInstance>>> GetParamConnections(ItemInstance param, ItemInstance ancestorControl, ItemInstance paramControl)
        {
            List<KeyValuePair<ItemInstance, IEnumerable<ItemInstance>>> result = new List<KeyValuePair<ItemInstance, IEnumerable<ItemInstance>>>();
            // Forward InLink targets and backward OutLink sources are treated alike: both are link
            // partners of the parameter.
            IEnumerable<ItemInstance> links1 = param.FollowLink(SchemeLinks.InLink).Concat(param.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward));
            result.Add(new KeyValuePair<ItemInstance, IEnumerable<ItemInstance>>(param, links1));
            if (ancestorControl != null)
            {
                // Finds the counterpart of this parameter under the ancestor control by matching
                // ref name. Its links are added as a second entry keyed by that counterpart.
                ItemInstance syncParam = paramControl.FindSameChildByRefName(ancestorControl, param);
                if (syncParam != null)
                {
                    IEnumerable<ItemInstance> links2 = syncParam.FollowLink(SchemeLinks.InLink).Concat(syncParam.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward));
                    result.Add(new KeyValuePair<ItemInstance, IEnumerable<ItemInstance>>(syncParam, links2));
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a parameter that has no scheme instance behind it. Its value defaults to an
        /// empty string and its data type defaults to REAL.
        /// </summary>
        private DataModel.Parameter CreatePseudoParameter(string val, string name, string role, DataModel.Element elementTyp = null, DataModel.BaseIDElement parentEl = null, string stType = "REAL")
        {
            DataModel.Parameter result = new DataModel.Parameter(null);
            if (parentEl != null)
            {
                result.Parent = parentEl.ID;
            }
            result.ShortName = result.Name = Translite(name);
            // Each call takes the current GeneratorUID and then decrements it, so pseudo
            // parameters get distinct ids.
            result.ID = new UID(0, GeneratorUID--, "", "Inner", GetDataType(null, stType, null));
            result.Tag = 0;
            result.Role = role;
            result.Value = val??"";
            // Passing a null instance means no links are found, so optimisation can drop the
            // result when an element type lacks this role. With a null element type, the result is
            // always kept.
            OptimizeParameter(null, role, elementTyp, ref result);
            return result;
        }

      
        private UID GetRelativeUID(ItemInstance inst, ItemInstance parentMnemo, LinkDirection? direction = null, DataModel.Element parentControl = null)
        {
            // Calls GetUID with parentMnemo as the reference point, an empty string and false as
            // fixed arguments, and no third argument.
            return GetUID(inst, parentMnemo, null, string.Empty ,direction, false, parentControl);
        }
    }
}
