using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Melnovio.Controls
{

    public class SharedResourceDictionary : ResourceDictionary
    {
        // Maintains shared resources in the AppDomain. Does not allow duplicate
        // resources. Uses a static Dictionary<Uri, WeakReference>
        // object that holds the URI of the source file of the resource dictionary
        // and a weak reference to the actual ResourceDictionary object.
        [ThreadStatic]
        private static Dictionary<Uri, WeakReference> SharedResources = new Dictionary<Uri, WeakReference>();

        private Uri _Source;

        public Uri Source
        {
            get
            {
                return _Source;
            }
            set
            {
                _Source = value;

                // The source file of the resource dictionary is the Uri
                // that we use as a key into our shared resource dictionary.
                WeakReference resourceDictionary = null;

                if (SharedResources == null)
                {
                    SharedResources = new Dictionary<Uri, WeakReference>();
                }

                // A null Source throws here, because Dictionary keys cannot be null.
                SharedResources.TryGetValue(_Source, out resourceDictionary);

                // A live cached dictionary is merged instead of being loaded again, so a Uri is
                // parsed once while any instance of it survives.
                if (resourceDictionary != null && resourceDictionary.IsAlive)
                {
                    MergedDictionaries.Add((ResourceDictionary)resourceDictionary.Target);

                }
                else
                {
                    // Only the first instance for a Uri loads the file and becomes the cached
                    // entry.
                    base.Source = _Source;
                    SharedResources[_Source] = new WeakReference(this);
                }

                // Entries whose dictionaries were collected are removed on every assignment.
                foreach (var key in SharedResources.Where(x => x.Value.IsAlive == false).Select(x => x.Key).ToArray())
                {
                    SharedResources.Remove(key);
                }
            }
        }
    }
}
