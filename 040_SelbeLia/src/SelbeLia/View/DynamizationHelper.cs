/*
 * Resolves the value a visual element's parameter should show by following scheme links from that
 * parameter back to its source, then converting the source value through each link's point table
 * or a fallback type conversion. InternalConvert is the entry used during binding conversion. It
 * finds the parameter under the view's parameters node and lets GetAllLinksValue and
 * GetStrictDynamizationValue walk link chains recursively, sharing one visited set that stops
 * cycles. It then hands the result to the wrapped original converter when there is one. GetValue
 * applies one link's table of points, while NoConverterConvert falls back to the static
 * Convertations table or to matching standard value lists when a link has no table. FindResource
 * separately looks up a named resource first in the resource nodes of the element and its
 * ancestors and then in the controller's media node.
 */
namespace SelbeLia.View
{
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Library;
    using SelbeLia.Scheme.Common;
    using SelbeLia.Scheme.Services.CompileService;
    using SelbeLia.Scheme.Services.ValueType;
    using SelbeLia.View.Common;
    using SelbeLia.View.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>The dynamization helper.</summary>
    public class DynamizationHelper
    {
        /// <summary>
        /// Fallback conversion table keyed first by source value type name and then by target value
        /// type name, both upper-cased, each list pairing a value of the first type with a value of
        /// the second. Only BOOL is a first-level key, so NoConverterConvert reads it forward when
        /// the source is BOOL and backward when the target is BOOL. Forward lookup returns the
        /// first pair whose left side matches, while backward lookup accepts any listed right side,
        /// so both colour strings listed for a value convert back to it, and for numeric and date
        /// types "1" gives true and "0" gives false.
        /// </summary>
        private static Dictionary<string, Dictionary<string, List<Tuple<object, object>>>> Convertations = new Dictionary<string, Dictionary<string, List<Tuple<object, object>>>>
        {
            {
                "BOOL",
                new Dictionary<string, List<Tuple<object, object>>>
                {
                    {
                        "HMI.SOLIDCOLORTYPE",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, "#00000000"),
                            new Tuple<object, object>(false, "#000000"),
                            new Tuple<object, object>(true, "#FFFFFFFF"),
                            new Tuple<object, object>(true, "#FFFFFF")
                        }
                    },
                    {
                        "SOLIDCOLORTYPE",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, "#00000000"),
                            new Tuple<object, object>(false, "#000000"),
                            new Tuple<object, object>(true, "#FFFFFFFF"),
                            new Tuple<object, object>(true, "#FFFFFF")
                        }
                    },
                    {
                        "HMI.GRADIENTCOLORTYPE",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, "#00000000"),
                            new Tuple<object, object>(false, "#000000"),
                            new Tuple<object, object>(true, "#FFFFFFFF"),
                            new Tuple<object, object>(true, "#FFFFFF")
                        }
                    },
                    {
                        "GRADIENTCOLORTYPE",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, "#00000000"),
                            new Tuple<object, object>(false, "#000000"),
                            new Tuple<object, object>(true, "#FFFFFFFF"),
                            new Tuple<object, object>(true, "#FFFFFF")
                        }
                    },
                    {
                        "STRING",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, "false"),
                            new Tuple<object, object>(true, "true"),
                        }
                    },
                    {
                        "WSTRING",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, "false"),
                            new Tuple<object, object>(true, "true"),
                        }
                    },
                    {
                        "DT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "TOD",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "DATE",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "TIME",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "TIME_OF_DAY",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "DATE_AND_TIME",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "BYTE",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "WORD",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "DWORD",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "LWORD",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "SINT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "INT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "DINT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "LINT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "USINT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "UINT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "UDINT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "ULINT",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "REAL",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    },
                    {
                        "LREAL",
                        new List<Tuple<object, object>>
                        {
                            new Tuple<object, object>(false, 0),
                            new Tuple<object, object>(true, 1),
                        }
                    }
                }
            }
        };

        /// <summary>Конвертация значения</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The <see cref="object"/>.</returns>
        public static object InternalConvert(object value, Type targetType, DynamicStructure parameter, System.Globalization.CultureInfo culture)
        {
            // Any exception in link resolution or in the wrapped converter is logged, and the
            // method returns value as it stood at that moment, so a failing converter yields the
            // resolved but unconverted value.
            try
            {
                // Computed once up front because it also decides, inside GetValue, whether a link
                // without a point table applies the built-in type conversion or leaves conversion
                // to the wrapped converter.
                bool hasOriginalConverter = parameter?.OriginalConverter != null;
                
                // Link resolution runs only when the binding context is a VisualInstance that is
                // not disposed; otherwise value passes straight on to the converter step below.
                if (parameter?.Context?.DataContext is VisualInstance visinst && !visinst.Disposed)
                {
                    // The parent visual's item instance is the resident element whose place in the
                    // tree GetAllLinksValue checks against the visual's own parents; without it
                    // the incoming value is kept.
                    ItemInstance residentInst = visinst.Parent?.ItemInstance;
                    if (residentInst != null && !residentInst.Disposed)
                    {
                        // Picks the parameter node whose RefName equals the binding's property
                        // name by ordinal, case-sensitive comparison; if none matches, value is
                        // left as given.
                        ItemInstance paramInst = visinst.ItemInstance.GetService<Services.ViewService>().ParametersNode.Childs.FirstOrDefault(instance => string.Compare(instance.RefName, parameter.PropertyName, StringComparison.Ordinal) == 0);
                        if (paramInst != null && !paramInst.Disposed)
                        {
                            VisualInstance visualContext = visinst;
                            // The visited set starts with the parameter itself so a chain that
                            // loops back to it ends instead of recursing forever; the same set is
                            // shared by every recursive call below.
                            HashSet<ItemInstance> cyclelist = new HashSet<ItemInstance>
                            {
                                paramInst
                            };
                            // Following OutLink backward gives the link that feeds this parameter,
                            // if any; it is passed both as the link to walk and as the connection
                            // whose point table converts the final value.
                            var outlink = paramInst.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
                            ItemInstance connection = outlink;
                            value = GetAllLinksValue(outlink, visinst, residentInst, connection, visualContext, value, cyclelist, hasOriginalConverter);                            
                        }
                    }
                }

                // The wrapped converter is called only when one exists; without it the value from
                // link resolution, already run through NoConverterConvert where that applies, is
                // returned at the end.
                if (hasOriginalConverter)
                {
                    // Из-за того, что установка обёртки конвертации тормозила систему, 
                    // было принято решение выполнять её только при необходимости
                    // В данном блоке собраны случаи, при которых значения обязательно конвертируются
                    Type originalConverterType = parameter.OriginalConverter.GetType();
                    // Resource and image-source lookups need the element they are resolved from,
                    // so these two converter types receive a pair of the value's text and the
                    // visual's item instance instead of the bare value.
                    if (originalConverterType == typeof(FindResourceConverter) ||
                        originalConverterType == typeof(FindImageSourceConverter))
                    {
                        // With a null value or no visual context the pair cannot be built, so
                        // control falls to the plain call below.
                        if (parameter.Context != null && value != null && parameter.Context.DataContext is VisualInstance visinstCntext)
                        {
                            return parameter.OriginalConverter.Convert(
                                  new Tuple<string, ItemInstance>(value.ToString(), visinstCntext.ItemInstance),
                                  targetType,
                                  parameter.OriginalParameter,
                                  culture);
                        }
                    }

                    // Every other converter type, and the two lookup converters when the pair
                    // could not be built, get the resolved value along with the original converter
                    // parameter.
                    return parameter.OriginalConverter.Convert(value, targetType, parameter.OriginalParameter, culture); 
                }
            }
            catch (Exception exc)
            {
                TimedTrace.WriteException(exc);
            }

            // Reached when there is no wrapped converter or when an exception was logged.
            return value;
        }

        /// <summary>Получение значения</summary>
        /// <param name="outlink">The outlink.</param>
        /// <param name="visinst">The visinst.</param>
        /// <param name="objEl">The obj el.</param>
        /// <param name="connection">The connect.</param>
        /// <param name="visualContext">The visual context.</param>
        /// <param name="value">The value.</param>
        /// <param name="cyclelist">The cyclelist.</param>
        /// <param name="hasOriginalConverter">The has original converter.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object GetAllLinksValue(ItemInstance outlink, VisualInstance visinst, ItemInstance objEl, ItemInstance connection, VisualInstance visualContext, object value, HashSet<ItemInstance> cyclelist, bool hasOriginalConverter)
        {
            // A missing or disposed link means nothing feeds the parameter, so the incoming value
            // is returned unchanged; this also ends recursion when a chain runs out.
            if (outlink == null || outlink.Disposed)
            {
                return value;
            }

            // Following InLink backward from the link gives the parameter at its other end, the
            // one the value comes from.
            var currentInLink = outlink.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
            // Entered when objEl is not among the visual item's own parents and the link has a
            // source; the code then looks for the counterpart of that source under the parent
            // visual.
            if (objEl != null && visinst.ItemInstance != null && !visinst.ItemInstance.ParentsList.Contains(objEl) && currentInLink != null)
            {
                ItemInstance objVi = null;
                ItemInstance lastCommonParent = null;
                // Both parent lists are walked in reversed order and matched pairwise; each match
                // is removed from the copy of the visual's parents so a repeated node cannot match
                // twice.
                List<ItemInstance> visinstParents = visinst.ItemInstance.ParentsList.Reverse().ToList();
                // The loop stops at the first parent of the source that the visual does not share,
                // leaving lastCommonParent as the last shared one met before that point.
                foreach (var prnt in currentInLink.ParentsList.Reverse())
                {
                    if (!visinstParents.Contains(prnt))
                    {
                        break;
                    }

                    lastCommonParent = prnt;
                    visinstParents.Remove(prnt);
                }

                // With a common parent found, the source is looked up again by reference name
                // relative to the parent visual, and the rest of this call works one visual level
                // up.
                if (lastCommonParent != null && visinst.Parent?.ItemInstance != null)
                {
                    objVi = lastCommonParent.FindSameChildByRefName(visinst.Parent.ItemInstance, currentInLink);
                    visinst = visinst.Parent;
                }
                
                // A found counterpart replaces the source, and its own feeding link, if present,
                // becomes the connection used for conversion; control then continues into the
                // second stage below.
                if (objVi != null)
                {
                    currentInLink = objVi;
                    var link = objVi.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
                    if (link != null)
                    {
                        connection = link;
                    }
                }
                else
                {
                    // Without a counterpart the source is resolved directly from its own links,
                    // unless it was already visited.
                    if (!cyclelist.Contains(currentInLink))
                    {
                        cyclelist.Add(currentInLink);
                        return GetStrictDynamizationValue(currentInLink, cyclelist, visinst, objEl, visualContext, value, hasOriginalConverter, connection);
                    }
                    else
                    {
                        // Binding.DoNothing is the WPF sentinel that, when it reaches a binding as
                        // the converted value, leaves the target property unchanged; this is how a
                        // detected cycle ends here.
                        return System.Windows.Data.Binding.DoNothing;
                    }
                }
            }

            // Second stage: the source is marked visited before it is followed, so a later call
            // reaching the same source stops instead of looping.
            if (currentInLink != null && !cyclelist.Contains(currentInLink))
            {
                cyclelist.Add(currentInLink);

                // The source's grandparent is the scope in which its counterpart for the parent
                // visual is searched; if that scope or the parent visual is missing, the incoming
                // value is returned unchanged.
                var nextItem = currentInLink.Parent?.Parent;
                if (nextItem != null && visualContext.Parent != null)
                {
                    var currentLink = nextItem.FindSameChildByRefName(visualContext.Parent.ItemInstance, currentInLink);
                    // The walk climbs only when the counterpart exists and is unvisited, and its
                    // scope is neither the current visual's item nor a child of the parent
                    // visual's item; otherwise the source is resolved by its own links in the else
                    // branch.
                    if (currentLink != null && !cyclelist.Contains(currentLink) && nextItem != visualContext.ItemInstance && !nextItem.IsChild(visualContext.Parent.ItemInstance))
                    {
                        // If the counterpart is itself fed by a link, the walk recurses one visual
                        // level up with that link as its own connection, then converts the result
                        // through this level's connection.
                        outlink = currentLink.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
                        if (outlink != null)
                        {
                            visualContext = visualContext.Parent;
                            if (visualContext != null)
                            {
                                value = GetAllLinksValue(outlink, visinst, objEl, outlink, visualContext, value, cyclelist, hasOriginalConverter);
                                value = GetValue(currentLink, connection, value, hasOriginalConverter);
                                return value;
                            }
                        }

                        // A counterpart with no feeding link supplies its own parameter value,
                        // converted through this level's connection.
                        var val = ValueTypeDef.GetValueForParameter(currentLink);
                        value = GetValue(currentLink, connection, val, hasOriginalConverter);
                        return value;
                    }
                    else
                    {
                        // Falls back to the strict walk starting from the source itself, still
                        // sharing the visited set.
                        value = GetStrictDynamizationValue(currentInLink, cyclelist, visinst, objEl, visualContext, value, hasOriginalConverter, connection);
                        return value;
                    }
                }
            }

            // Reached when there is no source, the source was already visited, or no scope or
            // parent visual is available.
            return value;
        }

        /// <summary>Получение значения</summary>
        /// <param name="source">The source.</param>
        /// <param name="cyclelist">The cyclelist.</param>
        /// <param name="visinst">The visinst.</param>
        /// <param name="objEl">The obj el.</param>
        /// <param name="visualContext">The visual context.</param>
        /// <param name="value">The value.</param>
        /// <param name="hasOriginalConverter">The has original converter.</param>
        /// <param name="connection">The connection.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object GetStrictDynamizationValue(ItemInstance source, HashSet<ItemInstance> cyclelist, VisualInstance visinst, ItemInstance objEl, VisualInstance visualContext, object value, bool hasOriginalConverter, ItemInstance connection)
        {
            // Looks for a link feeding source and for the parameter at that link's far end.
            var outlink = source.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            var inLink = outlink?.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
            // If an upstream parameter exists and is unvisited, the full walk continues from that
            // link, and its result is converted through the caller's connection with source as the
            // parameter.
            if (inLink != null && !cyclelist.Contains(inLink))
            {
                var val = GetAllLinksValue(outlink, visinst, objEl, outlink, visualContext, value, cyclelist, hasOriginalConverter);
                value = GetValue(source, connection, val, hasOriginalConverter);
                return value;
            }

            // Otherwise source's own parameter value is taken and converted through the
            // connection.
            var dVal = ValueTypeDef.GetValueForParameter(source);
            value = GetValue(source, connection, dVal, hasOriginalConverter);
            return value;
        }

        /// <summary>Получение точного значения</summary>
        /// <param name="paramItem">The param item.</param>
        /// <returns>The <see cref="object"/>.</returns>
        public static object GetStrictDynamizationValue(ItemInstance paramItem)
        {
            // Starts with an empty visited set, so a chain that loops back revisits the starting
            // parameter once before stopping: for A fed by B fed by A, B and then A are marked,
            // and A's own value is returned and converted through B's link and then through A's
            // link.
            return GetStrictDynamizationValue(paramItem, new HashSet<ItemInstance>());
        }

        /// <summary>Получение точного значения</summary>
        /// <param name="source">The source.</param>
        /// <param name="cyclelist">The cyclelist.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object GetStrictDynamizationValue(ItemInstance source, HashSet<ItemInstance> cyclelist)
        {
            // Recursion walks from source to upstream parameter until a parameter has no feeding
            // link or the next one was already visited; each level then converts the upstream
            // result through its own link with hasOriginalConverter false, so a link without a
            // point table goes through NoConverterConvert.
            var outlink = source.FollowLink(SchemeLinks.OutLink, LinkDirection.Backward).FirstOrDefault();
            var inLink = outlink?.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).FirstOrDefault();
            if (inLink != null && !cyclelist.Contains(inLink))
            {
                cyclelist.Add(inLink);
                var val = GetStrictDynamizationValue(inLink, cyclelist);
                var value = GetValue(source, outlink, val, false);
                return value;
            }

            // A parameter with no further link contributes its own value, with no conversion
            // applied at this level.
            var dVal = ValueTypeDef.GetValueForParameter(source);
            return dVal;
        }

        /// <summary>The get value.</summary>
        /// <param name="paramInst">The param inst.</param>
        /// <param name="connectionInst">The connection inst.</param>
        /// <param name="val">The val.</param>
        /// <param name="hasOriginalConverter">The has original converter.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object GetValue(ItemInstance paramInst, ItemInstance connectionInst, object val, bool hasOriginalConverter)
        {
            // Converts one value across one link: the link's first child holds the point table,
            // whose first ordered child is the default point while the rest map source values to
            // target values. Any exception is logged and gives null.
            try
            {
                // No link means nothing to convert through, so val passes unchanged.
                if (connectionInst != null)
                {
                    var connection = connectionInst.Childs.FirstOrDefault();
                    if (connection != null)
                    {
                        // The two interpolation flags select one of four modes, and every mode
                        // returns, so the code after this block runs only when the link has no
                        // point table.
                        var sourceInterpolated = connection.GetPropertyValue<bool>(ViewProperties.SourceInterpolated);
                        var targetInterpolated = connection.GetPropertyValue<bool>(ViewProperties.TargetInterpolated);
                        // Дискретный
                        if (!sourceInterpolated && targetInterpolated)
                        {
                            return val;
                        }

                        // The first ordered point supplies the fallback value both for a null
                        // input and for any input that no point matches.
                        var defaultPoint = connection.OrderedChilds.FirstOrDefault();
                        if (val == null)
                        {
                            return CreateViewLinkService.GetDefaultValue(defaultPoint);
                        }

                        // Exact mode: the first non-default point whose source text equals val's
                        // text wins, and a point with no target value yields the default instead;
                        // for points with sources "A" and "B", input "B" returns the second
                        // point's target.
                        if (!sourceInterpolated && !targetInterpolated)
                        {
                            foreach (var point in connection.OrderedChilds)
                            {
                                if (point != defaultPoint)
                                {
                                    var start = GetSourceVal(point);
                                    if (start != null && start.Equals(val.ToString()))
                                    {
                                        var target = GetTargetVal(point);
                                        if (target != null)
                                        {
                                            return target;
                                        }

                                        return CreateViewLinkService.GetDefaultValue(defaultPoint);
                                    }
                                }
                            }

                            return CreateViewLinkService.GetDefaultValue(defaultPoint);
                        }

                        // Range mode: each non-default point closes a half-open range that starts
                        // at the previous point's source. With points default, P1 at "10" and P2
                        // at "20", input "15" lies in ["10","20") and returns P2's target, while
                        // "9" sorts after "10" and "20" and matches nothing. A null start bound
                        // admits every input and a null end bound admits none.
                        if (sourceInterpolated && !targetInterpolated)
                        {
                            ItemInstance startPoint = defaultPoint;
                            foreach (var point in connection.OrderedChilds)
                            {
                                if (point != defaultPoint)
                                {
                                    var id = val.ToString();
                                    var start = GetSourceVal(startPoint)?.ToString();
                                    var end = GetSourceVal(point)?.ToString();
                                    // значения сравниваются как строки
                                    if (id.CompareTo(start) >= 0 && id.CompareTo(end) < 0)
                                    {
                                        var target = GetTargetVal(point);
                                        if (target != null)
                                        {
                                            return target;
                                        }

                                        return CreateViewLinkService.GetDefaultValue(defaultPoint);
                                    }
                                }

                                // startPoint is advanced after every point, the default included,
                                // so the next range starts where this one ended.
                                startPoint = point;
                            }

                            return CreateViewLinkService.GetDefaultValue(defaultPoint);
                        }

                        // Matching works as in range mode except that every range starts at the
                        // default point's source; a missing target bound is replaced by the
                        // default value before both source and target bounds are passed to
                        // Interpolate.
                        if (sourceInterpolated && targetInterpolated)
                        {
                            ItemInstance startPoint = defaultPoint;
                            foreach (var point in connection.OrderedChilds)
                            {
                                if (point != defaultPoint)
                                {
                                    var id = val.ToString();
                                    var sourceStart = GetSourceVal(startPoint);
                                    var sourceEnd = GetSourceVal(point);
                                    // значения сравниваются как строки
                                    if (id.CompareTo(sourceStart.ToString()) >= 0 && id.CompareTo(sourceEnd.ToString()) < 0)
                                    {
                                        var targetStart = GetTargetVal(startPoint);
                                        if (targetStart == null)
                                        {
                                            targetStart = CreateViewLinkService.GetDefaultValue(defaultPoint);
                                        }
                                        
                                        var targetEnd = GetTargetVal(point);
                                        if (targetEnd == null)
                                        {
                                            targetEnd = CreateViewLinkService.GetDefaultValue(defaultPoint);
                                        }

                                        return Interpolate(val, sourceStart, sourceEnd, targetStart, targetEnd);
                                    }
                                }
                            }

                            return CreateViewLinkService.GetDefaultValue(defaultPoint);
                        }
                    }

                    // Reached only for a link without a point table; when a wrapped converter will
                    // run later, val is kept for it.
                    if (hasOriginalConverter)
                    {
                        return val;
                    }

                    // Following OutLink forward from the link gives the item whose value type,
                    // together with paramInst's, selects the fallback conversion.
                    var targetDef = connectionInst.FollowLink(SchemeLinks.OutLink).FirstOrDefault();
                    return NoConverterConvert(paramInst, targetDef, val);
                }

                return val;
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
            }

            return null;
        }

        /// <summary>Конвертация значения, без определенного конвертера</summary>
        /// <param name="source">The source.</param>
        /// <param name="target">The target.</param>
        /// <param name="val">The val.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object NoConverterConvert(ItemInstance source, ItemInstance target, object val)
        {
            // Null stays null; from here on the value is compared by its upper-cased text.
            if (val == null)
            {
                return val;
            }

            var valUpper = val.ToString().ToUpper();
            // Without both items, or without both value type services, there are no types to
            // convert between, so val is returned.
            if (source == null || target == null)
            {
                return val;
            }

            ValueTypeService sourceService = source.GetService<ValueTypeService>();
            ValueTypeService targetService = target.GetService<ValueTypeService>();

            if (sourceService == null || targetService == null)
            {
                return val;
            }

            Dictionary<string, List<Tuple<object, object>>> typeConversions = null;
            // Forward direction: the source type is a table key, so the first pair whose left side
            // has val's text returns its right side; for a BOOL source and a STRING target, true
            // becomes "true".
            if (Convertations.TryGetValue(sourceService.ValueTypeStringST.ToUpper(), out typeConversions))
            {
                List<Tuple<object, object>> conversions = null;
                if (typeConversions.TryGetValue(targetService.ValueTypeStringST.ToUpper(), out conversions))
                {
                    foreach (var conv in conversions)
                    {
                        if (conv.Item1.ToString().ToUpper().Equals(valUpper))
                        {
                            return conv.Item2;
                        }
                    }
                }
            }
            else if (Convertations.TryGetValue(targetService.ValueTypeStringST.ToUpper(), out typeConversions))
            {
                // Backward direction, tried only when the source type is not a key: the target
                // type's entry is read and pairs are matched on their right side, so a WORD value
                // "1" read into a BOOL gives true.
                List<Tuple<object, object>> conversions = null;
                if (typeConversions.TryGetValue(sourceService.ValueTypeStringST.ToUpper(), out conversions))
                {
                    foreach (var conv in conversions)
                    {
                        if (conv.Item2.ToString().ToUpper().Equals(valUpper.ToUpper()))
                        {
                            return conv.Item1;
                        }
                    }
                }
            }

            // try directly convert
            if (targetService.StandartValues != null && sourceService.StandartValues != null 
                && targetService.StandartValues.Count == sourceService.StandartValues.Count)
            {
                // When no table pair matched, or the types are not in the table, values are mapped
                // by position between equal-length standard value lists: the text at index 2 of
                // the source list gives the entry at index 2 of the target list, and text not
                // found in the source list is returned as is.
                int idx = sourceService.StandartValues.IndexOf(val.ToString());
                if (idx < 0)
                {
                    return val;
                }
                else
                {
                    return targetService.StandartValues[idx];
                }
            }

            // Types without standard value lists, or with lists of different lengths, keep val
            // unchanged.
            return val;
        }

        /// <summary>The interpolate.</summary>
        /// <param name="value">The value.</param>
        /// <param name="fromStart">The from start.</param>
        /// <param name="fromEnd">The from end.</param>
        /// <param name="toStart">The to start.</param>
        /// <param name="toEnd">The to end.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object Interpolate(object value, object fromStart, object fromEnd, object toStart, object toEnd)
        {
            return value;
        }

        /// <summary>The get source val.</summary>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object GetSourceVal(ItemInstance point)
        {
            // Expects a point's first ordered child to hold its source value and returns that
            // value's text form, which is what GetValue's string comparisons use.
            var sourceInst = point.OrderedChilds[0];
            var sourceService = sourceInst.GetService<ValueTypeService>();
            if (sourceService != null)
            {
                return sourceService.ValueString;
            }

            return null;
        }

        /// <summary>The get target val.</summary>
        /// <param name="point">The point.</param>
        /// <returns>The <see cref="object"/>.</returns>
        private static object GetTargetVal(ItemInstance point)
        {
            // The second ordered child holds the target value, returned in its typed form rather
            // than as text, so a matched output keeps its type.
            var targetInst = point.OrderedChilds[1];
            var tpargetService = targetInst.GetService<ValueTypeService>();
            if (tpargetService != null)
            {
                return tpargetService.Value;
            }

            return null;
        }

        /// <summary>The find resource.</summary>
        /// <param name="inst">The inst.</param>
        /// <param name="resname">The resname.</param>
        /// <returns>The <see cref="ItemInstance"/>.</returns>
        public static ItemInstance FindResource(ItemInstance inst, string resname)
        {
            // Any exception during the search is logged and gives null, the same result as not
            // finding the resource.
            try
            {
                if (string.IsNullOrEmpty(resname))
                {
                    return null;
                }

                if (inst == null)
                {
                    return null;
                }

                // The starting item is kept because the loop below moves inst up to null, while
                // the controller lookup needs the original item.
                ItemInstance lastInst = inst;

                // Both sides are upper-cased before comparison, so the match ignores case, and
                // either a resource's display name or its full name may match.
                string resNameUpper = resname.ToUpper();
                // Найдем локальный ресурс в DOM
                while (inst != null)
                {
                    // Walks from the item up through its parents, so a match on the nearest
                    // element with a live resources node wins over one of the same name further
                    // up.
                    ViewService srv = inst.GetService<ViewService>();
                    if (srv != null)
                    {
                        if (srv.ResourcesNode != null && !srv.ResourcesNode.Disposed)
                        {
                            ItemInstance result = srv.ResourcesNode.OrderedChilds
                                .FirstOrDefault(c => c.DisplayName.ToUpper() == resNameUpper || c.FullName.ToUpper() == resNameUpper);
                            if (result != null)
                            {
                                return result;
                            }
                        }
                    }

                    inst = inst.Parent;
                }

                // Найдем локальный ресурс в контроллере
                ItemInstance controllerInst = CompilePOUHlp.GetObjectController(lastInst);
                // Only when no element in the chain has the resource is the media node of the
                // controller found for the starting item searched, using the same name rule.
                if (controllerInst != null)
                {
                    ItemInstance workInst = controllerInst;
                    ItemInstance mediaInst = ViewService.GetControllerMediaNode(workInst);
                    if (mediaInst != null)
                    {
                        ItemInstance result = mediaInst.OrderedChilds
                            .FirstOrDefault(c => c.DisplayName.ToUpper() == resNameUpper || c.FullName.ToUpper() == resNameUpper);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e);
            }

            // Null when neither the element chain nor the controller's media node holds the name.
            return null;
        }
    }
}
