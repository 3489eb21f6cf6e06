/*
 * Wraps an existing type, so CreateDataType derives a child of it and no special construction
 * exists.
 */
using System;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class SimpleSpecification : BaseSpecification
    {
        public SimpleSpecification(IType specification) : base(specification)
        {
        }

        protected override DataType CreateSpecial()
        {
            return null;
        }
    }
}
