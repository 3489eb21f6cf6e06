using System;

namespace SelbeLia.Resources.Localization
{
    /// <summary>
    /// The converter for the enum type T, for use in a TypeConverter attribute.
    /// </summary>
    public class SelbeLiaLocalizedResourcesEnumConverter<T> : SelbeLiaLocalizedResourcesEnumConverter
    {
        public SelbeLiaLocalizedResourcesEnumConverter()
            : base(typeof(T))
        {
        }
    }
}
