/*
 * A marker attribute with no members or constructor arguments.
 */
using System;

namespace Stimulsoft.Report.WpfDesign
{
    public class EventAttr : Attribute
    {
        public EventAttr() { }
    }
}
