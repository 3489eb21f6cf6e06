/*
 * Dialog contract for editing a string-to-string dictionary; the edited result comes back through
 * newSource.
 */
using System.Collections.Generic;

namespace AlvaVio.Library.DictionaryEditor
{
    public interface IDictionaryEditor
    {
        bool? ShowDialog(Dictionary<string,string> source, bool isCanChange, out Dictionary<string, string> newSource);
    }
}
