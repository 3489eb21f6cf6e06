/*
 * Turns a model Parameter into a ComplexValue tree and stores it in an element's property
 * dictionary. SetParameter first checks whether the role is supported, then maps the role to a
 * property name and calls ProcessComplexParameter. That method finds the parameter's data type
 * description in ctx.DataTypes and recurses into child values for object and array types. For
 * simple types it uses a switch on role, and some of its cases also change the target element
 * (frame target, geometry, text box input type, table rows and columns, shape size). Every
 * processed parameter is recorded in ctx by its ID, and its connections are added to the
 * per-element connection dictionary. Problems are reported through the bridge's message and
 * exception callbacks.
 */
using SelbeLia.View.Generators.Html5.Properties;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SelbeLia.View.Generators.Html5;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    public class ParametersProcessor
    {        
        /// <summary>
        /// The result is stored under the converted property name. Any exception raised during
        /// conversion or recursion is caught: the property is then not set, and the bridge gets a
        /// message plus the exception. Changes made before the throw are not undone, such as
        /// entries added to ctx or changes to the target.
        /// </summary>
        public static void SetParameter(IRenderable target, Parameter param, Dictionary<string, Tuple<string, Size>> resourceFiles,
            IDictionary<string, Tuple<string, Size>> rootResources, 
            Dictionary<IRenderable, List<Tuple<Parameter, Connection>>> elementsConnectionDictionary, Html5ModelBridge bridge, PropertiesDictionary propertiesDictionary, ProcessingContext ctx)
        {
            if(!RestrictionFactory.IsSupported(target, param.Role))
            {
                bridge.OnMessage(string.Format(Resources.Html5ModelBridge_SetParameter_Тип__0__не_поддерживает_параметер__1__2_,
                    string.Empty, param.Role, param.Tag), ModelBridgeMessageTypes.FunctionalProblem, param.Tag);
                return;
            }
            try
            {
                var propertyName = BridgeConverter.ConvertParameterRole(param);
                var value = ProcessComplexParameter(param, bridge, target, elementsConnectionDictionary, resourceFiles, rootResources, ctx);
                // Assigning through the indexer replaces any value already stored under the same
                // property name.
                propertiesDictionary[propertyName] = value;
            }
            catch (Exception ex)
            {
                bridge.OnMessage(string.Format(Resources.Html5ModelBridge_SetParameter_Неподдерживаемый_тип_параметра__0___1___для_объекта__2___3____Данный_параметер_будет_проигнорирован, param.Tag, param.Role, string.Empty, target.Id), ModelBridgeMessageTypes.FunctionalProblem, param.Tag);
                bridge.OnExceptionOccurred(ex);
            }
        }

        public static ComplexValue ProcessComplexParameter(Parameter param, 
            Html5ModelBridge bridge, 
            IRenderable target,
            Dictionary<IRenderable, List<Tuple<Parameter, Connection>>> elementsConnectionDictionary,
            Dictionary<string, Tuple<string, Size>> resourceFiles,
            IDictionary<string, Tuple<string, Size>> rootResources,
            ProcessingContext ctx)
        {
            var result = new ComplexValue();
            // STType is copied before the type lookup, so even a parameter of unknown type keeps
            // its type string.
            result.STType = param.ID.STType;

            // The lookup uses exact string equality, which is case-sensitive. Only the first
            // matching description is used.
            var dataType = ctx.DataTypes.FirstOrDefault(x => x.STType == param.ID.STType);
            if (dataType == null)
            {
                bridge.OnMessage($"Параметр {param.Role}({param.Tag}) имеет неизвестный тип {param.ID.STType}.", ModelBridgeMessageTypes.FunctionalProblem, param.Tag);
                // This early return skips registration in ctx and skips connection collection, so
                // a parameter of unknown type adds no entries to ctx.Parameters or to the
                // connection dictionary.
                result.Value = param.Value;
                return result;
            }

            // Children are keyed by Role. If a role appears twice, the first one wins and the
            // later one is reported but never processed, so its own children and connections are
            // also not recorded.
            if (dataType is ObjectPropertyDescription || param.Role == "PanelDataSource")
            {
                var props = new Dictionary<string, ComplexValue>();
                if (param.ChildValues != null)
                {
                    foreach (var child in param.ChildValues)
                    {
                        if (!props.ContainsKey(child.Role))
                        {
                            props.Add(child.Role, ProcessComplexParameter(child, bridge, target, 
                                elementsConnectionDictionary, resourceFiles, rootResources, ctx));
                        }
                        else
                        {
                            onParameterAlreadyExists(target, param, bridge);
                        }
                    }
                }
                // The dictionary is assigned before the Name entry is added. Because both refer to
                // the same instance, the Name entry still shows up in result.Value.
                result.Value = props;

                // The comparison ignores case, so "hmi.trendpen" also matches. If a child already
                // used the role "Name", Add throws an ArgumentException, which SetParameter
                // catches and reports.
                if (string.Compare(param.ID.STType, "HMI.TrendPen", true) == 0)
                {
                    ComplexValue nameParam = new ComplexValue();
                    nameParam.STType = "STRING";
                    nameParam.Value = param.Name;

                    props.Add("Name", nameParam);
                }
            }
            else if (dataType is ArrayPropertyDescription)
            {
                // Arrays keep the children's order and keep repeated roles. If ChildValues is
                // null, the result is an empty list.
                IList<ComplexValue> arrayOfValues = new List<ComplexValue>();
                if (param.ChildValues != null)
                {
                    foreach (var child in param.ChildValues)
                    {
                        arrayOfValues.Add(ProcessComplexParameter(child, bridge, target, elementsConnectionDictionary, resourceFiles, rootResources, ctx));
                    }
                }
                result.Value = arrayOfValues;
            }
            else if (dataType is EnumPropertyDescription)
            {
                    result.Value = BridgeConverter.ConvertInt32(param.Value);
            }
            else if (dataType is SimplePropertyDescription)
            {
                // Row parameters fill result in place and set both Value and Metadata. For a
                // description type not handled by any branch here, Value is left unassigned.
                if (param is RowParameter)
                {
                    ProcessJournalRowParameter(param as RowParameter, result, target, bridge, ctx);
                }
                else
                {
                    result.Value = ProcessSimplePropertyDescription(target, param, resourceFiles, rootResources, bridge, ctx);
                }
            }

            // Recursion has already registered the children, so entries in ctx appear with
            // children before their parents. When an ID repeats, the first registration stays; the
            // repeat is reported but is still returned and still has its connections collected.
            if(!ctx.Parameters.ContainsKey(param.ID))
            {
                ctx.Parameters.Add(param.ID, param);
                ctx.ComplexValues.Add(param.ID, result);
            } else
            {
                onParameterAlreadyExists(target, param, bridge);
            }

            if (RestrictionFactory.IsConnectionsSupported(target, param.Role))
            {
                AddConnectionPrototype(target, param, elementsConnectionDictionary);
            }
            return result;
        }

        /// <summary>
        /// Each connection is paired with its parameter and added to the end of the target's list,
        /// and the list is created when the target has none yet. Example: a parameter with 2
        /// connections, on a target that already has 1 tuple, leaves 3 tuples. Null or empty
        /// Connections adds nothing, not even an empty entry.
        /// </summary>
        public static void AddConnectionPrototype(IRenderable target, Parameter param, 
            Dictionary<IRenderable, List<Tuple<Parameter, Connection>>> connectionsDictionary)
        {
            if (param.Connections != null && param.Connections.Length > 0)
            {
                List<Tuple<Parameter, Connection>> connectionsPrototype = new List<Tuple<Parameter, Connection>>();
                foreach (var con in param.Connections)
                {
                    connectionsPrototype.Add(Tuple.Create(param, con));
                }
                if (!connectionsDictionary.ContainsKey(target))
                {
                    connectionsDictionary.Add(target, connectionsPrototype);
                }
                else
                {
                    connectionsDictionary[target].AddRange(connectionsPrototype);
                }
            }
        }

        /// <summary>
        /// Gets a simple value by role. The returned object becomes ComplexValue.Value. Several
        /// cases also write that value onto the target element.
        /// </summary>
        public static object ProcessSimplePropertyDescription(IRenderable target, Parameter param, 
            Dictionary<string, Tuple<string, Size>> resourceFiles,
            IDictionary<string, Tuple<string, Size>> rootResources, 
            Html5ModelBridge bridge, ProcessingContext ctx)
        {
            switch (param.Role)
            {
                // A non-empty value is returned unchanged for image, video and shape targets. Any
                // other target, or an empty value, gives null.
                case "Resource":
                    if (!String.IsNullOrEmpty(param.Value))
                    {
                        if (target as ImageElement != null)
                        {
                            return param.Value;
                        }
                        if (target as VideoElement != null)
                        {
                            // resourceFiles is checked first, then rootResources. The extension is
                            // the text after the last dot, in lower case. Example: "clip.MP4"
                            // gives "mp4", which is accepted, while "clip.avi" gives "avi", which
                            // logs a message but still returns the value. A name with no dot
                            // yields the whole name.
                            string ext = (resourceFiles.ContainsKey(param.Value) ? resourceFiles[param.Value] : rootResources[param.Value]).Item1.Split('.')[((resourceFiles.ContainsKey(param.Value) ? resourceFiles[param.Value] : rootResources[param.Value]).Item1.Split('.').Length - 1)].ToLower();
                            if ((ext != "webm") && (ext != "ogg") && (ext != "mp4"))
                                bridge.OnMessage(string.Format("Неподдерживаемый формат видео: {0}", ext), ModelBridgeMessageTypes.ProvidesLimitedDisplay, param.Tag);
                            return param.Value;
                        }
                        if (target as ShapeElement != null)
                        {
                            return param.Value;
                        }
                    }
                    return null;

                case "DataSource":
                    // A frame with exactly one connection takes that connection's converted target
                    // UID as both its Target and the returned value. Zero or several connections
                    // fall back to the raw value.
                    if (target as FrameElement != null)
                    {
                        if (param.Connections.Length == 1)
                        {
                            var val = BridgeConverter.ConvertUID(param.Connections.FirstOrDefault().Target);
                            ((FrameElement)target).Target = val;
                            return val;
                        }
                        else
                        {
                            return param.Value;
                        }
                    }
                    else
                    {
                        return BridgeConverter.JsifyString(param.Value);
                    }


                case "ItemsSource":
                    if (!String.IsNullOrEmpty(param.Value))
                    {

                        var ls = new List<ListItemElement>();

                        // The value is split on "~" and empty pieces are dropped, so "a~~b" gives
                        // two items. Each piece becomes both the Value and the Text of its item.
                        var valArray = param.Value.Split(new string[] { "~" }, System.StringSplitOptions.RemoveEmptyEntries);

                        for (int i = 0; i < valArray.Length; i++)
                        {
                            var val = valArray[i];
                            ls.Add(new ListItemElement() { Value = val, Text = val });
                        }
                        return ls;
                    }
                    return null;

                case "BorderGeometry":
                    var val1 = param.Value;
                    // Only geometry elements accept this role. Any other target is reported and
                    // gets null.
                    if (target as GeometryElement != null)
                    {
                        ((GeometryElement)target).BorderGeometry = val1;
                        return val1;
                    }

                    onParameterProcessError(target, param, bridge);
                    return null;
                case "FontMultiline":
                    // A text box of Link type keeps its type and returns null. Otherwise true
                    // switches the text box to Multiline and false switches it to Default, and the
                    // boolean is returned.
                    if (target is TextBoxElement)
                    {
                        if(((TextBoxElement)target).InputType == TextBoxElementTypes.Link)
                        {
                            return null;
                        }
                        var bVal = BridgeConverter.ConvertBoolean(param.Value);
                        ((TextBoxElement)target).InputType = bVal ? TextBoxElementTypes.Multiline : TextBoxElementTypes.Default;
                        return bVal;
                    }
                    else
                    {
                        return BridgeConverter.ConvertBoolean(param.Value);
                    }
                case "FontName":
                case "ValueFormat":
                    return BridgeConverter.RemoveLineBreaks(param.Value);
                // The cast assumes a table target, and a cast failure ends up in SetParameter's
                // catch. Each row parameter adds one row, so rows appear in the order the
                // parameters are processed. Converter warnings are reported as limited display.
                case "RowDefinition":
                    var newRowVal = BridgeConverter.ConvertTableDefinition(param.Value, (string msg) => { bridge.OnMessage(msg, ModelBridgeMessageTypes.ProvidesLimitedDisplay, param.Tag); });
                    ((TableElement)target).Rows.Add(new TableRowElement(newRowVal));
                    return newRowVal;
                case "ColumnDefinition":
                    var newColVal = BridgeConverter.ConvertTableDefinition(param.Value, (string msg) => { bridge.OnMessage(msg, ModelBridgeMessageTypes.ProvidesLimitedDisplay, param.Tag); });
                    ((TableElement)target).Columns.Add(new TableColumnElement(newColVal));
                    return newColVal;
                // The first connection whose target has no DataType supplies its ItemID. If there
                // is no such connection, the raw value is returned.
                case "ObjectUID":
                    if (param.Connections.Length > 0)
                    {
                        for (int i = 0; i < param.Connections.Length; i++)
                        {
                            Connection objectUIDConnection = param.Connections[i];
                            if (objectUIDConnection.Target.DataType == null)
                            {
                                return objectUIDConnection.Target.ItemID;
                            }
                        }
                    }
                    return param.Value;
                // Width and Height cast the target to ShapeElement, set the converted double on it
                // and return that double.
                case "Width":
                    var newWidth = BridgeConverter.ConvertDouble(param.Value);
                    ((ShapeElement)target).Width = newWidth;
                    return newWidth;
                case "Height":
                    var newHeight = BridgeConverter.ConvertDouble(param.Value);
                    ((ShapeElement)target).Height = newHeight;
                    return newHeight;
                default:
                    return BridgeConverter.ConverParameterValueBySTType(param.ID.STType, param.Value, ctx,
                        (msg) =>
                        {
                            bridge.OnMessage(msg, ModelBridgeMessageTypes.ProvidesLimitedDisplay, param.Tag);
                        });
                // ProcessComplexParameter sends this role to its object branch whenever its type
                // is known, so this case is reached by direct calls or through a custom
                // description type.
                case "PanelDataSource":
                    /*
                     * Игнор параметр PanelDataSource. 
                     */
                    return null;
            }
        }

        /// <summary>
        /// The Metadata dictionary is attached before it is filled. Field is always present.
        /// Convertations stays null unless Field is non-empty and Convertations is non-null. Select
        /// is deferred, so ConvertationProcessor.Process runs, and may fail, only when the sequence
        /// is enumerated, not inside this method.
        /// </summary>
        public static void ProcessJournalRowParameter(RowParameter param, ComplexValue complexValue, IRenderable target, Html5ModelBridge bridge, ProcessingContext ctx)
        {
            var metadata = new Dictionary<string, object>();
            complexValue.Metadata = metadata;
            complexValue.Value = BridgeConverter.ConverParameterValueBySTType(param.ID.STType, param.Value, ctx,
                       (msg) =>
                       {
                           bridge.OnMessage(msg, ModelBridgeMessageTypes.ProvidesLimitedDisplay, param.Tag);
                       });
            metadata.Add("Field", param.Field);
            metadata.Add("Convertations", null);
            if (!String.IsNullOrEmpty(param.Field) && param.Convertations != null)
            {

                metadata["Convertations"] = param.Convertations
                    .Select(x => ConvertationProcessor.Process(x, null, null, ctx));

            }
        }

        /// <summary>
        /// Reported as a functional problem. It is used both for repeated child roles and for
        /// repeated parameter IDs in ctx.
        /// </summary>
        private static void onParameterAlreadyExists(IRenderable target, Parameter param, Html5ModelBridge bridge)
        {
            bridge.OnMessage(
                $"Параметр {param.Role}({param.Tag}) уже задан для элемента {target.Id}({string.Empty}).",
                ModelBridgeMessageTypes.FunctionalProblem, param.Tag);
        }

        /// <summary>
        /// Reported as limited display. Here it is called only when BorderGeometry is given to a
        /// target that is not a geometry element.
        /// </summary>
        private static void onParameterProcessError(IRenderable target, Parameter param, Html5ModelBridge bridge)
        {
            bridge.OnMessage(
                $"Ошибка обработки параметра {param.Role} у элемента {target.GetType()}. Параметр не поддерживается и ему будет присвоено значение null",
                ModelBridgeMessageTypes.ProvidesLimitedDisplay, param.Tag);
        }
    }
}
