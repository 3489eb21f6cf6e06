/*
 * Lets a control class declare its ControlOptions through an attribute, which GetOptions reads
 * back from any control instance, falling back to ControlOptions.Nothing when the class has none.
 */
using System;
using System.Reflection;

namespace SelbeLia.GUI
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ControlOptionsAttribute: Attribute
    {
        private ControlOptions _options;

        public ControlOptionsAttribute(ControlOptions options)
        {
            _options = options;
        }

        public ControlOptions Options
        {
            get { return _options; }
        }

        public static ControlOptions GetOptions(object control)
        {
            // inherit is true, so a subclass without its own attribute takes its base class's
            // options; a null control throws at GetType.
            var att = (ControlOptionsAttribute)
                    Attribute.GetCustomAttribute(control.GetType(), typeof(ControlOptionsAttribute), true);
            if (att == null)
                return ControlOptions.Nothing;
            return att.Options;
        }
    }
}
