/*
 * Models enumerated types whose values come from a list of names; a named type hangs directly
 * under ANY_DERIVED, and an anonymous child shares its parent's element list. CheckValue
 * normalizes a value to the declared spelling, accepting either a name in any letter case or an
 * integer index, which is why integer-derived sources are assignable. Equality and derivation
 * treat two anonymous enums with the same set of elements as matching, and output text comes from
 * the enumerated type printer in the current settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library.Types;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;

namespace TranslatorST.DataTypes
{
    [Serializable]
    public class EnumeratedType : DataType
    {
        #region TypePrinters

        private static IEnumeratedTypePrinter EnumeratedTypePrinter =>
            Settings.GetTranslationSettings.TypePrinters.EnumeratedTypePrinter;

        #endregion

        #region constructors

        /// <summary>
        /// Shares the parent's list object rather than copying it, so the child's elements and its
        /// default, the first element, match the parent's.
        /// </summary>
        public EnumeratedType(string name, EnumeratedType parent) : base(name, parent, null)
        {
            Elements = parent.Elements;
            DefaultValue = new Expression.Value(this, Elements[0]);
        }

        #endregion

        /// <summary>
        /// Every enumerated type reports the same hash of 5, whatever its name or elements.
        /// </summary>
        public override uint TypeHash => 5;

        /// <summary>
        /// Rejects lists whose names differ only in case, such as Red and RED; an empty list passes
        /// that check but then fails at elements[0]. TrimExcess acts on the caller's list, which is
        /// stored as is.
        /// </summary>
        public EnumeratedType(string name, List<string> elements, List<string> displayElements = null)
            : base(name, ElementaryType.ANY_DERIVED, null)
        {
            this.Elements = elements;
            this.DisplayElements = displayElements;
            if (elements.ConvertAll(v => v.ToUpper()).Distinct().Count() != elements.Count)
                throw new SemanticErrorMessage(null, null,
                    "ST.SemanticError.IncorrectSetOfEnumeratedValuesOfType", Name);
            Elements.TrimExcess();
            DefaultValue = new Expression.Value(this, elements[0]);
        }

        /// <summary>
        /// Changes value.Obj in place and returns the same object: with elements Red and Green, the
        /// string "GREEN" becomes "Green", the integer 1 becomes "Green", and -1, 2 or any other
        /// kind of object throws IllegalValueOfType.
        /// </summary>
        public sealed override Expression.Value CheckValue(Expression.Value value)
        {
            var str = value.Obj as String;
            string element;
            if (str == null)
            {
                var obj = value.Obj;
                var typeGroup = ValueTypeHlp.GetGroup(obj.GetType());
                if (typeGroup == ValueTypeGroup.Integer)
                {
                    int num = Convert.ToInt32(obj);

                    if (num < 0 || num >= Elements.Count)
                        throw new IllegalValueOfType(this, value);
                    value.Obj = Elements[num];
                    return (Expression.Value) value;
                }
                throw new IllegalValueOfType(this, value);
            }
            if ((element = Elements.Find(el => String.Equals(el, str, StringComparison.OrdinalIgnoreCase))) == null)
                throw new IllegalValueOfType(this, value);
            value.Obj = element;
            return (Expression.Value) value;
        }
        public List<string> Elements { get; }
        public List<string> DisplayElements { get; }

        #region Equals

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The same runtime type is required; named types are equal when their names match exactly,
        /// and anonymous ones when both have the same count and every element here appears in the
        /// other, in any order.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;
            if (this == obj) return true;
            var type = (DataType) obj;
            if (type.Name == Name && Name != null)
                return true;
            var enumeratedType = (EnumeratedType) type;
            if (enumeratedType.Name == null && Name == null &&
                enumeratedType.Elements.Count == Elements.Count)
            {
                bool all = Elements.All(item => enumeratedType.Elements.Contains(item));
                if (all)
                    return true;
            }

            return false;
        }

        #endregion

        #region IsAssignableFrom

        /// <summary>
        /// Integer-derived sources are accepted beyond the base rules, since CheckValue maps an
        /// integer to the element at that index.
        /// </summary>
        public override bool IsAssignableFrom(DataType type)
        {
            if (base.IsAssignableFrom(type))
                return true;
            if (type.IsDerivedFrom(ElementaryType.ANY_INT))
                return true;
            return false;
        }

        #endregion

        /// <summary>
        /// An anonymous enumerated type with the same elements as this one counts as an ancestor;
        /// otherwise derivation follows the Parent chain.
        /// </summary>
        public override bool IsDerivedFrom(DataType type)
        {
            if (this == type)
                return true;
            if (type.GetType() == GetType())
            {
                var oty = (EnumeratedType) type;
                if (type.Name == null && oty.Elements.Count == Elements.Count)
                {
                    bool all = Elements.All(item => oty.Elements.Contains(item));
                    if (all)
                        return true;
                }
            }

            return Parent != null && Parent.IsDerivedFrom(type);
        }

        protected override string DeclareType()
        {
            return EnumeratedTypePrinter.DeclareType(this);
        }

        protected override string CastExpression(Expression.IExpression expression)
        {
            return EnumeratedTypePrinter.CastExpression(this, expression);
        }

        protected override string TranslatedType()
        {
            return EnumeratedTypePrinter.TranslatedType(this);
        }

        protected override string TranslateValue(object obj)
        {
            return EnumeratedTypePrinter.TranslateValue(this, obj);
        }

        /// <summary>
        /// Children are anonymous and share this type's element list.
        /// </summary>
        public override DataType CreateChild()
        {
            return new EnumeratedType(null, this);
        }
    }
}
