using System;

namespace SelbeLia.Inheritance
{
    /// <summary>
    /// How a property (a PropID member) takes part in comparing objects: whether it is shown, in
    /// which context, and which converter turns its value into display text. Several attributes may
    /// stand on one member, one per context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true)]
    public class ComparisonAttribute : Attribute
    {
        public ComparisonAttribute()
        {
            Visible = true;
            Context = ComparisonContext.Default;
        }

        public bool Visible { get; set; }

        public ComparisonContext Context { get; set; }

        /// <summary>
        /// A type implementing <see cref="IConverterToDisplayValue"/>; null shows the raw value.
        /// </summary>
        public Type ConverterToDisplayValue { get; set; }
    }
}
