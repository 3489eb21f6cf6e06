/*
 * Turns a parsed view model (elements, their parameters and connections, dialog-opening actions
 * and value conversions) into flat output objects whose getters expose only the fields the HTML5
 * generator needs. AdaptedLinks walks a list of element trees and collects every connection under
 * the id of the top-level element it was found in. Each connection is split into a Source and one
 * or more Targets, with the direction flag deciding which side comes from the parameter and which
 * from the connection's own target. Source and Target look up elements through the static
 * AdaptedRoot.GetElementById to resolve roles and window type ids. Conversions and their hash
 * points are turned into ValueStruct values typed by their interpolation type strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SelbeLia.View.Model.DataModel;
using Newtonsoft.Json;

namespace SelbeLia.View.Generators.Html5
{ 
    namespace Adapter 
    {
        
        /// <summary>
        /// Snapshot of an OpenDialogAction with its string settings parsed into typed values,
        /// tagged with the fixed type "OpenDialog".
        /// </summary>
        public class OpenDialogAdaptedAction : AdaptedAction
        {
            private string _type;
            /// <summary>	Идентификатор диалога куда будем переходить.	</summary>
            private string _windowId;
            /// <summary>	Кнопка "закрыть".	</summary>
            private bool _canClose;
            /// <summary>	Кнопка "свернуть".	</summary>
            private bool _canMinimize;
            /// <summary>	Возможность ресайза.	</summary>
            private bool _canResize;
            private string _headerBG;
            private string _headerText;
            private int _openDialogPoint;
            private string _headerFontColor;
            private int _sizeToContent;

            public string type
            {
                get { return _type; }
            }
            public string WindowId
            {
                get { return _windowId; }
            }
            public bool CanClose
            {
                get { return _canClose; }
            }
            public bool CanMinimize
            {
                get { return _canMinimize; }
            }
            public bool CanResize
            {
                get { return _canResize; }
            }
            public string HeaderBackground
            {
                get { return _headerBG; }
            }
            public string HeaderText
            {
                get { return _headerText; }
            }
            public string HeaderFontColor
            {
                get { return _headerFontColor; }
            }
            public int OpenDialogPoint
            {
                get { return _openDialogPoint; }
            }
            public int SizeToContent
            {
                get { return _sizeToContent; }
            }

            public OpenDialogAdaptedAction(OpenDialogAction action) :base(action)
            {
                _type = "OpenDialog";
                // A missing WindowID leaves the window id null rather than failing.
                _windowId = action.WindowID?.ItemID.ToString();
                // If CanClose is null the whole expression is a null string, and Convert.ToBoolean
                // returns false for that, so a missing setting means the button is off; ToLower
                // lets "TRUE" parse as true. The next two lines work the same way.
                _canClose = Convert.ToBoolean(action.CanClose?.Value.ToLower());
                _canMinimize = Convert.ToBoolean(action.CanMinimize?.Value.ToLower());
                _canResize = Convert.ToBoolean(action.CanResize?.Value.ToLower());
                _headerBG = action.HeaderBackground.Value;
                // The header font colour is the value of the first entry in Parameters, or null
                // when there are no parameters.
                _headerFontColor = action.Parameters?.FirstOrDefault()?.Value;
                _headerText = action.HeaderText.Value;
                // Convert.ToInt32 on a string uses the current culture and throws if the text is
                // not an integer.
                _openDialogPoint = Convert.ToInt32(action.OpenDialogPoint.Value);
                _sizeToContent = Convert.ToInt32(action.SizeToContent.Value);
            }
        }
        
        /// <summary>
        /// Collects the connections found anywhere inside each window tree and regroups them so
        /// each distinct source appears once per window.
        /// </summary>
        internal class AdaptedLinks
        {

            /// <summary>
            /// Elements with no connections in their whole subtree get no key. The result is then
            /// passed through ConnectionHolderOptimize to merge targets that share a source.
            /// </summary>
            public Dictionary<string, AdaptedConnection[]> AdaptLinks(List<Element> mergedWindows)
            {
                Dictionary<string, AdaptedConnection[]> connectionHolder = new Dictionary<string, AdaptedConnection[]>();
                mergedWindows.ForEach(x => { AddNotNullConnectionHolder(x, connectionHolder); });

                return ConnectionHolderOptimize(connectionHolder);
            }

            private void AddNotNullConnectionHolder(Element element, Dictionary<string, AdaptedConnection[]> dict)
            {
                int tmp = 0;
                AdaptedConnection[] connections = GetElementConnections(element, ref tmp);
                if (tmp > 0)
                {
                    // Dictionary.Add throws ArgumentException if two windows in the list have the
                    // same ItemID.
                    dict.Add(element.ID.ItemID.ToString(), connections);
                }
            }

            /// <summary>
            /// Within each window, connections whose sources share the same item id and property
            /// path are merged into one connection holding all their targets in order. For example,
            /// A/Value→t1, A/Value→t2 and B/Text→t3 become A/Value→[t1,t2] and B/Text→[t3].
            /// </summary>
            private Dictionary<string, AdaptedConnection[]> ConnectionHolderOptimize(Dictionary<string, AdaptedConnection[]> connectionHolder)
            {
                Dictionary<string, AdaptedConnection[]> result = new Dictionary<string, AdaptedConnection[]>();

                foreach (var key in connectionHolder.Keys)
                {
                    var connectionDict = new Dictionary<string, List<Target>>();
                    
                    var acArray = connectionHolder[key];
                    foreach (var ac in acArray)
                    {
                        List<Target> connect = new List<Target>();
                        List<Target> tmpCon = new List<Target>();
                        // A null ItemId concatenates as empty, so such sources group under "/"
                        // plus the path.
                        string pathKey = ac.Source.ItemId + "/" + ac.Source.PropertyPath;
                        // The list stored in the dictionary is the same object that is extended
                        // here, so targets accumulate across all connections with this key.
                        if (connectionDict.TryGetValue(pathKey, out connect))
                        {
                            connect.AddRange(ac.Targets);
                            connectionDict[pathKey] = connect;
                        }
                        else
                        {
                            tmpCon.AddRange(ac.Targets);
                            connectionDict.Add(pathKey, tmpCon);
                        }
                    }

                    var leftList = new List<AdaptedConnection>(); //Массив адаптированных коннектов
                    // Кидаем значения обратно в холдер
                    foreach (var dictPair in connectionDict)
                    {
                        //находим нужный адаптид код и перкрываем его таргетсом из текущего
                        AdaptedConnection aС =
                            acArray.FirstOrDefault(x => x.Source.ItemId + "/" + x.Source.PropertyPath == dictPair.Key);
                        // The first connection with this key is reused and its Targets replaced by
                        // the merged list. The input objects are changed in place, not copied.
                        aС.Targets = dictPair.Value.ToArray();
                        leftList.Add(aС);
                    }
                    // Each key from the input appears in the result with one connection per
                    // distinct source key.
                    result.Add(key, leftList.ToArray());
                }
                return result;
            }
            
            

            /// <summary>
            /// Recursively gathers adapted connections from an element's own parameters (only when
            /// HasConnections is set) and from all its descendants, parent's first. The ref counter
            /// is only tested by the caller for being above zero, which happens exactly when the
            /// returned array is non-empty.
            /// </summary>
            private AdaptedConnection[] GetElementConnections(Element element, ref int _summary)
            {
                List<AdaptedConnection> connections = new List<AdaptedConnection>();
                if (element.HasConnections)
                {
                    connections.AddRange(GetParameterConnections(element, ref _summary));
                }

                if (element.Elements != null)
                {
                    foreach (var el in element.Elements)
                    {
                        AdaptedConnection[] elementConnection = GetElementConnections(el, ref _summary);
                        // The recursive call always returns an array, never null, so this lets
                        // only non-empty child results through.
                        if (elementConnection == null || elementConnection.Length != 0)
                        {
                            _summary += elementConnection.Length;
                            connections.AddRange(elementConnection);
                        }
                    }
                }

                return connections.ToArray();
            }


            // Метод получает массив связей(origin) по итогам адаптируется и возвращается.
            private AdaptedConnection[] GetParameterConnections(Element element, ref int _summary)
            {
                // Only parameters with at least one connection contribute, and each connection
                // becomes one AdaptedConnection tied to its parameter.
                AdaptedConnection[] adpConnections = element.Parameters
                    .Where(x => x.Connections != null && x.Connections.Length != 0)
                    .SelectMany(x => AdaptConnection(x.Connections, x))
                    .ToArray();
                _summary += adpConnections.Length;
                return adpConnections;
            }

            // Метод конвертит массив connections -> to de AdaptedConnections
            private AdaptedConnection[] AdaptConnection(Connection[] connections, Parameter param)
            {
                List<AdaptedConnection> temp = new List<AdaptedConnection>();
                foreach (var item in connections)
                {
                    temp.Add(new AdaptedConnection(item, param));
                }

                return temp.ToArray();
            }
        }
        
        // Структура для вывода коннекта
        public class AdaptedConnection
        {
            private Source _source;
            private List<Target> _target = new List<Target>();

            /// <summary>
            /// For "Forward" connections the parameter side is the source and the connection's
            /// target is the target. Any other Direction value, including null, swaps them. A new
            /// connection always starts with exactly one target.
            /// </summary>
            public AdaptedConnection(Connection connection, Parameter parameter)
            {
                if (connection.Direction == "Forward")
                {
                    _source = new Source(connection, parameter,true);
                    _target.Add(new Target(connection, parameter, false));
                }
                else
                {
                    _source = new Source(connection, parameter,false);
                    _target.Add(new Target(connection, parameter, true));
                }
            }
            
            public Target[] Targets 
            {
                // Both accessors copy, so changing the returned array does not change the
                // connection; assigning null to the setter throws.
                get { return _target.ToArray(); }
                set { _target = value.ToList(); }
            }
            
            public Source Source
            {
                get { return _source; }
            }
        }
        // Источник связи(origin)
        public class Source
        {
            private string _itemId;
            private string _propertyPath;
            private string _dataType;
            private string _type;
            private string _typeId;
            
            /// <summary>
            /// Describes one end of a connection. With forward set, the end is the parameter
            /// itself; otherwise it is connection.Target. The type is "server", "client" or "svg"
            /// by UIDType, and other UIDTypes leave ItemId and Type null.
            /// </summary>
            public Source(Connection connection, Parameter parameter, bool forward)
            {
                // The type id always comes from the parameter, whichever end this object
                // describes.
                _typeId = GetTypeId(parameter);
                if (forward)
                {
                    if (parameter.ID?.UIDType?.ToString() == "MasterPLC")
                    {
                        _itemId = parameter.ID?.ItemID.ToString();
                        _type = "server";
                    }
                    else if (parameter.ID?.UIDType?.ToString() == "Inner")
                    {
                        // For Inner parameters the id of the owning element is used, not the
                        // parameter's own id.
                        _itemId = parameter.ID?.Owner?.ItemID.ToString();
                        _type = "client";
                    }

                    // Role and STType are set even when UIDType matched neither branch.
                    _propertyPath = parameter.Role;
                    _dataType = parameter.ID?.STType;
                }
                else
                {

                    if (connection.Target.UIDType?.ToString() == "MasterPLC")
                    {
                        _itemId = connection.Target?.ItemID.ToString();
                        // A server end on the reverse side uses the UIDType text itself as its
                        // property path.
                        _propertyPath = connection.Target?.UIDType.ToString();
                        _dataType = connection.Target?.STType;
                        _type = "server";
                    }
                    else if (connection.Target.UIDType?.ToString() == "Inner")
                    {
                        _itemId = connection.Target?.Owner?.ItemID.ToString();
                        string rootItemId = connection.Target?.Owner?.ItemID.ToString();
                        // For a client end, the owner element is looked up so its parameter with
                        // the same ItemID can supply a Role. If there is no such element or
                        // parameter, the UIDType text is used instead.
                        AdaptedElement rootElement = AdaptedRoot.GetElementById(rootItemId);
                        if (rootElement != null)
                        {
                            Parameter param =
                                Array.Find(rootElement.Parameters.Values.ToArray(),
                                    x => x.ID?.ItemID.ToString() == connection.Target?.ItemID.ToString());
                            _propertyPath = param?.Role ?? connection.Target?.UIDType.ToString();
                        }
                        else
                        {
                            _propertyPath = connection.Target?.UIDType.ToString();
                        }
                         
                        _dataType = connection.Target?.STType;
                        _type = "client";
                    }
                    else if (connection.Target.UIDType?.ToString() == "SVG")
                    {
                        _itemId = connection.Target?.ItemID.ToString();
                        // SVG ends are addressed by the target's Path rather than by a role.
                        _propertyPath = connection.Target?.Path;
                        _dataType = connection.Target?.STType;
                        _type = "svg";
                    }
                }
                
            }
            
            public string ItemId
            {
                get { return _itemId; }
            }
            public string PropertyPath
            {
                get { return _propertyPath; }
            }
            public string DataType
            {
                get { return _dataType; }
            }
            public string Type
            {
                get { return _type; }
            }
            public virtual string TypeId
            {
                get { return _typeId; }
            }

            //если элемент является диалогом - надо вернуть идентификатор типа
            private string GetTypeId(Parameter parameter)
            {
                string typeId = null;
                // Resolves the element that owns the parameter's parent, then that element's
                // parent. Only when that parent has Role "Window" and no TypeId of its own does
                // the child element's TypeId become the result; otherwise it is null.
                AdaptedElement tmp = AdaptedRoot.GetElementById(parameter.Parent?.Owner?.ItemID.ToString());
                AdaptedElement pTmp = AdaptedRoot.GetElementById(tmp?.Parent?.Id);
                if (pTmp?.Role == "Window" && pTmp.TypeId == null)
                {
                    typeId = tmp.TypeId;
                }
                
                return typeId;
            }
        }
        // Цель связи(target)
        public class Target : Source
        {
            private AdaptedConvertation _convertation;
            private string _operation;
            private bool _oneTime;
            private string _typeId;
            
            
            /// <summary>
            /// The base constructor fills the same ItemId, PropertyPath, DataType and Type fields
            /// from the end chosen by forward.
            /// </summary>
            public Target(Connection connection, Parameter parameter, bool forward) : base(connection, parameter, forward )
            {
                // Only the first conversion of the connection is carried over. With none,
                // Convertations stays null.
                ConvertationUsage convertation = connection.Convertations?.FirstOrDefault();
                if (convertation != null)
                {
                    _convertation = AdaptedConvertationFactory.CreateAdaptedConvertation(convertation);
                }
                // Operation is always "move" here.
                _operation = "move";
                // OneTime is the inverse of UpdateType, so a connection without continuous update
                // fires once.
                _oneTime =! connection.UpdateType;
                // This field backs the overriding TypeId property, so a Target reports this value
                // instead of the one its base constructor computed.
                _typeId = GetTypeId(parameter, connection);
                
            }
            
            public AdaptedConvertation Convertations
            {
                get { return _convertation; }
            }
            public string Operation
            {
                get { return _operation; }
            }
            public bool OneTime
            {
                get { return _oneTime; }
            }
            public override string TypeId
            {
                get { return _typeId; }
            }
            
            //если элемент является диалогом - надо вернуть идентификатор окна
            private string GetTypeId(Parameter parameter,  Connection connection)
            {
                string typeId = null;
                // Unlike the source lookup, this starts from the owner of connection.Target and
                // returns the parent window's own Id rather than the element's TypeId.
                AdaptedElement tmp = AdaptedRoot.GetElementById(connection.Target?.Owner?.ItemID.ToString());
                AdaptedElement pTmp = AdaptedRoot.GetElementById(tmp?.Parent?.Id);
                if (pTmp?.Role == "Window" && pTmp.TypeId == null)
                {
                    typeId = pTmp.Id;
                }
                
                return typeId;
            }
        }

        // Конвертации(унаследуем по типу)
        public class AdaptedConvertationFactory
        {
            public static AdaptedConvertation CreateAdaptedConvertation(ConvertationUsage convertationUsage)
            {
                // Hash conversion types get the subclass with points and interpolation data; every
                // other type keeps only the value format.
                if (convertationUsage.Type is HashConvertationType)
                {
                    return new AdaptedHashConvertation(convertationUsage);
                }
                return new AdaptedConvertation(convertationUsage);
                
            }
        }
        public class AdaptedConvertation
        {
            private string _valueFormat; //Форматная строка( "0.000")

            public string ValueFormat
            {
                get { return _valueFormat; }
            }

            public AdaptedConvertation(ConvertationUsage convertationUsage)
            {
                // A conversion without a Type gives a null format.
                _valueFormat = convertationUsage.Type?.ValueFormat;
            }
        }
        public class AdaptedHashConvertation : AdaptedConvertation
        {
            private AdaptedPoint[] _points;         // Контрольные точки конвертера 
            private string _sourceType;             // Тип источника
            private string _targetType;             // Тип цели
            private bool _interpolateSource;        // Интерполировать значение источника (true/false)
            private bool _interpolateTarget;        // Интерполировать значение цели (true/false)
            private ValueStruct _defaultValue;      // Значение по умолчанию

            public bool InterpolateSource
            {
                get { return _interpolateSource; }
            }
            public bool InterpolateTarget
            {
                get { return _interpolateTarget; }
            }
            public ValueStruct DefaultValue
            {
                get { return _defaultValue; }
            }
            public string SourceType
            {
                get { return _sourceType; }
            }
            public string TargetType
            {
                get { return _targetType; }
            }
            public AdaptedPoint[] Points
            {
                get { return _points; }
            }
            
            public AdaptedHashConvertation(ConvertationUsage convertationUsage) : base(convertationUsage)
            {
                // The cast is safe only because the factory checks the type first; constructing
                // this class directly with another type throws InvalidCastException.
                HashConvertationType HCType = (HashConvertationType) convertationUsage.Type;
                // The interpolation type strings double as the value types for each point, so
                // "number" points are parsed to decimals and "boolean" points to bools.
                _points = HCType.Points?.Select(x => new AdaptedPoint(x, HCType.SourceInterpolationType, HCType.TargetInterpolationType)).ToArray();
                _sourceType = HCType?.SourceInterpolationType;
                _targetType = HCType?.TargetInterpolationType;
                _interpolateSource = HCType.InterpolateSource;
                _interpolateTarget = HCType.InterpolateTarget;
                // When no target interpolation type is set, the empty string falls to the default
                // case and the default value stays as its raw string.
                if (HCType?.DefaultValue != null)
                    _defaultValue =
                        new ValueStruct(HCType.DefaultValue.Value, HCType.DefaultValue.IsDynamized, _targetType ?? "");
            }
        }

        
        
        
        public class AdaptedPoint
        {
            private ValueStruct _source;
            private ValueStruct _target;

            public AdaptedPoint(HashPoint point, string sourceJsType, string targetJsType)
            {
                // Source and target values of a point are parsed separately, each with its own
                // interpolation type.
                _source = new ValueStruct(point.SourceValue.Value, point.SourceValue.IsDynamized, sourceJsType);
                _target = new ValueStruct(point.TargetValue.Value, point.TargetValue.IsDynamized, targetJsType);
            }

            public ValueStruct Source
            {
                get { return _source; }
            }
            public ValueStruct Target
            {
                get { return _target; }
            }
        }
        
        public struct ValueStruct
        {
            public object value;
            public string type;

            /// <summary>
            /// jsType picks the parsing. "boolean" turns failed parses into false. "number" keeps
            /// the original string when parsing fails, and it parses with the invariant culture. Any
            /// other type keeps the string unchanged.
            /// </summary>
            public ValueStruct(string val, bool staticType, string jsType)
            {
                switch (jsType)
                {
                    case "boolean":
                        try
                        {
                            // A null val makes ToLower throw, and the catch turns that into false,
                            // as it does for any text other than "true" or "false" in any case.
                            value = Convert.ToBoolean(val.ToLower());
                        }
                        catch
                        {
                            value = false;
                        }
                        break;
                    case "number":
                        try
                        {
                            // With the invariant culture "2.5" becomes 2.5m regardless of the
                            // machine's locale.
                            value = Convert.ToDecimal(val, CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            value = val;
                        }
                        break;
                    default:
                        value = val;
                        break;
                }
                // Both callers pass IsDynamized as staticType, so true gives "dynamic" and false
                // gives "static".
                type = staticType ? "dynamic" : "static";
            }
        }
    
        class RootToHTML5Adapter
        {        
            #region Методы
            /// <summary>
            /// Building the AdaptedRoot from the Root does the whole conversion; this method only
            /// wraps that constructor.
            /// </summary>
            internal static Adapter.AdaptedRoot Adapt(Root root)
            {
                Adapter.AdaptedRoot newRootTree = new Adapter.AdaptedRoot(root);
                
                return newRootTree;
            }
            #endregion
        }
    }
}
