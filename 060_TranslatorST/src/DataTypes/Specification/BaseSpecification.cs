/*
 * Shared base for specifications that wrap one parsed object. If that object is an IType, a child
 * type is derived from it; otherwise the subclass's CreateSpecial builds a new type. TryGetType
 * returns a type only when the object is an ITypeBuilder. The ISpecInit view falls back to
 * CreateDataType and carries no initial value.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes.Specification
{
    [Serializable]
    public abstract class BaseSpecification : ISpecification, ISpecInit
    {
        protected internal object Obj;

        protected abstract DataType CreateSpecial();

        protected BaseSpecification(object o)
        {
            Obj = o;
        }

        public DataType CreateDataType()
        {
            var t = Obj as IType;
            return t != null ? t.CreateChild() : CreateSpecial();
        }

        public IType TryGetType()
        {
            var typeBuilder = Obj as ITypeBuilder;
            return typeBuilder == null ? null : typeBuilder.CreateType();
        }

        IType ISpecInit.Create()
        {
            return CreateDataType();
        }

        KeyValuePair<IType, Value> ISpecInit.TryGetTypeAndInit()
        {
            var type = TryGetType() ?? CreateDataType();
            return new KeyValuePair<IType, Value>(type, null);
        }
    }
}
