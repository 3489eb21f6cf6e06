/*
 * Resolves type names to Type objects. AliasToType knows a fixed set of English and Russian
 * aliases, and StringToType tries those first before falling back to Type.GetType.
 */
using System;

namespace AlvaVio.Library
{
    public class TypeHlp
    {
        public TypeHlp() { }
        //не обрабатывается объект как систем тайп
        public static Type AliasToType(string strType)
        {            
            if (strType == null) return null;
            // Matching ignores case, so "Int" and "INTEGER" both give int; any unknown name gives
            // null.
            switch (strType.ToLower())
            {
                case ("byte"): return typeof(byte);
                case ("short"): return typeof(short);
                case ("ushort"): return typeof(ushort);
                case ("long"): return typeof(long);
                case ("ulong"): return typeof(ulong);
                case ("int"): 
                case ("integer"): return typeof(int);
                case ("uint"): return typeof(uint);
                case ("bool"):
                case ("boolean"): return typeof(bool);
                case ("string"): return typeof(string);
                case ("double"): return typeof(double);
                case ("float"): return typeof(float);
                // по русски
                case ("вещественный"): return typeof(double);
                case ("целый"): return typeof(int);
                case ("беззнаковый целый"):
                case ("беззнаковыйцелый"): return typeof(UInt32);                
                case ("логический"): return typeof(bool);
                case ("строковый"): return typeof(string);               
                case ("время"):
                case ("datetime"): return typeof(System.DateTime);
                default: return null;
            }
        }

        public static Type StringToType(string strType)
        {
            return StringToType(strType, false, true);
        }


        public static Type StringToType(string strType, bool throwOnError, bool ignoreCase)
        {
            // The exact string "Нет" yields null before any lookup takes place.
            if (strType == "Нет") return null;
            Type def = AliasToType(strType);
            if (def != null) return def;
            // With the defaults from the one-argument overload, an unresolved name returns null; a
            // name without an assembly is looked up only in the calling assembly and mscorlib.
            return Type.GetType(strType, throwOnError, ignoreCase);
        }
        
        public static bool IsAnalogType(Type type)
        {
            // Every primitive except bool qualifies, including char and IntPtr; decimal and
            // DateTime are not primitive, so they don't.
            return type.IsPrimitive && type != typeof(bool);
        }
        
    }
}
