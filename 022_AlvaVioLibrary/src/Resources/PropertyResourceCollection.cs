/*
 * Keys each PropertyResource by its Name, which is what GetResource looks up.
 */
namespace AlvaVio.Library.Resources
{
    public class PropertyResourceCollection : IndexedCollection<string, PropertyResource>
    {
        protected override string GetKeyForItem(PropertyResource item)
        {
            return item.Name;
        }
    }
}
