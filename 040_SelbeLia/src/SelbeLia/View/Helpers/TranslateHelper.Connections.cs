/*
 * Builds a Connection element for one connection attached to a parameter, or returns null when the
 * connection is skipped. It reads both ends of the connection. It drops connections that are
 * ignored, broken, not touching the parameter, not allowed for the end type, or already recorded.
 * It then sets the direction and the relative target. It attaches conversions from the
 * connection's children. Without children it tries a generated enum point mapping, and then a
 * two-point linear mapping for relative layout coordinates. The shared state is
 * _connectionsToIgnore, ConnectionsDict and the skipAddConnectionsDict flag, and the duplicate key
 * is recorded before any conversion is translated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.View.Common;
using SelbeLia.View.Model.DataModel;
using SelbeLia.View.Properties;
using SelbeLia.View.Services;
using SelbeLia.View.Types;
using TranslatorST.Metadata;

namespace SelbeLia.View.Helpers
{
    using Resources = SelbeLia.View.Properties.Resources;
    public partial class TranslateHelper : IDisposable
    {
        #region Методы

        /// <summary>
        /// Returns null whenever the connection is filtered out, so callers must accept a null
        /// result. The checks run in a fixed order, and the earlier ones are cheaper: ignore list,
        /// missing ends, unrelated parameter, end type, protocol target, then duplicate key.
        /// </summary>
        private Connection TranslateConnection(ItemInstance ownerControl, ItemInstance paramInstance,
            ItemInstance connectionInstance, BaseIDElement parent, ItemInstance parentMnemo,
            List<Resource> resources, BaseIDElement parentControl)
        {
            // The ignore list is checked first, so an ignored connection is never resolved and
            // never logged as broken.
            if (_connectionsToIgnore.ContainsKey(connectionInstance.Id))
            {
                return null;
            }
            // Only the first linked item at each end is used; any extra links on InLink or OutLink
            // are disregarded.
            var source = connectionInstance.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
            var target = connectionInstance.FollowLink(SchemeLinks.OutLink, LinkDirection.Forward).FirstOrDefault();
            // A connection missing either end is reported as a warning with its id and then
            // dropped, not thrown.
            if (source == null || target == null)
            {
                WriteCodeGeneratorLog(
                    new ModelBridgeMessageEventArgs(string.Format(Resources.Связь_разорвана_и_будет_проигнорирована,
                        connectionInstance.FullName), ModelBridgeMessageTypes.Warning,
                        connectionInstance.Id));

                return null;
            }
            // Only connections where paramInstance is one of the two ends are translated for this
            // parameter.
            if (source != paramInstance && target != paramInstance)
            {
                return null;
            }

            // HasConnections is set before the remaining filters run, so it stays true even if
            // this connection is dropped below.
            var parentElement = parentControl as Element;
            if (parentElement != null)
            {
                parentElement.HasConnections = true;
            }

            var item = new Connection(parent.ID)
            {
                Name = connectionInstance.Id.ToString(),
                ShortName = connectionInstance.Id.ToString(),
                ID = GetUID(connectionInstance, null, null, string.Empty), Tag = connectionInstance.Id
            };

            // Only UpdateTypes.Change gives true; every other value, including the default, gives
            // false.
            item.UpdateType = connectionInstance.GetPropertyValue<UpdateTypes>(ViewProperties.UpdateType) ==
                              UpdateTypes.Change;

            string connectionKey;

            // Both results start as paramInstance; the branch below replaces only the remote end,
            // so the local end always stays the parameter itself.
            var sourceResult = paramInstance;
            var destResult = paramInstance;

            // для интерполяционной точки обрабатываем только исходящие связи
            if (target.Parent.ItemType.Is(ViewTypes.InterpolationPoint) && target != paramInstance)
            {
                return null;
            }

            // для действия обрабатываем только исходящие связи
            if (target.Parent.ItemType.Is(ViewTypes.Action) && target != paramInstance)
            {
                return null;
            }

            // When source and target are both paramInstance, source equals paramInstance, so the
            // remote end is the parameter itself and the direction passed is Backward.
            var remoteParam = source != paramInstance ? source : target;
            var remoteDirection = source != paramInstance ? LinkDirection.Forward : LinkDirection.Backward;
            item.Target = GetRelativeUID(remoteParam, parentMnemo, remoteDirection, parentElement);

            // Targets whose relative UID resolves to the ScreenProtocolTask type produce no
            // connection.
            if (item.Target.UIDType == "ScreenProtocolTask")
            {
                return null;
            }

            // If the remote end is the source, data flows into the parameter, so Direction is
            // Backward and sourceResult becomes the remote item.
            if (source != paramInstance)
            {
                item.Direction = "Backward";
                sourceResult = source;
                if (connectionInstance.HasParent(parentMnemo, true))
                {
                    connectionKey = connectionInstance.Id.ToString();
                }
                else
                {
                    // Connections outside parentMnemo get a composite key of owner, source and
                    // target ids, with 0 when there is no owner. For example, owner 12, source 34
                    // and parameter 56 give "12_34_56", so the same external link is emitted once
                    // per owner.
                    connectionKey = (ownerControl?.Id ?? 0L) + "_" + source.Id + "_" +
                                    paramInstance.Id;
                }
            }
            else
            {
                item.Direction = "Forward";
                destResult = target;
                if (connectionInstance.HasParent(parentMnemo, true))
                {
                    // A connection that lies inside parentMnemo is keyed by its own id, whichever
                    // way it points.
                    connectionKey = connectionInstance.Id.ToString();
                }
                else
                {
                    connectionKey = (ownerControl?.Id ?? 0L) + "_" + paramInstance.Id + "_" +
                                    target.Id;
                }
            }

            // A key already present means this link was emitted before, so it is dropped. While
            // skipAddConnectionsDict is set, new keys are not stored, so repeats during that time
            // pass this check.
            if (ConnectionsDict.ContainsKey(connectionKey))
            {
                return null;
            }

            if (!skipAddConnectionsDict)
            {
                ConnectionsDict.Add(connectionKey, connectionKey);
            }

            // маппим пути изображений в имена элементов в ст коде
            if (item.Target != null && item.Target.Path.Contains("svg:"))
            {
                // The path is replaced with the transliterated display name of the remote end, not
                // of paramInstance.
                item.Target.Path = TransliteIdent(remoteParam.DisplayName);
            }

            // The presence test uses Childs, but the loop below walks OrderedChilds, so the order
            // of the conversion chain comes from OrderedChilds.
            var conv = connectionInstance.Childs.FirstOrDefault();

            if (conv != null)
            {
                var usages = new List<ConvertationUsage>();
                string lastTargetType = null;
                // The last child is compared by reference so that TranslateConvertation can tell
                // which step ends the chain.
                var lastItem = connectionInstance.OrderedChilds.LastOrDefault();

                foreach (var ci in connectionInstance.OrderedChilds)
                {
                    if (ci != null)
                    {
                        var convs = TranslateConvertation(ci, sourceResult, destResult, parentMnemo,
                            item, lastTargetType, ci == lastItem);
                        if (convs != null)
                        {
                            // Each step passes its final target ST type into the next call, so
                            // consecutive conversions are chained by type. A step that returns
                            // null leaves the previous type in place.
                            lastTargetType = convs.Last().Type.TargetSTType;

                            usages.AddRange(convs);
                        }
                    }
                }

                item.Convertations = usages.ToArray();
            }
            else
            {
                // Used only when the connection has no child conversions; a null result leaves
                // Convertations unset for the coordinate check below.
                var pseudoConv = CreatePointEnumPseudoConvertation(sourceResult, destResult, connectionInstance,
                    item, parentMnemo, resources);
                if (pseudoConv != null)
                {
                    item.Convertations = new[] { pseudoConv };
                }
            }

            if (item.Convertations == null)
            {
                var leftTypeName = GetSubTypeName(sourceResult, true);
                var rightTypeName = GetSubTypeName(destResult, true);



                // The container is searched in a fixed order: ViewUsage above the source,
                // ExecMnemoType above the source, then the same two above the destination. The
                // first one found wins.
                ItemInstance parentContr = null;


                if (sourceResult != null)
                {
                    parentContr = sourceResult.FindParent(ViewTypes.ViewUsage, false);
                    if (parentContr == null)
                    {
                        parentContr = sourceResult.FindParent(ViewTypes.ExecMnemoType, false);
                    }
                }

                if (destResult != null)
                {
                    if (parentContr == null)
                    {
                        parentContr = destResult.FindParent(ViewTypes.ViewUsage, false);
                    }

                    if (parentContr == null)
                    {
                        parentContr = destResult.FindParent(ViewTypes.ExecMnemoType, false);
                    }
                }

                if (parentContr != null)
                {
                    var parentContrXLayoutType = parentContr.GetPropertyValue<CoordTypes>("Designer.Layout.XType");
                    var parentContrWLayoutType =
                        parentContr.GetPropertyValue<CoordTypes>("Designer.Layout.WidthType");
                    var parentContrYLayoutType = parentContr.GetPropertyValue<CoordTypes>("Designer.Layout.YType");
                    var parentContrHLayoutType =
                        parentContr.GetPropertyValue<CoordTypes>("Designer.Layout.HeightType");
                    // The condition is true when either side is the X, Width, Y or Height
                    // sub-property and that same axis of the container is laid out as Relative.
                    if (((leftTypeName == "X" && parentContrXLayoutType == CoordTypes.Relative) ||
                         (rightTypeName == "X" && parentContrXLayoutType == CoordTypes.Relative)) ||
                        ((leftTypeName == "Width" && parentContrWLayoutType == CoordTypes.Relative) ||
                         (rightTypeName == "Width" && parentContrWLayoutType == CoordTypes.Relative)) ||
                        ((leftTypeName == "Y" && parentContrYLayoutType == CoordTypes.Relative) ||
                         (rightTypeName == "Y" && parentContrYLayoutType == CoordTypes.Relative)) ||
                        ((leftTypeName == "Height" && parentContrHLayoutType == CoordTypes.Relative) ||
                         (rightTypeName == "Height" && parentContrHLayoutType == CoordTypes.Relative)))
                    {
                        // The two points map Int32.MinValue to itself and Int32.MaxValue to itself
                        // with interpolation, so values pass through numerically unchanged as
                        // REAL.
                        item.Convertations = new[]
                        {
                            CreateLinearIntervalPseudoConvertation(Int32.MinValue, Int32.MaxValue, sourceResult,
                                destResult, connectionInstance, item)
                        };
                    }
                }
            }

            return item;
        }

        /// <summary>
        /// Pairs the standard values of both ends by index into a hash conversion. For example,
        /// source values [A, B] and target values [X, Y] give points A→X and B→Y. Returns null when
        /// either list is empty or null, when the counts differ, or when both ends share one value
        /// type string.
        /// </summary>
        ConvertationUsage CreatePointEnumPseudoConvertation(ItemInstance source, ItemInstance target,
            ItemInstance instance, BaseIDElement parent, ItemInstance parentMnemo, List<Resource> resources)
        {
            var sourceVTService = source.GetService<ValueTypeService>();
            var sourceVTValues = sourceVTService?.StandartValues;

            if (sourceVTValues == null || sourceVTValues.Count == 0)
            {
                return null;
            }

            var targetVTService = target.GetService<ValueTypeService>();
            var targetVTValues = targetVTService?.StandartValues;

            if (targetVTValues == null || targetVTValues.Count != sourceVTValues.Count)
            {
                return null;
            }

            // Identical value types need no mapping, so no pseudo conversion is produced.
            if (sourceVTService.ValueTypeString == targetVTService.ValueTypeString)
            {
                return null;
            }

            var newConv = new HashConvertationType(parent.ID)
            {
                ID = GetUID(instance, null, null, string.Empty),
                InterpolateSource = false,
                InterpolateTarget = false,
            };

            // The ST and interpolation types are written straight into the conversion's fields
            // through ref.
            GetItemTypesForConversation(source, null, ref newConv.SourceSTType, ref newConv.SourceInterpolationType);
            GetItemTypesForConversation(target, null, ref newConv.TargetSTType, ref newConv.TargetInterpolationType);

            var points = new List<HashPoint>();

            for (var i = 0; i < sourceVTValues.Count; i++)
            {
                var sourceVal = sourceVTValues[i];
                var targetVal = targetVTValues[i];

                // Point names combine both display names and the index, so they are unique within
                // one conversion.
                var newPoint = new HashPoint(newConv.ID)
                {
                    Name =
                        TransliteIdent(source.DisplayName + "_" + target.DisplayName + "_" + i),
                    SourceValue = CreatePseudoParameter(sourceVal, "In_" + sourceVal, "Source"),
                };

                // newId is reset for each point and shared by ref between the source call and the
                // target call of that point.
                string newId = null;
                CorrectParameterValue(sourceVal, source, newPoint.SourceValue, parentMnemo, ref newId, resources, null);

                newPoint.TargetValue = CreatePseudoParameter(targetVal, "Out_" + targetVal, "Target");
                CorrectParameterValue(targetVal, target, newPoint.TargetValue, parentMnemo, ref newId, resources, null);

                points.Add(newPoint);
            }

            // Values that are not listed map to the first target standard value; the list is
            // non-empty here because its count equals the source count.
            var defaultVal = targetVTValues.FirstOrDefault();
            newConv.DefaultValue = CreatePseudoParameter(defaultVal, "Default", "Default");

            newConv.Points = points.ToArray();

            return CreateConvertationUsage(newConv);
        }

        /// <summary>
        /// Builds an interpolating REAL→REAL hash conversion with the two points (val1, val1) and
        /// (val2, val2), which is an identity mapping across that interval, and a default of "0".
        /// </summary>
        private ConvertationUsage CreateLinearIntervalPseudoConvertation(double val1, double val2, ItemInstance source,
            ItemInstance target, ItemInstance instance, BaseIDElement parent)
        {
            var newConv = new HashConvertationType(parent.ID)
            {
                ID = GetUID(instance, null, null, string.Empty),
                InterpolateSource = true,
                InterpolateTarget = true,
                SourceInterpolationType = "number",
                TargetInterpolationType = "number",
                SourceSTType = "REAL",
                TargetSTType = "REAL",
            };

            var points = new List<HashPoint>();

            var newPoint1 = new HashPoint(newConv.ID)
            {
                Name =
                    TransliteIdent(source.DisplayName + "_" + target.DisplayName + "1"),
                SourceValue = CreatePseudoParameter(val1.ToString(), "In1", "In1"),
                TargetValue = CreatePseudoParameter(val1.ToString(), "Out1", "Out1"),
            };

            points.Add(newPoint1);

            var newPoint2 = new HashPoint(newConv.ID)
            {
                Name =
                    TransliteIdent(source.DisplayName + "_" + target.DisplayName + "2"),
                SourceValue = CreatePseudoParameter(val2.ToString(), "In2", "In2"),
                TargetValue = CreatePseudoParameter(val2.ToString(), "Out2", "Out1"),
            };

            points.Add(newPoint2);

            newConv.DefaultValue = CreatePseudoParameter("0", "Default", "Default");
            newConv.Points = points.ToArray();

            return CreateConvertationUsage(newConv);
        }

        #endregion
    }
}
