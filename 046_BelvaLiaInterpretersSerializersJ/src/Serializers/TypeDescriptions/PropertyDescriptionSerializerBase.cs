/*
 * Subclasses implement SerializeInternal, and callers use the public Serialize, which simply
 * forwards the description to it.
 */
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions
{
    public abstract class PropertyDescriptionSerializerBase
    {
        protected abstract object SerializeInternal(IPropertyDescription type);

        public object Serialize(Interpreters.Core.Elements.Base.IPropertyDescription type)
        {
            return this.SerializeInternal(type);
        }
    }
}
