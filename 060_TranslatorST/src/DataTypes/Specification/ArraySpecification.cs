/*
 * Builds an array data type when the base class finds no existing type to derive from; then the
 * subranges sit at index 0 and the element type at index 1.
 */
using System;
using System.Collections.Generic;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class ArraySpecification : BaseSpecification
    {
        public ArraySpecification(object obj) : base(obj)
        {
        }

        protected override DataType CreateSpecial()
        {
            if (Obj is object[])
            {
                var objs = (object[]) Obj;
                var typ = ((IType) objs[1]).As<DataType>();
                // A null result when the element type is not a DataType.
                if (typ == null)
                    return null;
                return new ArrayType(null, typ, (List<SubrangeType.Subrange>) objs[0]);
            }
            return null;
        }
    }
}
