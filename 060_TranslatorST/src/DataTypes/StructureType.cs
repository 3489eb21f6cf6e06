/*
 * Structure data type: named field types kept in an IgnoreKeyCaseDictionary, with a dictionary
 * Value as the default. A static constructor builds seven predefined system parameter structures,
 * each with _Value, _SourceTime and _StatusCode fields and zero defaults, and indexes them by name
 * in AllSystemTypes. CheckValue turns an untyped dictionary into a complete typed value, filling
 * in missing fields with their defaults. The code text comes from the structure printer in the
 * global translation settings. Equality and derivation compare named structures by name and
 * unnamed ones by their field sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.CodeGenerator;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;
using Newtonsoft.Json;

namespace TranslatorST.DataTypes
{
    [Serializable]
    public class StructureType : DataType
    {
        /// <summary>
        /// Field names shared by every system parameter structure.
        /// </summary>
        public const string _Value = "_Value";
        public const string _SourceTime = "_SourceTime";
        public const string _StatusCode = "_StatusCode";

        /// <summary>
        /// Looked up on each use, so a change to the translation settings affects later printing.
        /// </summary>
        private static IStructureTypePrinter StructureTypePrinter => Settings.GetTranslationSettings.TypePrinters.StructureTypePrinter;

        public const string SYSTEM_LREAL = "SYSTEM_LREAL_PARAM";

        public const string SYSTEM_BOOL = "SYSTEM_BOOL_PARAM";

        public const string SYSTEM_DINT = "SYSTEM_DINT_PARAM";

        public const string SYSTEM_STRING = "SYSTEM_STRING_PARAM";

        public const string SYSTEM_DWORD = "SYSTEM_DWORD_PARAM";

        public const string SYSTEM_DT = "SYSTEM_DT_PARAM";
        public const string SYSTEM_LINT = "SYSTEM_LINT_PARAM";

        public static StructureType SYSTEM_LREAL_PARAM { get; }

        public static StructureType SYSTEM_BOOL_PARAM { get; }

        public static StructureType SYSTEM_DINT_PARAM { get; }

        public static StructureType SYSTEM_STRING_PARAM { get; }

        public static StructureType SYSTEM_DWORD_PARAM { get; }

        public static StructureType SYSTEM_DT_PARAM { get; }

        public static StructureType SYSTEM_LINT_PARAM { get; }

        internal static Dictionary<string, StructureType> AllSystemTypes { get; }

        static StructureType()
        {
            // Each system structure gets fresh field and value dictionaries from the helpers, so
            // none shares mutable state with another. The default is set after construction
            // because the Value has to reference the type object itself.
            SYSTEM_LREAL_PARAM = new StructureType(SYSTEM_LREAL, GetNewSystemParamFields());
            SYSTEM_LREAL_PARAM.SetDefaultValue(new Value(SYSTEM_LREAL_PARAM, GetNewSystemParamValues()));

            SYSTEM_BOOL_PARAM = new StructureType(SYSTEM_BOOL, GetNewSystemParamFields());
            SYSTEM_BOOL_PARAM.SetDefaultValue(new Value(SYSTEM_BOOL_PARAM, GetNewSystemParamValues()));

            SYSTEM_DINT_PARAM = new StructureType(SYSTEM_DINT, GetNewSystemParamFields());
            SYSTEM_DINT_PARAM.SetDefaultValue(new Value(SYSTEM_DINT_PARAM, GetNewSystemParamValues()));

            SYSTEM_STRING_PARAM = new StructureType(SYSTEM_STRING, GetNewSystemParamFields());
            SYSTEM_STRING_PARAM.SetDefaultValue(new Value(SYSTEM_STRING_PARAM, GetNewSystemParamValues()));

            SYSTEM_DWORD_PARAM = new StructureType(SYSTEM_DWORD, GetNewSystemParamFields());
            SYSTEM_DWORD_PARAM.SetDefaultValue(new Value(SYSTEM_DWORD_PARAM, GetNewSystemParamValues()));

            SYSTEM_DT_PARAM = new StructureType(SYSTEM_DT, GetNewSystemParamFields());
            SYSTEM_DT_PARAM.SetDefaultValue(new Value(SYSTEM_DT_PARAM, GetNewSystemParamValues()));

            SYSTEM_LINT_PARAM = new StructureType(SYSTEM_LINT, GetNewSystemParamFields());
            SYSTEM_LINT_PARAM.SetDefaultValue(new Value(SYSTEM_LINT_PARAM, GetNewSystemParamValues()));


            // Keyed by the name constants with the default, case-sensitive string comparer.
            AllSystemTypes = new Dictionary<string, StructureType>
            {
                { SYSTEM_LREAL, SYSTEM_LREAL_PARAM },
                { SYSTEM_BOOL, SYSTEM_BOOL_PARAM },
                { SYSTEM_DINT, SYSTEM_DINT_PARAM },
                { SYSTEM_STRING, SYSTEM_STRING_PARAM },
                { SYSTEM_DWORD, SYSTEM_DWORD_PARAM },
                { SYSTEM_DT, SYSTEM_DT_PARAM },
                { SYSTEM_LINT, SYSTEM_LINT_PARAM },
            };
        }

        [JsonIgnore]
        public IgnoreKeyCaseDictionary<DataType> Fields { get; }

        [JsonIgnore]
        public IgnoreKeyCaseDictionary<string> FieldRoles { get; set; }
        
        /// <summary>
        /// A derived structure reuses the parent's field dictionary object, so a change made
        /// through either shows in both.
        /// </summary>
        public StructureType(string name, StructureType parent) : base(name, parent)
        {
            Fields = parent.Fields;
        }

        /// <summary>
        /// The default value is passed to the base constructor and is then also applied through
        /// SetDefaultValue when it is not null.
        /// </summary>
        public StructureType(string name, IgnoreKeyCaseDictionary<DataType> fields, Value defaultValue = null) :
            base(name, ElementaryType.ANY_DERIVED, defaultValue)
        {
            Fields = fields;

            if (defaultValue != null)
                SetDefaultValue(defaultValue);
        }

        /// <summary>
        /// Returns a new dictionary on each call, so each system structure owns its own fields.
        /// </summary>
        private static IgnoreKeyCaseDictionary<DataType> GetNewSystemParamFields() => new IgnoreKeyCaseDictionary<DataType>
        {
            { _Value, ElementaryType.LREAL },
            { _SourceTime, ElementaryType.DATE_AND_TIME },
            { _StatusCode, ElementaryType.UDINT },
        };

        /// <summary>
        /// Zero defaults: 0.0, a default DateTime (DateTime.MinValue) and 0u, in a new dictionary
        /// on each call.
        /// </summary>
        private static Dictionary<string, Value> GetNewSystemParamValues() => new Dictionary<string, Value>
        {
            { _Value, new Value(ElementaryType.LREAL, 0.0) },
            { _SourceTime, new Value(ElementaryType.DATE_AND_TIME, new DateTime()) },
            { _StatusCode, new Value(ElementaryType.UDINT, 0u) }
        };

        /// <summary>
        /// Untyped input must be a Dictionary&lt;string, Value&gt;, which is rewrapped in an
        /// IgnoreKeyCaseDictionary. Each declared field is then checked against its own type, and a
        /// null or absent field takes its type's default. For fields x and y, input {x: null}
        /// yields both set to their defaults. Keys not among Fields are not checked here. Typed
        /// input passes only if its type IsAssignableFrom this structure; otherwise
        /// IllegalValueOfType is thrown.
        /// </summary>
        public sealed override Value CheckValue(Value value)
        {
            if (value.Type == null)
            {
                if (!(value.Obj is Dictionary<string, Value> sfields))
                    throw new IllegalValueOfType(this, value);

                sfields = new IgnoreKeyCaseDictionary<Value>(sfields);
                foreach (var fieldInfo in Fields)
                {
                    if (sfields.ContainsKey(fieldInfo.Key))
                        sfields[fieldInfo.Key] = sfields[fieldInfo.Key] != null ? fieldInfo.Value.CheckValue(sfields[fieldInfo.Key]) : fieldInfo.Value.DefaultValue;
                    else
                        sfields.Add(fieldInfo.Key, fieldInfo.Value.DefaultValue);
                }
                return new Value(this, sfields);
            }
            if (value.Type.IsAssignableFrom(this))
                return value;

            throw new IllegalValueOfType(this, value);
        }

        protected override string DeclareType()
        {
            return StructureTypePrinter.DeclareType(this);
        }

        /// <summary>
        /// These overloads pass an explicit code generator to the printer instead of relying on its
        /// default.
        /// </summary>
        public string DeclareType(CodeGenerator.CodeGenerator codeGenerator)
        {
            return StructureTypePrinter.DeclareType(this, codeGenerator);
        }

        protected override string CastExpression(IExpression expression)
        {
            return StructureTypePrinter.CastExpression(this, expression);
        }

        protected override string TranslatedType()
        {
            return StructureTypePrinter.TranslatedType(this);
        }

        public string TranslatedType(CodeGenerator.CodeGenerator codeGenerator)
        {
            return StructureTypePrinter.TranslatedType(this, codeGenerator);
        }
        protected override string TranslateValue(object o)
        {
            return StructureTypePrinter.TranslateValue(this, o);
        }

        /// <summary>
        /// The child is unnamed and shares this structure's field dictionary through the parent
        /// constructor.
        /// </summary>
        public override DataType CreateChild()
        {
            return new StructureType(null, this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Requires the exact same runtime type. Two structures are equal when they share a
        /// non-null name, or when both are unnamed, have the same field count and every field of
        /// the other exists here with an equal type. Order does not matter: unnamed {a: INT, b:
        /// BOOL} equals {b: BOOL, a: INT}. A named and an unnamed structure are equal only if they
        /// are the same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (GetType() != obj.GetType()) return false;
            if (ReferenceEquals(this, obj)) return true;
            var type = (DataType)obj;
            if (type.Name == Name && Name != null) return true;
            var structType = (StructureType)type;
            if (structType.Name == null && Name == null && Fields.Count == structType.Fields.Count)
            {
                var isAllFieldsEquals = true;
                foreach (var entryField in structType.Fields)
                {
                    if (!Fields.ContainsKey(entryField.Key))
                    {
                        isAllFieldsEquals = false;
                        break;
                    }
                    if (!Equals(Fields[entryField.Key], entryField.Value))
                    {
                        isAllFieldsEquals = false;
                        break;
                    }
                }
                if (isAllFieldsEquals) return true;
            }
            return false;
        }

        /// <summary>
        /// Производный ли данный тип? Для структур сравнение идет по именам и полям.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override bool IsDerivedFrom(DataType type)
        {
            // The field comparison applies when the target is unnamed, even if this structure has
            // a name. A named target matches only through == or through the parent chain.
            if (this == type) return true;
            if (type.GetType() == GetType())
            {
                var structType = (StructureType)type;
                if (type.Name == null && Fields.Count == structType.Fields.Count)
                {
                    var isAllFieldsEquals = true;
                    foreach (var entryField in structType.Fields)
                    {
                        if (!Fields.ContainsKey(entryField.Key))
                        {
                            isAllFieldsEquals = false;
                            break;
                        }
                        if (!Equals(Fields[entryField.Key], entryField.Value))
                        {
                            isAllFieldsEquals = false;
                            break;
                        }
                    }
                    if (isAllFieldsEquals) return true;
                }
            }
            // Otherwise the result depends on whether the parent derives from the target.
            return Parent != null && Parent.IsDerivedFrom(type);
        }
    }
}
