/*
 * Integer subrange data type. A Subrange holds begin and end constants, and the type wraps one
 * with an integer base type as its parent. The constructor from an integer type validates the
 * bounds and checks that both lie within the base type's MinValue and MaxValue. A child made from
 * an existing subrange type shares its Subrange. The default value is the begin constant, and the
 * code text comes from the subrange printer in the global settings.
 */
using System;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;
using Newtonsoft.Json;

namespace TranslatorST.DataTypes
{
    [Serializable]
    public class SubrangeType : DataType
    {
        private static ISubrangeTypePrinter SubrangeTypePrinter => Settings.GetTranslationSettings.TypePrinters.SubrangeTypePrinter;

        /// <summary>
        /// Both constants null means a dynamic subrange with no bounds: it prints as *, and Begin,
        /// End and Length are all 0.
        /// </summary>
        [Serializable]
        public class Subrange
        {
            [JsonIgnore]
            public Constant BeginCnst;
            [JsonIgnore]
            public Constant EndCnst;
            /// <summary>
            /// Begin is serialized to JSON while End is marked JsonIgnore.
            /// </summary>
            public long Begin { get => BeginCnst == null ? 0 : Convert.ToInt64(BeginCnst.Value.Obj); }
            [JsonIgnore]
            public long End { get => EndCnst == null ? 0 : Convert.ToInt64(EndCnst.Value.Obj); }
            /// <summary>
            /// A dynamic subrange passes unchecked. Otherwise both bounds must type-check as
            /// integers and begin must not exceed end: 5..3 throws IllegalSubrange, while 3..3 is
            /// allowed.
            /// </summary>
            public void CheckDeclare()
            {
                if (BeginCnst == null && EndCnst == null)
                    return;

                if (!BeginCnst.CheckOp().IsDerivedFrom(ElementaryType.ANY_INT))
                {
                    throw new SemanticErrorMessage(null, null, "ST.SemanticError.ExpectedExpressionOfType",
                                                   BeginCnst.ToString(), ElementaryType.ANY_INT.ToString());
                }
                if (!EndCnst.CheckOp().IsDerivedFrom(ElementaryType.ANY_INT))
                {
                    throw new SemanticErrorMessage(null, null, "ST.SemanticError.ExpectedExpressionOfType",
                                                   EndCnst.ToString(), ElementaryType.ANY_INT.ToString());
                }
                if (Convert.ToInt64(BeginCnst.Value.Obj) > Convert.ToInt64(EndCnst.Value.Obj))
                {
                    throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalSubrange",
                                                   ToString());
                }
            }
            public sealed override string ToString()
            {
                return BeginCnst != null || EndCnst != null ? BeginCnst + ".." + EndCnst : "*";
            }

            public override bool Equals(object obj)
            {
                // проверка ссылки на null
                if (obj == null) return false;

                // если не один тип
                if (GetType() != obj.GetType()) return false;

                // проверяем ссылку на равенство(self)
                if (ReferenceEquals(this, obj)) return true;

                // проверяем на равенство полей
                var s = (Subrange)obj;
                return BeginCnst == s.BeginCnst && EndCnst == s.EndCnst;
            }

            /// <summary>
            /// An inclusive count: 1..10 gives 10 - 1 + 1 = 10, and a dynamic subrange gives 0.
            /// </summary>
            public long Length
            {
                get
                {
                    if (BeginCnst == null && EndCnst == null)
                        return 0;
                    return Convert.ToInt64(EndCnst.Value.Obj) - Convert.ToInt64(BeginCnst.Value.Obj) + 1;
                }
            }

            public bool IsDynamic { get => BeginCnst == null && EndCnst == null; }
        }

        public Subrange subrange { get; }
        /// <summary>
        /// A child shares the parent's Subrange object and defaults to its begin constant, which is
        /// null for a dynamic parent.
        /// </summary>
        public SubrangeType(string name, SubrangeType parent) : base(name, parent)
        {
            subrange = parent.subrange;
            DefaultValue = new Value(this, subrange.BeginCnst);
        }
        /// <summary>
        /// CheckDeclare runs first. Then each bound must lie within intType's MinValue and MaxValue
        /// wherever those are set: over a type whose MaxValue is 127, the range 0..200 fails
        /// because 200 &gt; 127.
        /// </summary>
        public SubrangeType(string name, ElementaryType intType, Subrange subrange) : base(name, intType)
        {
            subrange.CheckDeclare();
            if (intType.MinValue != null && Convert.ToInt64(subrange.BeginCnst.Value.Obj) < intType.MinValue.Value ||
                intType.MaxValue != null && Convert.ToInt64(subrange.BeginCnst.Value.Obj) > intType.MaxValue.Value ||
                intType.MinValue != null && Convert.ToInt64(subrange.EndCnst.Value.Obj) < intType.MinValue.Value ||
                intType.MaxValue != null && Convert.ToInt64(subrange.EndCnst.Value.Obj) > intType.MaxValue.Value)
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalSubrange",
                                               subrange.ToString());
            this.subrange = subrange;
            DefaultValue = new Value(this, subrange.BeginCnst);
        }


        /// <summary>
        /// A value typed as a subrange derived from this one is returned as it is. Otherwise only
        /// values stored as long are range-checked, whatever their integer type; other
        /// representations are returned unchecked.
        /// </summary>
        public override Value CheckValue(Value value)
        {
            if (value.Type != null && value.Type.Is<SubrangeType>() && value.Type.IsDerivedFrom(this))
            {
                return value;
            }
            if (value.Obj is long)
            {
                // The bounds are unboxed as long, so they must be stored as long; with bounds
                // 1..10, the long 11 is rejected and 10 is accepted.
                if ((long)value.Obj > (long)subrange.EndCnst.Value.Obj || (long)value.Obj < (long)subrange.BeginCnst.Value.Obj)
                    throw new IllegalValueOfType(this, value);

            }
            return value;
        }

        public override DataType CreateChild()
        {
            return new SubrangeType(null, this);
        }

        /// <summary>
        /// True for an equal type, for an unnamed subrange target with an equal Subrange, or
        /// through the parent chain, which starts at the integer base type.
        /// </summary>
        public override bool IsDerivedFrom(DataType type)
        {
            if (Equals(this, type)) return true;
            if (type is SubrangeType)
            {
                var sub = (SubrangeType)type;
                if (type.Name == null && Equals(subrange, sub.subrange))
                {
                    return true;
                }
            }
            return Parent != null && Parent.IsDerivedFrom(type);
        }

        /// <summary>
        /// Mirrors IsDerivedFrom, but here the argument is the one that must be unnamed to match by
        /// Subrange.
        /// </summary>
        public override bool IsAssignableFrom(DataType type)
        {
            if (Equals(this, type)) return true;

            if (type is SubrangeType && ((SubrangeType)type).Name == null
                                                        && Equals(subrange, ((SubrangeType)type).subrange))
            {
                return true;
            }
            return Parent != null && Parent.IsAssignableFrom(type);
        }

        /// <summary>
        /// The four code-text methods forward to the printer, fetched from the current translation
        /// settings on each call.
        /// </summary>
        protected override string DeclareType()
        {
            return SubrangeTypePrinter.DeclareType(this);
        }

        protected override string CastExpression(IExpression expression)
        {
            return SubrangeTypePrinter.CastExpression(this, expression);
        }

        protected override string TranslatedType()
        {
            return SubrangeTypePrinter.TranslatedType(this);
        }

        protected override string TranslateValue(object o)
        {
            return SubrangeTypePrinter.TranslateValue(this, o);
        }

        /// <summary>
        /// Shows the parent's name followed by the begin and end constants in parentheses, joined
        /// by "..".
        /// </summary>
        public override string FullTypeName => Parent.Name + " (" + subrange.BeginCnst + ".." + subrange.EndCnst + ")";
    }
}
