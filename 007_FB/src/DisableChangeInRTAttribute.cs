using System;

namespace FB
{
    /// <summary>
    /// Свойство, которое можно изменить только в режиме проектирования
    /// (в режиме исполнения оно показывается только для чтения, см. NotChangeableInRTPropertyDescriptor).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisableChangeInRTAttribute : Attribute
    {
    }
}
