using System;

namespace AlvaVio.Framework.UI.Annotations
{
    /// <summary>
    /// Indicates the value of a regular string literal specifies a location/file path precedes requested
    /// to Razor parse engine.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorImportNamespaceAttribute : Attribute
    {
        /// <summary>
        /// The attribute may be applied several times to one assembly, one instance per namespace
        /// name.
        /// </summary>
        public RazorImportNamespaceAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets value of the namespace.
        /// </summary>
        public string Name { get; private set; }
    }
}
