/*
 * Field-only attribute that carries a boolean fixed at construction and read back through
 * DefaultValue.
 */
using System;

namespace SelbeLia.Common.Logging
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DefaultValueAttribute : Attribute
    {
        private bool _value;

        public DefaultValueAttribute(bool value)
        {
            _value = value;
        }
        public bool DefaultValue
        {
            get { return _value; }
        }
    }
}
