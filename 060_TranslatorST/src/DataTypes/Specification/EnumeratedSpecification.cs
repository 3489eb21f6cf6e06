/*
 * Builds an enumerated type when the base finds no type to derive from; the wrapped object is then
 * an object array whose first item is the list of value names.
 */
using System;
using System.Collections.Generic;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class EnumeratedSpecification : BaseSpecification
    {
        public EnumeratedSpecification(object obj) : base(obj)
        {
        }

        protected override DataType CreateSpecial()
        {
            if (Obj is object[])
            {
                var list = (List<string>) ((object[]) Obj)[0];
                return new EnumeratedType(null, list);
            }
            return null;
        }
    }
}
