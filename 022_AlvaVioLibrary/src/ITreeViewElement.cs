/*
 * Tree view element with a name, a mutable list of children and a key object.
 */
using System.Collections.Generic;

namespace AlvaVio.Library
{
    public interface ITreeViewElement
    {
        string Name { get; }
        List<ITreeViewElement> Childs { get; }
        object GetKey();
    }
}
