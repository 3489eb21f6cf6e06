using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.SelbeLia.Common;
using System;

namespace SelbeLia.View.Helpers
{
    /// <summary>
    /// Класс методов расширений для ItemInstance
    /// </summary>
    public static class ItemInstanceHelper
    {

        /// <summary>
        /// Получить путь объекта относительно родителя, который является объектом или контроллером
        /// </summary>
        public static string GetPathFromObjectOrController(this ItemInstance source)
        {
            // Falls back to the display name when no object, tag or controller ancestor exists.
            var name = source.DisplayName;
            // An object or tag ancestor is preferred; a controller is searched only when none is
            // found.
            var parent = source.FindParent(SelbeLiaTypes.ObjectOrTagBase, false) ??
                         source.FindParent(SelbeLiaTypes.Controller, false);

            if (parent != null)
            {
                // Only the leading parent prefix is stripped;
                // e.g. "Plant.Pump1.Speed" under "Plant" gives "Pump1.Speed".
                var prefix = parent.FullName + ".";
                name = source.FullName.StartsWith(prefix, StringComparison.Ordinal)
                    ? source.FullName.Substring(prefix.Length)
                    : source.FullName;
            }
           
            return name;
        }
    }
}
