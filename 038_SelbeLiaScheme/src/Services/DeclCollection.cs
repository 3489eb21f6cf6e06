/*
 * Keyed collection of Decl items that uses each declaration's Name as its key.
 */
namespace SelbeLia.Scheme.Services
{
    public class DeclCollection : AlvaVio.Library.IndexedCollection<string, SelbeLia.Scheme.Services.Decl>
    {
        protected override string GetKeyForItem(SelbeLia.Scheme.Services.Decl item)
        {
            return item.Name;
        }
    }
}
