/*
 * Represents a type built on a parent type, which defers assignability to its elementary ancestor
 * and its printing to the simple type printer in the current settings.
 */
using System;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Errors;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes
{
    [Serializable]
    public class SimpleType : DataType
    {
		#region TypePrinters

		private static ISimpleTypePrinter SimpleTypePrinter => Settings.GetTranslationSettings.TypePrinters.SimpleTypePrinter;

		#endregion

        public SimpleType(string name, DataType parent) : base(name, parent, null)
        {
        }

        /// <summary>
        /// Only typed values are accepted: an untyped value throws MyBags, and a typed one must
        /// pass the elementary ancestor's assignability rules.
        /// </summary>
        public override Value CheckValue(Value value)
        {
            if (value.Type == null)
                throw new MyBags("Simple type:CheckType");
            if (!this.IsAssignableFrom(value.Type))
                throw new IllegalValueOfType(this, value);
            return value;
        }

        public override bool IsAssignableFrom(DataType type)
        {
            return ElementaryParent.IsAssignableFrom(type);
        }

		protected override string DeclareType()
		{
			return SimpleTypePrinter.DeclareType(this);
		}

		protected override string CastExpression(IExpression expression)
		{
			return SimpleTypePrinter.CastExpression(this, expression);
		}

		protected override string TranslatedType()
		{
			return SimpleTypePrinter.TranslatedType(this);
		}

		protected override string TranslateValue(object o)
		{
			return SimpleTypePrinter.TranslateValue(this, o);
		}

		/// <summary>
		/// Children are anonymous SimpleTypes with this type as their parent.
		/// </summary>
		public override DataType CreateChild()
        {
            return new SimpleType(null, this);
        }
    }
}
