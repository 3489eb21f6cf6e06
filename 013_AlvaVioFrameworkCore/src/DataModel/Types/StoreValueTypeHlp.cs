/*
 * Maps a .NET type to its StoreValueType: primitives and enums give Numeric, string, DateTime and
 * TimeSpan give String, and null or any other type gives Binary.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Types
{
    public class StoreValueTypeHlp
    {
        /// <summary>
        /// Преобразовать .NET тип в StoreValueType
        /// </summary>
        public static StoreValueType FromType(Type type)
        {
            if (type == null)
                return StoreValueType.Binary;
            else if (type.IsPrimitive || type.IsEnum)
                return StoreValueType.Numeric;
            else if (type == typeof(string) || type == typeof(DateTime) || type == typeof(TimeSpan))
                return StoreValueType.String;
            else
                return StoreValueType.Binary;
        }
    }
}
