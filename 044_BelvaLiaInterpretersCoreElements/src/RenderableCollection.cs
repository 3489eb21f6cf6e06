using System.Collections.ObjectModel;

namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// Collection of renderable items; an item added to a collection with an owner gets the owner
    /// as its Parent.
    /// </summary>
    public class RenderableCollection<T> : Collection<T> where T : IRenderable
    {
        public RenderableCollection() { }

        public RenderableCollection(IRenderable owner)
        {
            Owner = owner;
        }

        public IRenderable Owner { get; private set; }

        public new virtual void Add(T item)
        {
            base.Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            if (Owner != null && item != null)
                item.Parent = Owner;
            base.InsertItem(index, item);
        }
    }
}
