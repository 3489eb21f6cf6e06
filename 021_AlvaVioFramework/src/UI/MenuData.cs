using System;

namespace AlvaVio.Framework.UI
{
    /// <summary>
    /// Пункт меню: имя и действие, выполняемое при выборе (MenuDataToMenuItems)
    /// </summary>
    public class MenuData
    {
        public string Name { get; set; }

        public Action Method { get; set; }
    }
}
