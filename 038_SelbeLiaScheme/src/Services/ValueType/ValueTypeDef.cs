/*
 * Describes the data type of a scheme value and converts that value between its stored string
 * form, runtime .NET objects and ST literal text. The type comes from an explicit IType or from a
 * type-name string, and a complex item (array, struct or enum) takes priority where it is set. The
 * initial value is kept as a string and parsed on demand through StringToValue, which uses
 * ExpressionValueParser for types that need inner parsing and a plain Convert otherwise.
 * GetValueString checks stored text against the .NET type, GetSTValueByString adds quotes or typed
 * prefixes, and FormatRuntimeValue renders live values, recursing into arrays and struct fields.
 * Static helpers map enum display names to RefNames and back, and read the "~"/"*" ValuesList
 * property.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using TranslatorST;
using TranslatorST.DataTypes;
using TranslatorST.Expression;


namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// Holds the type in two forms, _iType and _valueTypeString. The IType setter keeps them in
    /// step, but the ValueTypeString setter changes only the name, and the IType getter returns a
    /// stored _iType before it looks at the name.
    /// </summary>
    public class ValueTypeDef : ICloneable
    {
        /// <summary>
        ///     Тип значения.
        /// </summary>
        private TranslatorST.IType _iType;

        /// <summary>
        /// Структурный тип. Если null, значит тип простой, или перечисление.
        /// </summary>
        private ItemInstance _complexTypeItem;
        /// <summary>
        /// Backing field for Inst. StandartValues and GetValueString read it, and StandartValues
        /// checks Disposed before using it.
        /// </summary>
        private ItemInstance _inst;

        /// <summary>
        ///     Начальное значение.
        /// </summary>
        public string InitialValueString;

        /// <summary>
        ///     Названия типа в формет TYPE NAME.
        /// </summary>
        private string _valueTypeString;

        /// <summary>
        /// When true, InitialValue returns and stores the raw string with no parsing. The setter
        /// then casts its value to string, so only strings or null may be assigned.
        /// </summary>
        internal bool DenyAutoConvert;

        public bool IsSystemParamStruct;

        /// <summary>
        /// Used by Clone and GetArrayElementDef, which fill the fields through object initializers.
        /// </summary>
        public ValueTypeDef()
        {
        }

        /// <summary>
        /// Only the name is stored here, and IType is resolved from it on every read.
        /// </summary>
        public ValueTypeDef(string valueTypeString)
        {
            _valueTypeString = valueTypeString;
        }

        /// <summary>
        /// The ValuesList property holds entries separated by "~", and each entry splits on "*"
        /// into a shown part and a substitute part. For example, "Low*0~High*1" lists Low and High
        /// through GetReplacedCollection, and ReplaceDisplayByValue maps "High" to "1".
        /// </summary>
        public const string ValuesListSeparator = "~";
        public const string ValuesListStructSeparator = "*";

        public IType IType
        {
            get
            {
                // Nothing is cached: while _iType is null, each read looks the name up again.
                return _iType ?? ElementaryType.GetITypeByName(_valueTypeString);
            }
            set
            {
                // Reading value.Name makes a null assignment throw NullReferenceException before
                // either field changes.
                _iType = value;
                // Keeps the name in step so that NetValueType and the enum prefix in
                // GetSTValueByString see the new type.
                _valueTypeString = value.Name;
            }
        }

        /// <summary>
        /// When set, this item's kind (array, struct or enum) is checked before IType in most of
        /// the branching below.
        /// </summary>
        public ItemInstance ComplexTypeItem { get => _complexTypeItem; set => _complexTypeItem = value; }

        /// <summary>
        /// Компонент для которого создается свойство.
        /// </summary>
        public ItemInstance Inst { get => _inst; set => _inst = value; }

        public bool IsArray
        {
            get
            {
                // An array is recognised from any of three sources: an array complex item, an
                // ArrayType IType, or a type-name string that ArrayPresenter accepts.
                if (ComplexTypeItem != null && ComplexTypeItem.ItemType.Is(SchemeTypes.Array))
                    return true;
                // ValueTypeString is checked for null first, so a type with neither name nor
                // complex item is not treated as an array.
                return IType is ArrayType || (ValueTypeString != null && ArrayPresenter.IsArrayType(ValueTypeString));
            }
        }

        /// <summary>
        /// Parse errors are not caught here and go to the caller. StringToValueOrDefault and the
        /// InitialValue getter wrap this call to fall back to the type's empty value.
        /// </summary>
        public object StringToValue(string value)
        {
            var dt = IType as DataType;
            object val;
            // Null or empty text always takes the plain Convert branch, even for date and time
            // types, because the parser is never given empty input.
            if (!string.IsNullOrEmpty(value) && ExpressionValueParser.NeedParseType(dt)) // необходимо "внутренний" парсинг значений типа DateTime, TOD, TIME
            {
                var parser = new ExpressionValueParser(value, this);
                val = parser.Parse(NetValueType);
            }
            else
            {
                val = value.Convert(NetValueType);
            }

            return val;
        }

        /// <summary>
        /// Returns ConversionUtils.Convert(null, NetValueType) when parsing throws.
        /// GetSTValueByString depends on that fallback having the right .NET type, because it casts
        /// the result to DateTime or TimeSpan.
        /// </summary>
        private object StringToValueOrDefault(string value)
        {
            try
            {
                return StringToValue(value);
            }
            catch (Exception)
            {
                return ConversionUtils.Convert((object)null, NetValueType);
            }
        }

        public object InitialValue
        {
            get
            {
                // DenyAutoConvert hands back the stored text untouched; otherwise the text is
                // parsed, and on failure the type's empty value is returned, so this getter does
                // not throw on bad text.
                var vs = InitialValueString;
                if (DenyAutoConvert)
                {
                    return vs;
                }
                try
                {
                    return StringToValue(vs);
                }
                catch (Exception)
                {
                    return ConversionUtils.Convert((object)null, NetValueType);
                }
            }
            set
            {
                // Null clears the stored string and skips all conversion.
                if (value == null)
                    InitialValueString = null;
                else
                {
                    string vs;
                    if (!DenyAutoConvert)
                    {
                        if (!(value is string))
                        {
                            //если тип данных поддреживает конвертацию в строку то конвертируем
                            var converter = TypeDescriptor.GetConverter(value);
                            // Enum values skip the TypeConverter and go through Convert<string>.
                            // Other non-string values are written as invariant-culture text, so
                            // doubles get "." as the decimal separator whatever the current
                            // culture.
                            if (!value.GetType().IsEnum && converter.CanConvertTo(typeof(string)))
                                vs = converter.ConvertToInvariantString(value);
                            else
                                vs = value.Convert<string>();
                        }
                        else
                        {
                            // A string is stored as given, but it is first parsed the same way
                            // StringToValue parses it. Text that fails to parse throws before the
                            // assignment at the end, so the previous value is kept.
                            vs = (string)value;

                            var dt = IType as DataType;
                            object val;
                            if (ExpressionValueParser.NeedParseType(dt)) // необходимо "внутренний" парсинг значений типа DateTime, TOD, TIME
                            {
                                var parser = new ExpressionValueParser(vs, this);
                                val = parser.Parse(NetValueType);
                            }
                            else
                            {
                                val = value.Convert(NetValueType);
                            }
                        }
                    }
                    else
                    {
                        vs = (string)value;
                    }
                    InitialValueString = vs;
                }
            }
        }

        /// <summary>
        /// Получает значение в терминах ST.
        /// </summary>
        /// <param name="allowEmpty">разрешить пустые строки без кавычек</param>
        /// <param name="addQuotOrType">Добавлять кавычки для строк или DT#, TOD#, TIME#, ENUM#</param>
        [Browsable(false)]
        public string GetValueStringST(bool allowEmpty = true, bool addQuotOrType = true)
        {
            // Checks InitialValueString through GetValueString, where unusable text becomes
            // EmptyValueString, then decorates the result as an ST literal.
            var val = this.GetValueString();
            return GetSTValueByString(val, allowEmpty, addQuotOrType);
        }

        [Browsable(false)]
        public string GetValueStringST(string value, bool allowEmpty = true, bool addQuotOrType = true)
        {
            // Same as the overload above, but for a value the caller passes instead of
            // InitialValueString.
            var val = this.GetValueString(value);
            return GetSTValueByString(val, allowEmpty, addQuotOrType);
        }

        /// <summary>
        /// Float and double text is normalised first. After that, one branch applies in priority
        /// order: string, TIME, date types, then enum. Text that already contains '#' is treated as
        /// already typed, so TIME, date and enum text is not prefixed a second time.
        /// </summary>
        private string GetSTValueByString(string vs, bool allowEmpty = true, bool addQuotOrType = true)
        {
            var netType = NetValueType;
            var dt = IType as DataType;
            if (netType == typeof(float) || netType == typeof(double))
            {
                // Parses the text and writes it back in invariant form, so the ST literal always
                // uses "." as the decimal separator. Unparseable text becomes the formatted empty
                // value.
                var converter = TypeDescriptor.GetConverter(netType);
                vs = converter.ConvertToInvariantString(StringToValueOrDefault(vs));
            }
            if (dt != null && dt.IsDerivedFrom(ElementaryType.ANY_STRING)) // если строковый тип, то добавляем одинарные кавычки
            {
                // Empty text becomes "" when allowEmpty is set or quoting is off, and otherwise
                // becomes "''" so that ST receives an explicit empty string.
                if (string.IsNullOrEmpty(vs))
                    vs = allowEmpty || !addQuotOrType ? "" : "''";
                else if (addQuotOrType)
                {
                    // Each end is checked on its own, so text quoted at one end is completed. For
                    // example, "'abc" becomes "'abc'" and abc becomes "'abc'".
                    if (vs.First().ToString() != "'")
                        vs = "'" + vs;
                    if (vs.Last().ToString() != "'")
                        vs += "'";
                }
            }
            else if (dt != null && dt.IsDerivedFrom(ElementaryType.TIME) && vs != null && !vs.Contains('#'))// если вренной тип, то добавлем "T#"
            {
                TimeSpan ts;
                // Text that TimeSpan.TryParse accepts, such as "00:00:05", is reformatted by
                // Value.FormatSTTime. Text it rejects is kept as written and is still given the
                // "T#" prefix.
                if (TimeSpan.TryParse(vs, out ts))
                    vs = Value.FormatSTTime(ts);

                if (addQuotOrType)
                    vs = "T#" + vs;
            }
            else if (dt != null && dt.IsDerivedFrom(ElementaryType.ANY_DATE) && vs != null && !vs.Contains('#'))
            {
                // The three types are matched by reference. A type that only derives from ANY_DATE
                // without being one of them leaves the text unchanged. Unparseable text falls back
                // to the empty value before formatting.
                if (dt == ElementaryType.DATE_AND_TIME)
                    // если дата и время, то добавлем "DT#"
                    vs = (addQuotOrType ? "DT#" : "") + Value.FormatSTDateTime((DateTime)StringToValueOrDefault(vs));
                else if (dt == ElementaryType.DATE)
                    // если дата, то добавлем "D#"
                    vs = (addQuotOrType ? "D#" : "") + Value.FormatSTDate((DateTime)StringToValueOrDefault(vs));
                else if (dt == ElementaryType.TIME_OF_DAY)
                    // если время суток, то добавлем "TOD#"
                    vs = (addQuotOrType ? "TOD#" : "") + Value.FormatSTTimeOfDay((TimeSpan)StringToValueOrDefault(vs));
            }
            else if (ComplexTypeItem != null && ComplexTypeItem.ItemType.Is(SchemeTypes.Enum))
            {
                // Если перечисление, то добавляем тип перечисления
                vs = vs?.ToST();

                // The prefix is the enum type name, so the result has the form TypeName#Value,
                // with both parts passed through ToST.
                if (addQuotOrType && !string.IsNullOrEmpty(vs) && !vs.Contains('#'))
                {
                    vs = _valueTypeString.ToST() + "#" + vs;
                }
            }
            return vs;
        }

        /// <summary>
        /// Форматирует значение для отображения в интерфейсе (например для элемента архива)
        /// учитывая тип данных
        /// </summary>
        /// <param name="value">значение</param>
        /// <param name="addQuot">Добавлять кавычки для строк</param>
        /// <param name="addType">Добавлять тип сложного типа перед значением, для отображения в окне значений </param>
        [Browsable(false)]
        public string FormatRuntimeValue(object value, bool addQuot = false, bool addType = false)
        {
            // A null value gives null, not EmptyValueString.
            if (value == null)
                return null;
            // An array value may already be text, which passes through as it is. Otherwise it must
            // be object[], and any other type throws InvalidOperationException.
            if (IsArray)
            {
                if (value is string) return (string)value;
                var objArr = value as object[];
                if (objArr == null)
                    throw new InvalidOperationException($"Не допустимый тип массива : {value} ({value.GetType()})");

                // Each element is formatted with the element type's definition and with quotes
                // turned on.
                var elementDef = GetArrayElementDef();
                var sb = new StringBuilder();
                FormatArray(objArr, sb, elementDef);
                return sb.ToString();
            }

            var dt = IType as DataType;
            string val;
            char ch;
            // Quotes are added only when addQuot is set. Without it, string values fall through to
            // the final Convert<string>.
            if (addQuot && dt != null && dt.IsDerivedFrom(ElementaryType.ANY_STRING)) // если строковый тип, то добавляем одинарные кавычки
            {
                val = (string)value;
                if (string.IsNullOrEmpty(val))
                    val = "''";
                else
                {
                    ch = val.First();
                    if (ch.ToString() != "'")
                        val = "'" + val;
                    ch = val.Last();
                    if (ch.ToString() != "'")
                        val += "'";
                }
                return val;
            }

            // A TIME value may be a TimeSpan or a double holding milliseconds. For example, 1500.0
            // becomes 1.5 seconds before Value.FormatSTTime. The "T#" prefix is added only when
            // addType is set.
            if (dt != null && dt.IsDerivedFrom(ElementaryType.TIME)) // если вренной тип, то добавлем "T#"
            {
                TimeSpan time;
                if (value is TimeSpan)
                    time = (TimeSpan)value;
                else if (value is double)
                    time = TimeSpan.FromMilliseconds((double)value);
                else
                    throw new InvalidOperationException("Недопустимое значение TIME : " + value);
                return (addType ? "T#" : "") + Value.FormatSTTime(time);
            }
            if (dt != null && dt.IsDerivedFrom(ElementaryType.ANY_DATE))
            {
                // TIME_OF_DAY accepts the same two value forms as TIME. DATE_AND_TIME and DATE
                // values are cast to DateTime, so any other runtime type throws
                // InvalidCastException.
                if (dt == ElementaryType.TIME_OF_DAY)
                {
                    TimeSpan time;
                    if (value is TimeSpan)
                        time = (TimeSpan)value;
                    else if (value is double)
                        time = TimeSpan.FromMilliseconds((double)value);
                    else
                        throw new InvalidOperationException("Недопустимое значение TIME_OF_DAY : " + value);
                    return (addType ? "TOD#" : "") + Value.FormatSTTimeOfDay(time);
                }
                if (dt == ElementaryType.DATE_AND_TIME)
                {
                    return (addType ? "DT#" : "") + Value.FormatSTDateTime((DateTime)value);
                }
                if (dt == ElementaryType.DATE)
                {
                    return (addType ? "D#" : "") + Value.FormatSTDate((DateTime)value);
                }
            }

            var complexType = ComplexTypeItem;
            // The enum check compares ItemType for equality, whereas the struct check below uses
            // Is.
            if (complexType != null && complexType.ItemType == SchemeTypes.Enum)
            {
                var sv = value as string;
                string val2 = null;
                // A string is taken to be the literal already. Any other value is read as an index
                // into the enum's children. For example, 2 with three choices gives the third
                // child's DisplayName.ToST(). A non-numeric value, or an index not below Count,
                // falls back to value.ToString().
                if (sv != null)
                {
                    val2 = sv.ToST();
                }
                else
                {
                    // displayname может содержать символы не пригодные для идентификаторов,
                    // тогда в IL будет некорректный идентификатор. Пример, круглые скобки - имена структур массивов
                    var intDef = complexType.UngroupedChilds;
                    int intVal;
                    if (int.TryParse(value.ToString(), out intVal) && intVal < intDef.Count)
                    {
                        val2 = intDef[intVal].DisplayName.ToST();
                    }
                }
                // When addType is set, the value gets the type prefix unless it already contains
                // '#', matching the ST form that GetSTValueByString produces.
                if (addType && val2 != null && !val2.Contains('#'))
                    return _valueTypeString.ToST() + "#" + val2;
                return val2 ?? value.ToString();
            }

            // A struct value must be a Dictionary<string, object>. Any other value falls through
            // to the simple-type formatting below.
            if (complexType != null && complexType.ItemType.Is(SchemeTypes.Struct))
            {
                var val2 = value as System.Collections.Generic.Dictionary<string, object>;
                if (val2 != null)
                {
                    var sb = new StringBuilder();
                    // Fields are listed in UngroupedChilds order, and fields missing from the
                    // dictionary are left out. Each value is formatted by the field's own
                    // ValueTypeDef with quotes, giving text such as {Speed = 5, Name = 'a'}.
                    foreach (var field in complexType.UngroupedChilds)
                    {
                        // Dictionary keys are the current code generator's transliteration of
                        // RefName, while the output shows DisplayName.
                        var name = TranslatorST.Settings.GetTranslationSettings.CurrentCodeGenerator.Translite(field.RefName);
                        object fValue;
                        if (val2.TryGetValue(name, out fValue))
                        {
                            var valDef = field.GetService<ValueTypeService>().ValueTypeDef;
                            var fValueStr = valDef.FormatRuntimeValue(fValue, true);
                            if (sb.Length > 0)
                                sb.Append(", ");
                            sb.AppendFormat("{0} = {1}", field.DisplayName, fValueStr);
                        }
                    }
                    return '{' + sb.ToString() + '}';
                }
            }

            // Добавляем точку в double и float
            var netType = NetValueType;
            // The invariant converter makes 1.5 come out as "1.5" in every culture.
            if (netType == typeof(float) || netType == typeof(double))
            {
                var converter = TypeDescriptor.GetConverter(netType);
                return converter.ConvertToInvariantString(value);
            }

            // Простой тип - конвертируем в строку
            if (value is double && netType == typeof(ulong))
            {
                var decimalValue = value.Convert<decimal>();
                if (decimalValue >= ulong.MaxValue)
                {
                    return ulong.MaxValue.ToString();
                }
                return ((ulong)decimalValue).ToString();
            }

            return value.Convert<string>();
        }


        /// <summary>
        /// Nested object[] elements recurse with the same element definition. For example, { 1, {
        /// 2, 3 } } becomes "[1, [2, 3]]".
        /// </summary>
        private static void FormatArray(object[] arr, StringBuilder sb, ValueTypeDef elemDef)
        {
            sb.Append("[");
            for (int ii = 0; ii < arr.Length; ii++)
            {
                if (ii > 0)
                    sb.Append(", ");
                var nested = arr[ii] as object[];
                if (nested != null)
                {
                    FormatArray(nested, sb, elemDef);
                }
                else
                {
                    sb.Append(elemDef.FormatRuntimeValue(arr[ii], true));
                }
            }
            sb.Append("]");
        }

        /// <summary>
        ///     Внутренний тип представления данных (VARIANT <=> INT). -Подлежит переименованию-
        /// </summary>
        [Browsable(false)]
        public Type NetValueType
        {
            get
            {
                // Arrays are always held as strings, and an unknown type name also falls back to
                // string.
                if (IsArray)
                    return typeof(string);
                var netValueType = ValueTypeService.GetNetValueType(_valueTypeString);
                return netValueType ?? typeof(string);
            }
        }
        // Внутренний тип представления данных (VARIANT <=> INT). -Подлежит переименованию-
        [Browsable(false)]
        public Type InternalNetValueType
        {
            get
            {
                // Same as NetValueType, except that a name found in
                // SchemeRefNames.SystemTypes.AllTypes is replaced by that DataType's Name before
                // the .NET type is looked up.
                if (IsArray)
                    return typeof(string);
                DataType dt;
                SchemeRefNames.SystemTypes.AllTypes.TryGetValue(_valueTypeString, out dt);

                var netValueType = ValueTypeService.GetNetValueType(dt != null ? dt.Name : _valueTypeString);
                return netValueType ?? typeof(string);
            }
        }

        [Browsable(false)]
        public Type NetValueTypeForProperty
        {
            get
            {
                // .NET enums keep their own type. A non-DataType (struct, enum item or array) and
                // any type that needs inner parsing is edited as a string; other types use
                // NetValueType.
                var valType = NetValueType;
                if (valType != null && valType.IsEnum)
                    return valType;
                var dt = IType as DataType;
                if (dt == null)
                    return typeof(string); // типы, которые могут применяться к массиву

                return ExpressionValueParser.NeedParseType(dt) ? typeof(string) : valType ?? typeof(string);
            }
        }

        /// <summary>
        /// Returns the RefNames of the enum's children, whereas StandartValues returns their
        /// display names. The result is empty for anything that is not an enum.
        /// </summary>
        public ObservableCollection<string> UnlocalizedEnumStandartValues
        {
            get
            {
                var cpx = ComplexTypeItem;
                return cpx == null || cpx.ItemType != SchemeTypes.Enum
                    ? new ObservableCollection<string>()
                    : new ObservableCollection<string>(cpx.UngroupedChilds.Select(c => c.RefName));
            }
        }

        /// <summary>
        /// Names of the system fonts (WPF); apart from StandartValues, so that the other value lists are read where
        /// WPF is missing.
        /// </summary>
        private static ObservableCollection<string> SystemFontNames()
        {
            // no lambda over FontFamily: it would sit in the class's shared lambda cache and stop every lambda here from loading
            var names = new System.Collections.Generic.List<string>();
            foreach (var fam in System.Windows.Media.Fonts.SystemFontFamilies)
            {
                names.Add(fam.Source);
            }
            // The font names are sorted with the default string comparer before they are returned.
            names.Sort();
            return new ObservableCollection<string>(names);
        }

        /// <summary>
        /// Коллекция возможных значений
        /// </summary>
        public ObservableCollection<string> StandartValues
        {
            // Checks run in order: a bool with no complex item gets False/True, and an enum item
            // gets its DisplayNames. After that, only a live Inst may supply a list: fonts, then
            // ValuesList, then the MethodID lookup. In every other case the result is null.
            get
            {
                var cpxType = ComplexTypeItem;
                if (cpxType == null)
                {
                    if (NetValueType == typeof(bool))
                        return new ObservableCollection<string> { "False", "True" };
                }

                else if (cpxType.ItemType == SchemeTypes.Enum)
                    return new ObservableCollection<string>(cpxType.UngroupedChilds.Select(c => c.DisplayName));

                if (_inst != null && _inst.Disposed == false)
                {
                    // Обработка специальных случаев, когда нужно перечислить значения
                    if (_inst.RefName == "Designer.Font.Name")
                    {
                        return SystemFontNames();
                    }
                    else
                    {
                        var replaced = GetReplacedCollection(_inst);
                        if (replaced != null)
                            return replaced;
                        // For a MethodID property, the list comes from a sibling whose SubTypeName
                        // is ControlID. The code follows that sibling's connected source element
                        // to its view service and lists the display names of the service's
                        // MethodsNode. A missing link at any step gives null.
                        if (_inst.SubTypeName == "MethodID")
                        {
                            // для метода контроля доступа автозаполнение ИД методов
                            var dc = _inst.Parent.Childs.FirstOrDefault(c => c.SubTypeName == "ControlID");
                            if (dc != null)
                            {
                                var ac = CompileHelper.GetConnectedSourceElement(null, dc, null);
                                if (ac != null)
                                {
                                    // The service type is resolved by name at run time and used
                                    // through dynamic, so this file needs no compile-time
                                    // reference to it.
                                    var controlServiceType = TypesManager.Instance.ResolveType("SelbeLia.View.Services.ViewService, SelbeLia.View");

                                    if (controlServiceType != null)
                                    {
                                        dynamic controlService = ac.FindService(controlServiceType, true);
                                        if (controlService != null)
                                        {
                                            var methodsNode = controlService.MethodsNode;
                                            if (methodsNode != null)
                                            {
                                                var res = new ObservableCollection<string>();
                                                foreach (var buffer in methodsNode.OrderedChilds)
                                                {
                                                    res.Add(buffer.DisplayName);
                                                }
                                                return res;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
                return null;
            }
        }

        public bool IsReadonlyStandartValues
        {
            // Returns true for the bool and enum lists only. Lists from fonts, ValuesList or
            // MethodID return false here.
            get
            {
                var cpxType = ComplexTypeItem;
                if (cpxType == null)
                {
                    if (NetValueType == typeof(bool))
                        return true;
                }

                else if (cpxType.ItemType == SchemeTypes.Enum)

                    return true;
                return false;
            }
        }

        /// <summary>
        ///     Типа данных.
        /// </summary>
        public string ValueTypeString
        {
            // Setting this property replaces only the name. A previously set _iType stays, and the
            // IType getter keeps returning it.
            get { return _valueTypeString; }
            set { _valueTypeString = value; }
        }

        public object Clone()
        {
            // The copy shares the same IType and item references. Fields not listed here start at
            // their defaults in the copy.
            return new ValueTypeDef
            {
                _iType = this._iType,
                _complexTypeItem = _complexTypeItem,
                _inst = _inst,
                InitialValueString = InitialValueString,
                _valueTypeString = _valueTypeString
            };
        }

        public object ConvertValue(object value, ref string formatString, ref IFormatProvider formatProvider, out bool needConvertValue)
        {
            var ci = _complexTypeItem;

            // needConvertValue is always set to true. formatString and formatProvider change only
            // in the date/time branch, and only when the parser reports a format.
            needConvertValue = true;

            // For arrays and structs, a string is parsed with ExpressionValueParser and any other
            // value is returned as it is.
            if (IsArray)
            {
                var stringValue = value as string;
                if (stringValue != null)
                {
                    var parser = new ExpressionValueParser(stringValue, this);
                    return parser.Parse();
                }
                return value;
            }

            // классифицированный тип
            if (ci != null && ci.ItemType.Is(SchemeTypes.Struct))
            {
                var stringValue = value as string;
                if (stringValue != null)
                {
                    var parser = new ExpressionValueParser(stringValue, this);
                    return parser.Parse();
                }
                return value;
            }
            if (ci != null && ci.ItemType.Is(SchemeTypes.Enum))
            {
                // The value is cast to string, so an enum value given here must be a string or
                // null.
                var parser = new ExpressionValueParser((string)value, this);
                var val = parser.Parse();
                return val;
            }
            var stringVal = value as string;
            if (stringVal != null && !string.IsNullOrEmpty(stringVal) &&
                 ExpressionValueParser.NeedParseType(IType as DataType)) // необходимо "внутренний" парсинг значений типа DateTime, TOD, TIME
            {

                var parser = new ExpressionValueParser(stringVal, this);
                var val = parser.Parse();

                // The parser's format is passed back so the caller can display the value the way
                // it was written.
                if (parser.FormatString != null)
                {
                    formatString = parser.FormatString;
                    formatProvider = parser.FormatProvider;
                }

                return val;
            }
            // конвертируем в целевой тип
            var type = NetValueType;
            // Values that match no case above go through a plain conversion to NetValueType.
            return value.Convert(type);
        }

        public override string ToString()
        {
            // Returns the first of these that is set: the complex item's display name, the IType
            // name, the type-name string, or "none".
            if (_complexTypeItem != null)
                return _complexTypeItem.DisplayName;
            return _iType != null ? _iType.Name : _valueTypeString ?? "none";
        }

        public string GetValueString()
        {
            var val = InitialValueString;
            return GetValueString(val);
        }

        /// <summary>
        /// Null gives EmptyValueString. For a non-string .NET type, the text is only checked by
        /// parsing: the original text comes back if the parse succeeds, and EmptyValueString if the
        /// parse fails or throws. The parsed result is discarded.
        /// </summary>
        public string GetValueString(string value)
        {
            if (value == null)
                return EmptyValueString;
            value = GetValueForParameter(_inst, value);
            var netType = NetValueType;
            if (netType != null)
                if (netType != typeof(string))
                {
                    try
                    {
                        var dt = IType as DataType;
                        if (ExpressionValueParser.NeedParseType(dt))
                        // необходимо "внутренний" парсинг значений типа DateTime, TOD, TIME
                        {
                            // For date and time types, empty text counts as no value.
                            if (string.IsNullOrEmpty(value))
                                return EmptyValueString;
                            var parser = new ExpressionValueParser(value, this);
                            parser.Parse(netType);
                        }
                        else if (netType == typeof(float) || netType == typeof(double))
                        {
                            var newVal = value;
                            // преобразование двух типов записи: дробная часть через ",", или через "."
                            // приводим их к одному, по запятой это или по точке, зависит от региона
                            // это нужно чтобы ЦП мог определить дробная часть числа или группа разрядов 
                            var currentDec = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                            // The other separator is swapped for the culture's decimal separator,
                            // unless it is the culture's group separator. For example, under
                            // ru-RU, where the decimal separator is "," and the group separator is
                            // a space, "1.5" becomes "1,5" and parses. Under en-US, "," is the
                            // group separator and is left alone.
                            var drugDec = currentDec == "." ? "," : ".";
                            if (drugDec != System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator)
                            {
                                newVal = newVal.Replace(drugDec, currentDec);
                            }
                            double dblRes;
                            if (!double.TryParse(newVal, out dblRes))
                                return EmptyValueString;
                        }
                        else
                        {
                            // преобразуем значение в тип какой необходимо
                            TypeConverter converter = TypeDescriptor.GetConverter(netType);
                            // Used only as a check: invalid text, such as "abc" for an integer
                            // type, throws here and the catch turns it into EmptyValueString.
                            object val = converter.ConvertFromInvariantString(value);
                        }
                        return value;
                    }
                    catch (Exception)
                    {
                        return EmptyValueString;
                    }
                }

            return value;
        }

        public string EmptyValueString
        {
            get
            {
                // Formats the type's empty value with no quotes or type prefix, using the same
                // formatting as runtime values.
                var emptyObject = ConversionUtils.Convert((object)null, NetValueType);
                var rest = FormatRuntimeValue(emptyObject);
                return rest;
            }
        }

        public bool IsValueRedefined
        {
            get
            {
                // Returns false when no initial text is set. Otherwise it compares the parsed
                // initial value with the type's empty value through Equals. For example, if an
                // integer type's empty value is 0, then "0" gives false and "5" gives true.
                if (string.IsNullOrEmpty(InitialValueString))
                    return false;

                var type = (Type)NetValueType;
                object rest = ConversionUtils.Convert((object)null, type);

                return !Equals(rest, InitialValue);
            }
        }
        public object ConvertValue(object value)
        {
            // Convenience overload that discards the format information ConvertValue can report.
            string format = null;
            IFormatProvider provider = null;
            bool needConvert;
            return ConvertValue(value, ref format, ref provider, out needConvert);
        }

        public ValueTypeDef GetArrayElementDef()
        {
            var item = ComplexTypeItem;
            string elemType;
            ItemInstance complexSubType;
            // There are two ways to find the element type. Without an array complex item, it comes
            // from an ArrayType IType, and the element's Tag becomes the complex item when it is
            // an ItemInstance. The method returns null when neither source is present.
            if (item == null || !item.ItemType.Is(SchemeTypes.Array))
            {
                var sArr = IType as ArrayType;
                if (sArr == null)
                    return null;
                var f = new ValueTypeDef();
                f.IType = sArr.TypeOfElements;
                f.ComplexTypeItem = sArr.TypeOfElements?.Tag as ItemInstance;
                return f;
            }
            complexSubType = null;
            // For an array complex item, the element type comes from the item's ValueTypeService,
            // or from its SubTypeName property when it has no such service. The returned
            // definition has no Inst.
            var service = item.GetService<ValueTypeService>();
            if (service != null)
            {
                elemType = service.ValueTypeStringST;
                complexSubType = service.ComplexSubType;
            }
            else
                elemType = item.GetPropertyValue<string>(CommonProperties.SubTypeName);
            return new ValueTypeDef()
            {
                ValueTypeString = elemType,
                ComplexTypeItem = complexSubType
            };
        }

        public static ObservableCollection<string> GetReplacedCollection(ItemInstance _inst)
        {
            // A disposed instance gives null, which tells StandartValues to try its next source.
            if (_inst.Disposed)
            {
                return null;
            }

            var listValues = _inst.GetPropertyValue<string>("ValuesList");
            if (!string.IsNullOrEmpty(listValues))
            {
                // Only the shown part before "*" is listed. Empty entries are kept because
                // StringSplitOptions.None is used, so "a~~b" gives a, an empty string, and b.
                var values = listValues.Split(new[] { ValuesListSeparator }, StringSplitOptions.None);
                var p = new ObservableCollection<string>();
                foreach (var v in values)
                {
                    var vssplit = v.Split(new[] { ValuesListStructSeparator }, StringSplitOptions.None);
                    if (vssplit.Length != 0)
                    {
                        p.Add(vssplit[0]);
                    }
                }
                return p;
            }
            return null;
        }

        private static object ReplaceDisplayByValue(ItemInstance instance, object value)
        {
            // Returns the substitute part of the first entry whose shown part equals
            // value.ToString(). For example, with "Low*0~High*1", "High" gives "1". Entries
            // without a "*" part never match, and without a match the value comes back unchanged.
            var listValues = instance.GetPropertyValue<string>("ValuesList");
            if (!string.IsNullOrEmpty(listValues) && value != null)
            {
                var valStr = value.ToString();
                var values = listValues.Split(new[] { ValuesListSeparator }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var v in values)
                    if (!string.IsNullOrEmpty(v))
                    {
                        var vssplit = v.Split(new[] { ValuesListStructSeparator }, StringSplitOptions.RemoveEmptyEntries);
                        if (vssplit.Length > 1 && vssplit[0] == valStr)
                            return vssplit[1];
                    }
            }
            return value;
        }

        /// <summary>
        /// Конвертация локализованных значений Enum в неизменяемые literal значения.
        /// </summary>
        public static object UnlocalizeEnum(object valu, ValueTypeService valServ)
        {
            // Конвертация значений Enum в неизменяемые literal значения
            if (valu != null && valServ != null && valServ.IsEnum)
            {
                // Returns the RefName of the first child in OrderedChilds whose DisplayName equals
                // the value's text. Non-enum services and unmatched values come back unchanged.
                var cpxType = valServ.ComplexType;
                if (cpxType != null)
                {
                    var val = valu.ToString();
                    foreach (var choice in cpxType.OrderedChilds)
                    {
                        if (choice.DisplayName == val)
                            return choice.RefName;
                    }
                }
            }
            return valu;
        }

        /// <summary>
        /// The inverse of UnlocalizeEnum: it maps a RefName to the matching child's DisplayName.
        /// Together they round-trip a value between the stored literal and the displayed text.
        /// </summary>
        public static object LocalizeEnum(object valu, ValueTypeService valServ)
        {
            // Конвертация literal значений Enum в локализованные значения
            if (valu != null && valServ != null && valServ.IsEnum)
            {
                var cpxType = valServ.ComplexType;
                if (cpxType != null)
                {
                    var val = valu.ToString();
                    foreach (var choice in cpxType.OrderedChilds)
                    {
                        if (choice.RefName == val)
                            return choice.DisplayName;
                    }
                }
            }
            return valu;
        }

        public static string GetValueForParameter(ItemInstance _inst, object value)
        {
            var service = _inst?.GetService<ValueTypeService>();
            // The result depends only on value: null stays null and anything else becomes its
            // ToString().
            if (value == null)
                return null;
            return value.ToString();

        }

        public static object GetValueForParameter(ItemInstance parInst)
        {
            // Items that are being deleted, or that have no ValueTypeService, give null. Otherwise
            // the service's value is returned, with enum values in RefName form through
            // UnlocalizeEnum.
            if (!parInst.DeletingItem)
            {
                var serv = parInst.GetService<ValueTypeService>();
                if (serv == null)
                    return null;
                var res = serv.Value;
                return UnlocalizeEnum(res, serv);
            }
            return null;


        }
    }
}
