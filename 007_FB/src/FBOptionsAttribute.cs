/*
 * Class-level attribute that attaches one FBOptions value to a type, read back through the
 * read-only Options property.
 */
using System;

namespace FB
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FBOptionsAttribute : Attribute
    {
        private FBOptions _options;
        public FBOptionsAttribute(FBOptions options)
        {
            _options = options;
        }
        public FBOptions Options
        {
            get { return _options; }
        }
    }
}
