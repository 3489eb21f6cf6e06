/*
 * Converts between .NET types and TREI5B05ValueType in both directions. bool, int, float and long
 * each map to one enum value and back, so these four round-trip unchanged.
 */
using System;

namespace Controllers.Protocols.TREI5B05
{
	public class TREI5B05ValueTypeConvertor
	{
		public static TREI5B05ValueType FromType(Type type)
		{
			if (type == typeof(bool))
				return TREI5B05ValueType.Логический;
			if (type == typeof(int))
				return TREI5B05ValueType.Целый;
			if (type == typeof(float))
				return TREI5B05ValueType.Вещественный;
			if (type == typeof(long))
				return TREI5B05ValueType.Таймерный;
			// Any other type, such as double, is rejected with an ArgumentException naming the
			// type.
			throw new ArgumentException("Тип " + type.FullName + " не поддерживается");
		}

		public static Type ToType(TREI5B05ValueType type)
		{
			switch (type)
			{
				case TREI5B05ValueType.Логический: return typeof (bool);
				case TREI5B05ValueType.Целый: return typeof (int);
				case TREI5B05ValueType.Вещественный: return typeof (float);
				case TREI5B05ValueType.Таймерный: return typeof(long);
			}
			// An enum value outside the four cases throws a plain Exception.
			throw new Exception("MSPinTypeToType не конвертирует " + type);
		}
	}
}
