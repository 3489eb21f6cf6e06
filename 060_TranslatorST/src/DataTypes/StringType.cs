/*
 * Describes a named or anonymous string type built on an elementary string base, with an optional
 * length. Children copy the parent's length. Declarations, casts, type names and literal values
 * are all rendered by the string printer taken from the current translation settings. Equality and
 * derivation rely on the base type and the length, so lengths compare across anonymous types of
 * the same base.
 */
using System;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes
{
    [Serializable]
    public class StringType : DataType
    {
        /// <summary>
        /// Read from the settings on every access, so a printer swapped in the settings takes
        /// effect for later calls.
        /// </summary>
        private static IStringTypePrinter StringTypePrinter => Settings.GetTranslationSettings.TypePrinters.StringTypePrinter;

        public long Length { get; }

        public StringType(string name, ElementaryType strOrWstr, long length)
            : base(name, strOrWstr)
        {
            Length = length;
        }

        /// <summary>
        /// Sets the length to 0.
        /// </summary>
        public StringType(string name, ElementaryType strOrWstr)
            : this(name, strOrWstr, 0)
        {
        }

        /// <summary>
        /// The child copies the parent's length and has the parent as its base.
        /// </summary>
        public StringType(string name, StringType parent)
            : base(name, parent)
        {
            Length = parent.Length;
        }

        public override uint TypeHash => 0x4;

        public override DataType CreateChild()
        {
            // The anonymous child keeps this type's length.
            return new StringType(null, this);
        }

        /// <summary>
        /// A value with no type is accepted as is. Otherwise its type must be assignable from the
        /// base type; the length is not checked here.
        /// </summary>
        public override Value CheckValue(Value value)
        {
            if (value.Type != null && !value.Type.IsAssignableFrom(Parent))
            {
                throw new IllegalValueOfType(this, value);
            }

            return value;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected override string DeclareType()
        {
            return StringTypePrinter.DeclareType(this);
        }

        protected override string CastExpression(Expression.IExpression expression)
        {
            return StringTypePrinter.CastExpression(this, expression);
        }

        protected override string TranslatedType()
        {
            return StringTypePrinter.TranslatedType(this);
        }

        protected override string TranslateValue(object o)
        {
            return StringTypePrinter.TranslateValue(this, o);
        }

        public override string FullTypeName
        {
            get
            {
                // The base name followed by the length in brackets, so a length of 10 yields the
                // base name plus "[10]". A length of -1 leaves the bracket off.
                var name = Parent.Name;
                if (Length != -1)
                    name += "[" + Length + "]";
                return name;
            }
        }

        /// <summary>
        /// Two unnamed strings of the same base are equal only when their lengths are equal, so
        /// STRING[10] equals STRING[10] but not STRING[20].
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is StringType))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            var castedObj = (DataType)obj;

            // совпадение имен
            if (castedObj.Name == Name && Name != null)
            {
                return true;
            }

            var castedStr = (StringType)castedObj;
            if (castedStr.Name == null && Name == null &&
                Parent == castedStr.Parent && Length == castedStr.Length)
            {
                return true;
            }

            return false;
        }

        public override bool IsDerivedFrom(DataType type)
        {
            // Any type is derived from itself.
            if (type == (DataType)this)
            {
                return true;
            }
            if (type.GetType() == GetType())
            {
                var castedType = (StringType)type;
                // An anonymous string type of the same base with a greater length counts as a
                // base. STRING[10] derives from STRING[20], since 10 < 20, but not the other way
                // round.
                if (type.Name == null && Parent == castedType.Parent && Length < castedType.Length)
                {
                    return true;
                }
            }

            // Otherwise the question passes up the parent chain.
            return Parent != null && Parent.IsDerivedFrom(type);
        }
    }
}
