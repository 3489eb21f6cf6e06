/*
 * Wraps another ISpecInit with an optional initial value, so initialisers can nest. Create builds
 * the inner type and sets the value as its default.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public class SpecInitBase : ISpecInit
    {
        private readonly Value init;

        private readonly ISpecInit spec;

        public SpecInitBase(ISpecInit spec, Value init)
        {
            this.spec = spec;
            this.init = init;
        }

        public IType Create()
        {
            var createdType = spec.Create();
            if (init != null)
                createdType.SetDefaultValue(init);
            return createdType;
        }

        public KeyValuePair<IType, Value> TryGetTypeAndInit()
        {
            var typeAndInit = spec.TryGetTypeAndInit();
            // A null inner type falls back to creating one. The inner pair's value is not used:
            // only this level's init, checked against the type, is returned.
            var type        = typeAndInit.Key ?? spec.Create();
            var checkInit   = init == null ? null : type.CheckValue(init);
            return new KeyValuePair<IType, Value>(type, checkInit);
        }
    }
}
