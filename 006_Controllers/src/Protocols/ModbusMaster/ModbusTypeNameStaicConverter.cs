/*
 * Converts CLR numeric and boolean types to Modbus type-name strings and back. The forward method
 * covers nine types. The reverse method accepts each of its outputs case-insensitively, plus a few
 * aliases, so every name produced here parses back to the same type.
 */
using System;
using System.Collections.Generic;

namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// Этот класс нужен для перевода из системного в Modbus-совместимый формат
    /// </summary>
    public static class ModbusTypeNameStaicConverter
    {
        /// <summary>
        /// Приводим тип к modbus-совместимому формату
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static  string ToModbusStandardizedTypeNameString(this Type type)
        {
            // Each dictionary action writes into this local, so the lookup below both picks and
            // runs the assignment for the given type.
            string result = "";

            Dictionary<Type, Action> keyValuePairs = new Dictionary<Type, Action>()
            {
                {typeof(bool), ()=>{ result = "Boolean";} },
                {typeof(ushort), ()=>{ result = "UInt16";} },
                {typeof(uint), ()=>{ result = "UInt32";} },
                {typeof(ulong), ()=>{ result = "UInt64";} },
                {typeof(short), ()=>{ result = "Int16";} },
                {typeof(int), ()=>{ result = "Int32";} },
                {typeof(long), ()=>{ result = "Int64";} },
                {typeof(float), ()=>{ result = "Float32";} },
                {typeof(double), ()=>{ result = "Float64";} }
            };

            // A type not among the nine keys, such as byte or decimal, makes the indexer throw
            // KeyNotFoundException, and a null type also throws from the dictionary lookup.
            keyValuePairs[type]();

            return result;
        }

        /// <summary>
        /// Конвертирует modbusTypeName в тип System.Type
        /// </summary>
        /// <param name="modbusTypeName"></param>
        /// <returns></returns>
        public static Type FromModbusStandardizedTypeNameString(string modbusTypeName)
        {
            // Lower-casing first makes matching case-insensitive, so "Float32" and "FLOAT32" both
            // give float. A null name throws here because ToLower is called on it.
            switch (modbusTypeName.ToLower())
            {
                case "boolean":
                    return typeof(bool);

                case "bool":
                    return typeof(bool);

                case "int":
                    return typeof(int);

                case "integer":
                    return typeof(int);


                case "uint16":
                    return typeof(ushort);

                case "uint32":
                    return typeof(uint);

                case "uint64":
                    return typeof(ulong);

                case "int16":
                    return typeof(Int16);

                case "int32":
                    return typeof(Int32);

                case "int64":
                    return typeof(Int64);

                case "float32":
                    return typeof(float);

                case "float":
                    return typeof(float);

                case "float64":
                    return typeof(double);

                case "double":
                    return typeof(double);


                // Unknown names return null instead of throwing, unlike the forward conversion.
                default:
                    return null;
            }
        }
    }


}
