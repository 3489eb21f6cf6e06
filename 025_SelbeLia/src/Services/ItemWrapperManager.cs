using System.Collections.Generic;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.Services
{
    /// <summary>
    /// Keeps one wrapper (ITreeObjectHlp) per tree object: the wrapper is stored in the tree
    /// object's ItemWrapper, so the runtime hands it back with the object, and listed here so that
    /// ResetAll can drop every wrapper at once (a new runtime, a new project).
    /// </summary>
    public class ItemWrapperManager
    {
        private static readonly ItemWrapperManager _instance = new ItemWrapperManager();
        private readonly object _lock = new object();
        private readonly List<ITreeObject> _wrapped = new List<ITreeObject>();

        /// <summary>
        /// Whether wrappers build their paths from the root of the tree; a host without the
        /// whole tree (the web client) turns it off.
        /// </summary>
        public static bool CreatesPathsFromRoot = true;

        public static ItemWrapperManager Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
            ResetAll();
        }

        public ITreeObjectHlp GetItem(ITreeObject treeObject)
        {
            return treeObject.ItemWrapper as ITreeObjectHlp;
        }

        /// <summary>
        /// Registers the wrapper unless the object already has one; returns the one in force.
        /// </summary>
        public ITreeObjectHlp AddOrGetItem(ITreeObject treeObject, ITreeObjectHlp hlpObject)
        {
            lock (_lock)
            {
                var existing = GetItem(treeObject);
                if (existing != null)
                    return existing;
                treeObject.ItemWrapper = hlpObject;
                _wrapped.Add(treeObject);
                return hlpObject;
            }
        }

        public void ResetAll()
        {
            lock (_lock)
            {
                foreach (var treeObject in _wrapped)
                    treeObject.ItemWrapper = null;
                _wrapped.Clear();
            }
        }
    }
}
