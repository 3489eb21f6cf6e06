using System;
using System.ComponentModel;

namespace AlvaVio.Library
{
    /// <summary>
    /// Отображаемое имя свойства, класса или поля перечисления (DisplayNameAttribute годится только
    /// для свойств и классов). UnsetDisplayName - имя снятого флага для двухпозиционных флагов.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class MyDisplayNameAttribute : DisplayNameAttribute
    {
        public MyDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        public string UnsetDisplayName { get; set; }
    }
}
