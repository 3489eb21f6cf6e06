/*
 * Builds a subrange type either as a child sharing an existing subrange type's bounds or, from an
 * object array, over the integer type at index 0 with the Subrange at index 1.
 */
using System;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class SubrangeSpecification : BaseSpecification
    {
        public SubrangeSpecification(object objs) : base(objs)
        {
        }

        protected override DataType CreateSpecial()
        {
            var type = Obj as IType;
            if (type == null || !type.Is<SubrangeType>())
            {
                var objs = (object[]) Obj;
                return new SubrangeType(null, (ElementaryType) objs[0], (SubrangeType.Subrange) objs[1]);
            }
            return new SubrangeType(null, type.As<SubrangeType>());
        }
    }
}
