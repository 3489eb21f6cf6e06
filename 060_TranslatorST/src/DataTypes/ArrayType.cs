/*
 * Describes an ST array type as a list of subranges plus an element type, and converts literal
 * values into flat, fully sized element lists. The full constructor checks each subrange,
 * multiplies their lengths into the element count and builds a default value of that many element
 * defaults. CheckValue flattens nested list literals and pads them to the same count with element
 * defaults. Equality and derivation treat two unnamed arrays as the same when their element types
 * and subranges match pair by pair. Text output for declarations, casts and values is handed to
 * the array printer taken from the translation settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TranslatorST.Scanner;
using TranslatorST.Expression;
using TranslatorST.Errors;
using TranslatorST.DataTypes.TypePrinters;

using Newtonsoft.Json;

namespace TranslatorST.DataTypes
{
    /// <summary>
    /// Массив ST
    /// </summary>
    [System.Serializable]
    public class ArrayType : DataType
    {
        
        /// <summary>
        /// One entry per dimension, in declaration order; the product of their Length values is the
        /// flat element count used for defaults and for value checks.
        /// </summary>
        public readonly List<SubrangeType.Subrange> subranges;

        /// <summary>
        /// Read from the settings on every access, so a printer swapped in the settings is used
        /// from the next call on.
        /// </summary>
        private static IArrayTypePrinter ArrayTypePrinter => Settings.GetTranslationSettings.TypePrinters.ArrayTypePrinter;

        /// <summary>
        /// Child constructor: shares the parent's subranges list and element type rather than
        /// copying them, and sets no default value of its own here.
        /// </summary>
        public ArrayType(string name, ArrayType parent) : base(name, parent, null)
        {
            subranges = parent.subranges;
            TypeOfElements = parent.TypeOfElements;
        }

        /// <summary>
        /// An explicit array is recorded as derived from ANY_DERIVED, which FullTypeName uses to
        /// tell it apart from a child of a named type.
        /// </summary>
        public ArrayType(string name, DataType typeOfElements, List<SubrangeType.Subrange> subranges) : base(name, ElementaryType.ANY_DERIVED)
        {
            this.TypeOfElements = typeOfElements;
            this.subranges = subranges;

            // Создание массива значений по умолчанию для определения таких не определенных явно элементов
            this.subranges.ForEach(s => { s.CheckDeclare(); });
            var defaultValueEl = new List<Value>();
            // For example, two subranges whose Length values are 3 and 2 give 6, so the default
            // value holds six copies of the element default.
            long length = this.subranges.Aggregate(1L, (current, subrange) => current * subrange.Length);
            for (int i = 0; i < length; i++)
            {
                defaultValueEl.Add(TypeOfElements.DefaultValue);
            }
            DefaultValue = new Value(this, defaultValueEl);
        }

        /// <summary>
        /// True as soon as any one dimension is dynamic.
        /// </summary>
        public bool IsDynamic => this.subranges.Any(subrange => subrange.IsDynamic);

        #region "Значения"

        /// <summary>
        /// A typed value passes unchanged only if its type accepts this array type, and otherwise
        /// throws. An untyped value must be a list, which is flattened, padded with nulls to the
        /// element count, and then each element is checked by the element type, with nulls becoming
        /// the element default.
        /// </summary>
        public override Value CheckValue(Value value)
        {
            if (value.Type != null)
            {
                if (value.Type.IsAssignableFrom(this))
                    return value;
                throw new IllegalValueOfType(this, value);
            }
            else
            {
                if (!(value.Obj is List<Value>))
                    throw new IllegalValueOfType(this, value);

                long length = subranges.Aggregate(1L, (current, subrange) => current * subrange.Length);

                var extractedItems = new List<Value>();
                DeepExtract((List<Value>)value.Obj, extractedItems);

                // For example, with a count of 4 and the literal [[1, 2], [3]], flattening gives
                // 1, 2, 3 and padding adds one null, which becomes the element default.
                PadNulls(length, extractedItems);

                return new Value(this, extractedItems.ConvertAll(item => item == null ? this.TypeOfElements.DefaultValue : this.TypeOfElements.CheckValue(item)).ToList());
            }
        }

        /// <summary>
        /// Appends nulls until the list holds l items, and leaves a list of l or more items as it
        /// is.
        /// </summary>
        private static void PadNulls(long l, List<Value> list)
        {
            int cur = list.Count;
            for (int i = cur; i < l; i++)
            {
                list.Add(null);
            }
        }

        /// <summary>
        /// Whether to recurse is judged from the first element alone: if it holds a list, every
        /// element is recursed into, and otherwise the whole level is added as leaf values.
        /// </summary>
        private static void DeepExtract(List<Value> arr, List<Value> items)
        {
            if (arr[0].Obj is List<Value>)
            {
                foreach (var el in arr)
                {
                    DeepExtract((List<Value>)el.Obj, items);
                }
            }
            else
            {
                items.AddRange(arr);
            }
        }

        [JsonIgnore]
        public DataType TypeOfElements { get; }
        public string TypeOfElementsName => TypeOfElements?.FullTypeName;

        #endregion

        #region "Отображение"

        /// <summary>
        /// A named type prints just its name, and an unnamed one prints its full declaration with
        /// comma-separated subranges.
        /// </summary>
        public override string ToString()
        {
            if (Name != null) // Если есть имя, пришли снаружи, отобразим его
                return Name;
            string result = "ARRAY [";
            foreach (SubrangeType.Subrange subrange in subranges)
            {
                if (subranges.IndexOf(subrange) != 0)
                    result += ", ";
                result += subrange;
            }
            return result + "] OF " + TypeOfElementsName;
        }

        /// <summary>
        /// The child has no name and shares this array's dimensions and element type.
        /// </summary>
        public override DataType CreateChild()
        {
            return new ArrayType(null, this);
        }

        protected override string DeclareType()
        {
            return ArrayTypePrinter.DeclareType(this);
        }

        protected override string CastExpression(IExpression expression)
        {
            return ArrayTypePrinter.CastExpression(this, expression);
        }

        protected override string TranslatedType()
        {
            return ArrayTypePrinter.TranslatedType(this);
        }

        protected override string TranslateValue(object o)
        {
            return ArrayTypePrinter.TranslateValue(this, o);
        }
        #endregion


        /// <summary>
        /// Children of a named array report the parent's name; only arrays built with the full
        /// constructor, whose parent is ANY_DERIVED, spell out the ARRAY declaration.
        /// </summary>
        public override string FullTypeName
        {
            get
            {
                string result;
                if (!Equals(Parent, ElementaryType.ANY_DERIVED))
                    result = Parent.Name;
                else
                {
                    result = "ARRAY [";
                    foreach (SubrangeType.Subrange subrange in subranges)
                    {
                        if (subranges.IndexOf(subrange) != 0)
                            result += ", ";
                        result += subrange;
                    }
                    result += "] OF " + TypeOfElementsName;
                }
                return result;
            }
        }

        /// <summary>
        /// Arrays are equal if they are the same object or share a non-null name; two unnamed
        /// arrays are equal when their element types compare equal with == and their subranges
        /// match by Equals at each position.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            DataType dt = (DataType)obj;
            if (dt.Name == Name && Name != null)
                return true;
            ArrayType aT = (ArrayType)obj;
            return aT.Name == null && Name == null &&
                aT.TypeOfElements == TypeOfElements && subranges.Count == aT.subranges.Count &&
                !subranges.Where((t, i) => !Equals(t, aT.subranges[i])).Any();
        }

        /// <summary>
        /// An exact match or a structural match with an unnamed array counts; otherwise the check
        /// walks up the parent chain.
        /// </summary>
        public override bool IsDerivedFrom(DataType type)
        {
            if (this == type)
                return true;
            if (type.GetType() == GetType())
            {
                ArrayType aT = (ArrayType)type;
                if (type.Name == null && aT.TypeOfElements == TypeOfElements && subranges.Count == aT.subranges.Count &&
                !subranges.Where((t, i) => !Equals(t, aT.subranges[i])).Any())
                    return true;
            }
            return Parent != null && Parent.IsDerivedFrom(type);
        }

        public override int GetHashCode()
        {
            int result = base.GetHashCode();
            // Uses the list's own hash rather than a hash of its subranges, and mixes with 397 as
            // each field is added.
            result = (result * 397) ^ (subranges != null ? subranges.GetHashCode() : 0);
            result = (result * 397) ^ (TypeOfElements != null ? TypeOfElements.GetHashCode() : 0);
            return result;
        }
    }
}
