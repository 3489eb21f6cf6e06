/*
 * Describes a string type built on an elementary base type, with an optional length constant. The
 * length is validated only when a sized type is actually built.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class StringSpecification : ISpecification, ISpecInit
    {
        public ElementaryType Parent;

        public Constant Length;

        public StringSpecification(ElementaryType parent, Constant length)
        {
            Parent = parent;
            Length = length;
        }

        /// <summary>
        /// Without a length, an unsized string type over Parent is made. Otherwise the length
        /// expression must type-check as an integer and must not be negative, else a
        /// SemanticErrorMessage is thrown. For example, length 10 gives a string type of length 10.
        /// </summary>
        public DataType CreateDataType()
        {
            if (Length == null)
            {
                return new StringType(null, Parent);
            }
            if (!Length.CheckOp().IsDerivedFrom(ElementaryType.ANY_INT))
            {
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.ExpectedExpressionOfType",
                                               Length.ToString(), ElementaryType.ANY_INT.ToString());
            }
            // The unboxing requires the constant's value to be stored as a long. A length of 0
            // passes; only negative lengths are rejected.
            if ((long)Length.Value.Obj < 0)
            {
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.StringSpecification.LenghtHaveToBePossitive",
                                               Length.Value.Obj.ToString());
            }
            return new StringType(null, Parent, Convert.ToInt64(Length.Value.Obj));
        }

        public IType TryGetType()
        {
            // With no length, the base type itself is returned and no new type object is created;
            // with a length, the checks in CreateDataType run.
            return Length == null ? Parent : CreateDataType();
        }

        IType ISpecInit.Create()
        {
            return CreateDataType();
        }

        /// <summary>
        /// The result is the type with the declared length, if any, and the base type's default value.
        /// </summary>
        KeyValuePair<IType, Value> ISpecInit.TryGetTypeAndInit()
        {
            return new KeyValuePair<IType, Value>(TryGetType(), Parent.DefaultValue);
        }
    }
}
