using System;

namespace SelbeLia.Common.PropPage
{
    /// <summary>
    /// Name of a property page and its flags as one space-separated string (for example
    /// "NoDesign Local YesSave"); the page hands the flags to the frame as its doc string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PropPageAttribute : Attribute
    {
        public PropPageAttribute(string name)
            : this(name, string.Empty)
        {
        }

        public PropPageAttribute(string name, string flags)
        {
            Name = name;
            Flags = flags ?? string.Empty;
        }

        public string Name { get; private set; }

        public string Flags { get; private set; }

        public bool HasFlag(string flag)
        {
            return Array.IndexOf(Flags.Split(' '), flag) >= 0;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
