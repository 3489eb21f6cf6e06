using System;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// Keeps an event property out of the events view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Event)]
    public class StiEventHideAttribute : Attribute
    {
    }
}
