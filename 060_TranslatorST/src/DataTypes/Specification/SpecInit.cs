/*
 * Pairs a type specification with an optional initial value. Create builds a fresh data type and
 * installs the value as its default. TryGetTypeAndInit prefers a type the specification already
 * has over creating one.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class SpecInit : ISpecInit
    {
        private readonly Value init;

        private readonly ISpecification spec;

        public SpecInit(ISpecification spec, Value init)
        {
            this.spec = spec;
            this.init = init;
        }

        public IType Create()
        {
            var createdType = spec.CreateDataType();
            if (init != null)
                createdType.SetDefaultValue(init);
            return createdType;
        }

        public KeyValuePair<IType, Value> TryGetTypeAndInit()
        {
            var type = spec.TryGetType() ?? spec.CreateDataType();
            // CheckValue may throw or return a converted value, and the checked value is what is
            // returned; a null init stays null.
            var checkInit = init == null ? null : type.CheckValue(init);
            return new KeyValuePair<IType, Value>(type, checkInit);
        }
    }
}
