/*
 * Defines the translator's built-in elementary types as shared instances linked by two chains:
 * Parent, used for derivation checks and for inheriting range limits and TypeHash, and Common,
 * walked by AIsCommonOfB. The static constructor fills the name-to-size table first, because every
 * instance constructor reads it. It then creates each type after its parent, and finally publishes
 * the name lookups and the three compatibility tables that IsAssignableFrom consults when plain
 * derivation fails. CheckValue validates constants against these rules and against
 * MinValue/MaxValue. Rendering to target code is handed to the elementary type printer from the
 * current translation settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library.Types;
using Newtonsoft.Json;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes.Specification;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes
{
    /// <summary>
    /// Instances are either the predefined types below or user types built with the constructors;
    /// derivation and BOOL checks compare instances with ==, so identity of these shared objects
    /// matters.
    /// </summary>
    [Serializable]
    public class ElementaryType : DataType, ISpecInit, ITypeBuilder
    {
        #region Static

        /// <summary>
        /// Read from the settings on every access, so switching the translation settings changes
        /// how later calls print.
        /// </summary>
        private static IElementaryTypePrinter ElementaryTypePrinter => Settings.GetTranslationSettings.TypePrinters.ElementaryTypePrinter;

        #region Static Constructors

        static ElementaryType()
        {
            // Filled before any instance is created, because the instance constructor looks up
            // TypeSize here by name; key case is ignored, and a name missing from the table gets
            // TypeSize.Eight.
            ElementaryTypeSizes = new IgnoreKeyCaseDictionary<TypeSize>()
            {
                {"BOOL", TypeSize.Undef},
                {"BYTE", TypeSize.One},
                {"DATE", TypeSize.Eight},
                {"DATE_AND_TIME", TypeSize.Eight},
                {"DT", TypeSize.Eight},
                {"DINT", TypeSize.Four},
                {"DWORD", TypeSize.Four},
                {"INT", TypeSize.Two},
                {"LINT", TypeSize.Eight},
                {"LREAL", TypeSize.Eight},
                {"LWORD", TypeSize.Eight},
                {"REAL", TypeSize.Four},
                {"SINT", TypeSize.One},
                {"STRING", TypeSize.Undef},
                {"TIME", TypeSize.Eight},
                {"TIME_OF_DAY", TypeSize.Eight},
                {"TOD", TypeSize.Eight},
                {"UDINT", TypeSize.Four},
                {"UINT", TypeSize.Two},
                {"ULINT", TypeSize.Eight},
                {"USINT", TypeSize.One},
                {"WORD", TypeSize.Two},
                {"WSTRING", TypeSize.Undef},
                {"REF_TO", TypeSize.Undef},
                {"ANY", TypeSize.Undef},
                {"ANY_DERIVED", TypeSize.Undef},
                {"ANY_ELEMENTARY", TypeSize.Eight},
                {"ANY_MAGNITUDE", TypeSize.Eight},
                {"ANY_NUM", TypeSize.Eight},
                {"ANY_REAL", TypeSize.Eight},
                {"ANY_INT", TypeSize.Eight},
                {"ANY_BIT", TypeSize.Eight},
                {"ANY_STRING", TypeSize.Undef},
                {"ANY_DATE", TypeSize.Eight},
            };
            // Each type is created after its parent, since the constructor copies the parent's
            // MinValue and MaxValue at creation; ANY has no parent or common type, so it is the
            // root of both chains.
            ANY = new ElementaryType("ANY", null, null, 0.0);
            ANY_DERIVED = new ElementaryType("ANY_DERIVED", ANY, ANY, null);
            ANY_ELEMENTARY = new ElementaryType("ANY_ELEMENTARY", ANY, ANY, null);
            // A non-zero _typeHash is picked up by every descendant that sets none, through the
            // TypeHash getter; for example INT walks DINT, LINT, ANY_INT, ANY_REAL and ANY_NUM,
            // all zero, and gets 1 from ANY_MAGNITUDE.
            ANY_MAGNITUDE = new ElementaryType("ANY_MAGNITUDE", ANY_ELEMENTARY, ANY_ELEMENTARY, null) {_typeHash = 1};
            ANY_NUM = new ElementaryType("ANY_NUM", ANY_MAGNITUDE, ANY_MAGNITUDE, 0.0);
            ANY_REAL = new ElementaryType("ANY_REAL", ANY_NUM, ANY_NUM, 0.0);
            LREAL = new ElementaryType("LREAL", ANY_REAL, ANY_REAL, null);
            REAL = new ElementaryType("REAL", LREAL, ANY_REAL, null);
            // ANY_INT has ANY_REAL as parent but ANY_NUM as common, so every integer type is
            // derived from ANY_REAL while its Common chain goes straight from ANY_INT to ANY_NUM.
            ANY_INT = new ElementaryType("ANY_INT", ANY_REAL, ANY_NUM, (long) 0);
            // The six-argument constructor sets the range after the chained call, so these literal
            // bounds replace any inherited ones; CheckValue applies them to untyped constants,
            // e.g. 300 is rejected for USINT, whose range is 0 to 255.
            LINT = new ElementaryType("LINT", ANY_INT, ANY_INT, (long) 0, long.MinValue, long.MaxValue);
            DINT = new ElementaryType("DINT", LINT, ANY_INT, 0, Int32.MinValue, Int32.MaxValue);
            INT = new ElementaryType("INT", DINT, ANY_INT, (Int16) 0, Int16.MinValue, Int16.MaxValue);
            SINT = new ElementaryType("SINT", INT, ANY_INT, (sbyte) 0, sbyte.MinValue, sbyte.MaxValue);
            // MaxValue is a long?, which cannot hold ulong.MaxValue, so ULINT gets no upper bound
            // and only its lower bound of 0 is checked.
            ULINT = new ElementaryType("ULINT", ANY_INT, ANY_INT, (ulong) 0, (long) 0, null);
            UDINT = new ElementaryType("UDINT", ULINT, ANY_INT, (uint) 0, (long) 0, UInt32.MaxValue);
            UINT = new ElementaryType("UINT", UDINT, ANY_INT, (ushort) 0, (long) 0, UInt16.MaxValue);
            USINT = new ElementaryType("USINT", UINT, ANY_INT, (byte) 0, (long) 0, byte.MaxValue);
            TIME = new ElementaryType("TIME", ANY_MAGNITUDE, ANY_MAGNITUDE, TimeSpan.Zero);
            ANY_BIT = new ElementaryType("ANY_BIT", ANY_ELEMENTARY, ANY_ELEMENTARY, (ulong) 0) {_typeHash = 1};
            LWORD = new ElementaryType("LWORD", ANY_BIT, ANY_BIT, (ulong) 0);
            DWORD = new ElementaryType("DWORD", LWORD, ANY_BIT, (uint) 0, (long) 0, UInt32.MaxValue);
            WORD = new ElementaryType("WORD", DWORD, ANY_BIT, (ushort) 0, (long) 0, UInt16.MaxValue);
            BYTE = new ElementaryType("BYTE", WORD, ANY_BIT, (byte) 0, (long) 0, byte.MaxValue);
            // BOOL's parent is ANY, not ANY_BIT, so BOOL is not derived from ANY_BIT; ANY_BIT is
            // only its Common type.
            BOOL = new ElementaryType("BOOL", ANY, ANY_BIT, false) {_typeHash = 3};
            ANY_STRING = new ElementaryType("ANY_STRING", ANY_ELEMENTARY, ANY_ELEMENTARY, "") {_typeHash = 4};
            WSTRING = new ElementaryType("WSTRING", ANY_STRING, ANY_STRING, "");
            STRING = new ElementaryType("STRING", WSTRING, ANY_STRING, "");
            ANY_DATE = new ElementaryType("ANY_DATE", ANY_ELEMENTARY, ANY_ELEMENTARY, new DateTime()) {_typeHash = 2};
            DATE_AND_TIME = new ElementaryType("DATE_AND_TIME", ANY_DATE, ANY_DATE, null);
            DATE = new ElementaryType("DATE", ANY_DATE, ANY_DATE, null);
            TIME_OF_DAY = new ElementaryType("TIME_OF_DAY", ANY_DATE, ANY_DATE, new TimeSpan()) {_typeHash = 1};
            REF_TO = new ElementaryType("REF_TO", ANY, ANY, new TimeSpan()) {_typeHash = 1};
            // The constructor stored a fresh Value(BOOL, false); replacing it with the shared
            // Value.FALSE and typing the shared TRUE and FALSE here lets MakeInstance hand out
            // those same objects as BOOL values.
            BOOL.DefaultValue = Value.FALSE;
            Value.FALSE.SetType(BOOL);
            Value.TRUE.SetType(BOOL);
            foreach (var elementaryType in new ElementaryType[]
                {ANY, ANY_DERIVED, ANY_ELEMENTARY, ANY_MAGNITUDE, ANY_NUM, ANY_REAL, ANY_INT, ANY_BIT, ANY_STRING, ANY_DATE})
            {
                // Only these ten ANY types are flagged generic; the setter is private, so concrete
                // types keep IsGenericType false.
                elementaryType.IsGenericType = true;
            }
            // Used by GetDefaultSpecificType; generic types not listed here fall back to LREAL
            // there.
            GenericToDefaultSpecificTypes = new Dictionary<ElementaryType, ElementaryType>()
            {
                {ANY_INT, DINT},
                {ANY_BIT, DWORD},
                {ANY_STRING, STRING},
                {ANY_DATE, DATE_AND_TIME},
            };
            // Concrete names only, plus the aliases DT and TOD, which map to the same instances as
            // DATE_AND_TIME and TIME_OF_DAY; keys are upper case and compared case-sensitively,
            // which is why GetITypeByName upper-cases its input.
            ElementaryTypes = new Dictionary<string, ElementaryType>()
            {
                {"BOOL", BOOL},
                {"BYTE", BYTE},
                {"DATE", DATE},
                {"DATE_AND_TIME", DATE_AND_TIME},
                {"DT", DATE_AND_TIME},
                {"DINT", DINT},
                {"DWORD", DWORD},
                {"INT", INT},
                {"LINT", LINT},
                {"LREAL", LREAL},
                {"LWORD", LWORD},
                {"REAL", REAL},
                {"SINT", SINT},
                {"STRING", STRING},
                {"TIME", TIME},
                {"TIME_OF_DAY", TIME_OF_DAY},
                {"TOD", TIME_OF_DAY},
                {"UDINT", UDINT},
                {"UINT", UINT},
                {"ULINT", ULINT},
                {"USINT", USINT},
                {"WORD", WORD},
                {"WSTRING", WSTRING},
                {"REF_TO", REF_TO},
            };
            // Public list of the concrete names from ElementaryTypes, aliases included and generic
            // names excluded.
            ElementaryTypesStr = ElementaryTypes.Select(c => c.Key).ToList();
            // Starts as a copy of ElementaryTypes and adds the ten generic names, so
            // GetITypeByName also resolves names such as ANY_NUM.
            AllElementaryTypes = new Dictionary<string, ElementaryType>(ElementaryTypes)
            {
                {"ANY", ANY},
                {"ANY_DERIVED", ANY_DERIVED},
                {"ANY_ELEMENTARY", ANY_ELEMENTARY},
                {"ANY_MAGNITUDE", ANY_MAGNITUDE},
                {"ANY_NUM", ANY_NUM},
                {"ANY_DATE", ANY_DATE},
                {"ANY_REAL", ANY_REAL},
                {"ANY_INT", ANY_INT},
                {"ANY_BIT", ANY_BIT},
                {"ANY_STRING", ANY_STRING},
            };
            // Consulted in IsAssignableFrom: a target derived from a key accepts a source derived
            // from any type in its list; e.g. REAL derives from ANY_REAL and DINT from ANY_INT, so
            // REAL accepts DINT.
            Derived_Derived = new Dictionary<ElementaryType, List<ElementaryType>>()
            {
                {ANY_REAL, new List<ElementaryType>() {ANY_INT, ANY_BIT}},
                {ANY_STRING, new List<ElementaryType>() {ANY_STRING}},
                {ANY_INT, new List<ElementaryType>() {ANY_BIT, ANY_INT}},
                {ANY_BIT, new List<ElementaryType>() {ANY_BIT, ANY_INT}},
            };
            // Consulted only when the target equals a key exactly; the source may be the listed
            // type or any of its descendants, e.g. INT accepts WORD and also BYTE, whose parent is
            // WORD.
            EQ_Derived = new Dictionary<ElementaryType, List<ElementaryType>>()
            {
                {LINT, new List<ElementaryType>() {LWORD}},
                {ULINT, new List<ElementaryType>() {LWORD}},
                {DINT, new List<ElementaryType>() {DWORD}},
                {UDINT, new List<ElementaryType>() {DWORD}},
                {INT, new List<ElementaryType>() {WORD}},
                {UINT, new List<ElementaryType>() {WORD}},
                {SINT, new List<ElementaryType>() {BYTE}},
                {USINT, new List<ElementaryType>() {BYTE}},
                {BYTE, new List<ElementaryType>() {USINT}},
                {WORD, new List<ElementaryType>() {UINT}},
                {DWORD, new List<ElementaryType>() {UDINT}},
                {LWORD, new List<ElementaryType>() {ULINT}},
                {ANY_INT, new List<ElementaryType>() {ANY_BIT}},
                {REAL, new List<ElementaryType>() {ANY_REAL}},
                {LREAL, new List<ElementaryType>() {ANY_REAL}},
                {ANY_REAL, new List<ElementaryType>() {ANY_REAL}},
                {REF_TO, new List<ElementaryType>() {ANY}},
            };
            // Lets any target derived from ANY accept a source that is exactly ANY.
            Derived_EQ = new Dictionary<ElementaryType, List<ElementaryType>>() {{ANY, new List<ElementaryType>() {ANY}}};
        }

        #endregion

        private static Dictionary<string, ElementaryType> ElementaryTypes { get; }

        public static List<string> ElementaryTypesStr { get; set; }
        internal static Dictionary<string, ElementaryType> AllElementaryTypes { get; }

        private static readonly IgnoreKeyCaseDictionary<TypeSize> ElementaryTypeSizes;
        private static readonly Dictionary<ElementaryType, List<ElementaryType>> Derived_Derived;
        private static readonly Dictionary<ElementaryType, List<ElementaryType>> EQ_Derived;
        private static readonly Dictionary<ElementaryType, List<ElementaryType>> Derived_EQ;
        private static readonly Dictionary<ElementaryType, ElementaryType> GenericToDefaultSpecificTypes;


        #region IsDerivedFrom

        /// <summary>
        /// Walks b up its Parent chain and returns true when a is b or one of its ancestors; the
        /// cast requires every parent on that chain to be an ElementaryType.
        /// </summary>
        private static bool AIsParentOfB(ElementaryType a, ElementaryType b)
        {
            if (a == b) return true;
            return b.Parent != null && AIsParentOfB(a, (ElementaryType) b.Parent);
        }

        /// <summary>
        /// The other type is first reduced to its ElementaryParent, then looked for on this type's
        /// chain; e.g. INT.IsDerivedFrom(ANY_NUM) is true via DINT, LINT, ANY_INT and ANY_REAL.
        /// </summary>
        public override bool IsDerivedFrom(DataType type)
        {
            ElementaryType a = type.ElementaryParent;
            return AIsParentOfB(a, this);
        }

        #endregion

        #region IsCommonFrom

        /// <summary>
        /// Same walk as AIsParentOfB but over Common, e.g. SINT reaches ANY_INT, then ANY_NUM,
        /// ANY_MAGNITUDE, ANY_ELEMENTARY and ANY.
        /// </summary>
        public static bool AIsCommonOfB(ElementaryType a, ElementaryType b)
        {
            if (a == b) return true;
            return b.Common != null && AIsCommonOfB(a, b.Common);
        }

        #endregion

        /// <summary>
        /// When the expression yields a constant, its boolean conversion is checked and a constant
        /// with none is rejected; otherwise the static type from CheckOp decides.
        /// </summary>
        public bool BoolAssignableFrom(IExpression expression)
        {
            var value = ExpressionAsValue.AsValue(expression);
            if (value == null)
                return this.IsAssignableFrom(expression.CheckOp());
            var boolValue = value.AsBool();
            return boolValue != null && this.IsAssignableFrom(boolValue.Type);
        }

        /// <summary>
        /// Rules are tried in order and the first match wins: plain derivation, the three
        /// compatibility tables, then enumerated sources wherever DINT itself is accepted, e.g. by
        /// LINT, since DINT derives from LINT.
        /// </summary>
        public override bool IsAssignableFrom(DataType type)
        {
            if (type.IsDerivedFrom(this))
                return true;

            //ANY-EQ-Derived
            if (Derived_Derived.Any(d_d => this.IsDerivedFrom(d_d.Key) && d_d.Value.Any(type.IsDerivedFrom)))
                return true;

            //EQ-EQ-Derived
            if (EQ_Derived.Any(eq_d => this.Equals(eq_d.Key) && eq_d.Value.Any(type.IsDerivedFrom)))
                return true;

            //EQ-Derived-EQ
            if (Derived_EQ.Any(d_eq => this.IsDerivedFrom(d_eq.Key) && d_eq.Value.Any(type.Equals)))
                return true;

            if (type is EnumeratedType && this.IsAssignableFrom(DINT))
                return true;

            return false;
        }

        protected override string DeclareType()
        {
            return ElementaryTypePrinter.DeclareType(this);
        }

        protected override string CastExpression(IExpression expression)
        {
            return ElementaryTypePrinter.CastExpression(this, expression);
        }

        protected override string TranslatedType()
        {
            return ElementaryTypePrinter.TranslatedType(this);
        }

        protected override string TranslateValue(object o)
        {
            return ElementaryTypePrinter.TranslateValue(this, o);
        }

        IType ISpecInit.Create() => this;

        /// <summary>
        /// Pairs this type with DefaultValue, which this class leaves unassigned when the
        /// constructor got a null default, as for LREAL or DATE.
        /// </summary>
        KeyValuePair<IType, Value> ISpecInit.TryGetTypeAndInit()
        {
            return new KeyValuePair<IType, Value>(this, DefaultValue);
        }

        #endregion

        #region CheckType

        /// <summary>
        /// BOOL-derived targets convert instead of comparing types and return the AsBool result in
        /// place of the input; for other targets a typed value must pass IsAssignableFrom, while an
        /// untyped one is rejected if it is a non-string collection or lies outside the range.
        /// </summary>
        public override Value CheckValue(Value value)
        {
            if (this.IsDerivedFrom(BOOL))
            {
                Value res = value.AsBool();
                if (res == null)
                    throw new IllegalValueOfType(this, value);
                return res;
            }

            if (value.Type != null && !this.IsAssignableFrom(value.Type))
                throw new IllegalValueOfType(this, value);

            if (value.Type == null && value.Obj is System.Collections.IEnumerable &&
                !(value.Obj is string))
                throw new IllegalValueOfType(this, value);

            if (value.Type == null && (MinValue != null || MaxValue != null) && value.Obj != null)
            {
                // Convert.ChangeType needs an IConvertible object, so when a range is set an
                // untyped value of another kind, such as a TimeSpan, throws here instead of
                // raising IllegalValueOfType.
                var x = (decimal) Convert.ChangeType(value.Obj, typeof(decimal));
                if (MinValue != null && x < MinValue)
                    throw new IllegalValueOfType(this, value);
                if (MaxValue != null && x > MaxValue)
                    throw new IllegalValueOfType(this, value);
            }

            return value;
        }

        #endregion

        /// <summary>
        /// A Value argument is refused; for BOOL, obj is cast to bool, so a non-bool object throws
        /// InvalidCastException, and the shared TRUE or FALSE is returned; other types wrap obj in
        /// a new Value without a range check.
        /// </summary>
        public Value MakeInstance(object obj)
        {
            if (obj is Value)
                throw new NotSupportedException();
            if (this == BOOL)
            {
                var bobj = (bool) obj;
                return bobj ? Value.TRUE : Value.FALSE;
            }
            return new Value(this, obj);
        }

        /// <summary>
        /// Range limits used by CheckValue for untyped constants; null means unbounded on that
        /// side.
        /// </summary>
        internal long? MaxValue { get; }
        internal long? MinValue { get; }

        /// <summary>
        /// Second chain, walked by AIsCommonOfB; left out of JSON serialization.
        /// </summary>
        [JsonIgnore] public ElementaryType Common { get; }
        public bool IsGenericType { get; private set; }

        #region Constructors

        /// <summary>
        /// Only a non-null default produces DefaultValue; bounds are copied from the parent, and
        /// the size comes from ElementaryTypeSizes by name, with Eight for names not in the table,
        /// such as user-named types.
        /// </summary>
        public ElementaryType(string name, ElementaryType parent, ElementaryType common, object defaultValue)
            : base(name, parent, null)
        {
            if(defaultValue != null)
                DefaultValue = new Value(this, defaultValue);
            if (parent != null)
                if (parent.MinValue != null)
                    MinValue = parent.MinValue;
            if (parent != null)
                if (parent.MaxValue != null)
                    MaxValue = parent.MaxValue;
            TypeSize = ElementaryTypeSizes.TryGetValue(name, out var elementaryTypeSize)
                ? elementaryTypeSize
                : TypeSize.Eight;
            Common = common;
        }

        /// <summary>
        /// A type derived from parent under its own name, with the parent's default value.
        /// </summary>
        public ElementaryType(string name, ElementaryType parent, ElementaryType common)
            : this(name, parent, common, parent?.DefaultValue?.Obj)
        {
        }

        /// <summary>
        /// Sets the range after the chained constructor, so a null bound here clears one inherited
        /// from the parent.
        /// </summary>
        public ElementaryType(string name, ElementaryType parent, ElementaryType common, object defaultValue,
            long? minValue, long? maxValue)
            : this(name, parent, common, defaultValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        #endregion

        /// <summary>
        /// An elementary type is its own built type, so building returns the instance unchanged.
        /// </summary>
        public IType CreateType()
        {
            return (IType) this;
        }

        public TypeSize TypeSize { get; }

        #region predefined elementary types

        public static ElementaryType ANY { get; }
        public static ElementaryType ANY_DERIVED { get; }
        public static ElementaryType ANY_ELEMENTARY { get; }
        public static ElementaryType ANY_MAGNITUDE { get; }
        public static ElementaryType ANY_NUM { get; }
        public static ElementaryType ANY_REAL { get; }
        public static ElementaryType LREAL { get; }
        public static ElementaryType REAL { get; }
        public static ElementaryType ANY_INT { get; }
        public static ElementaryType LINT { get; }
        public static ElementaryType DINT { get; }
        public static ElementaryType INT { get; }
        public static ElementaryType SINT { get; }
        public static ElementaryType ULINT { get; }
        public static ElementaryType UDINT { get; }
        public static ElementaryType UINT { get; }
        public static ElementaryType USINT { get; }
        public static ElementaryType TIME { get; }
        public static ElementaryType ANY_BIT { get; }
        public static ElementaryType LWORD { get; }
        public static ElementaryType DWORD { get; }
        public static ElementaryType WORD { get; }
        public static ElementaryType BYTE { get; }
        public static ElementaryType BOOL { get; }
        public static ElementaryType ANY_STRING { get; }
        public static ElementaryType WSTRING { get; }
        public static ElementaryType STRING { get; }
        public static ElementaryType ANY_DATE { get; }
        public static ElementaryType DATE_AND_TIME { get; }
        public static ElementaryType DATE { get; }
        public static ElementaryType TIME_OF_DAY { get; }
        public static ElementaryType REF_TO { get; }

        #endregion

        /// <summary>
        /// Children of an elementary type are anonymous SimpleTypes with this type as parent.
        /// </summary>
        public override DataType CreateChild()
        {
            return new SimpleType(null, this);
        }

        /// <summary>
        /// Returns null for null, empty or unknown names; any name starting with STRING[ after
        /// upper-casing is treated as STRING, so "string[80]" yields STRING, while a bracketed
        /// WSTRING finds no entry and returns null.
        /// </summary>
        public static ElementaryType GetITypeByName(string typename)
        {
            if (string.IsNullOrEmpty(typename)) return null;
            var name = typename.ToUpper();
            if (name.StartsWith("STRING["))
                name = "STRING";
            return AllElementaryTypes.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>
        /// Maps ANY_INT to DINT, ANY_BIT to DWORD, ANY_STRING to STRING and ANY_DATE to
        /// DATE_AND_TIME; every other argument, concrete or generic, gets LREAL.
        /// </summary>
        public static ElementaryType GetDefaultSpecificType(ElementaryType genericType)
        {
            return GenericToDefaultSpecificTypes.TryGetValue(genericType, out var type) ? type : LREAL;
        }

        /// <summary>
        /// Nearest non-zero _typeHash on the Parent chain, else 0: STRING gets 4 via WSTRING and
        /// ANY_STRING, DATE gets 2 from ANY_DATE, TIME_OF_DAY keeps its own 1, and ANY gets 0.
        /// </summary>
        public override uint TypeHash
        {
            get
            {
                if (_typeHash != 0) return _typeHash;
                return Parent != null ? Parent.TypeHash : 0;
            }
        }

        /// <summary>
        /// Set only through object initializers in the static constructor; zero means inherit from
        /// the parent.
        /// </summary>
        private uint _typeHash;
    }
}
