/*
 * A RenderableCollection of IElement, owned by the element passed in.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ElementCollection : RenderableCollection<IElement>
    {
        public ElementCollection(IElement owner) : base(owner) { }
    }
}
