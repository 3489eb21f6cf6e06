using System;
using System.Collections;

namespace AlvaVio.Library
{
	public class CRC
	{
		/// <summary>
		/// Расчет контрольной суммы
		/// </summary>
		/// <param name="message">Массив байтов, для которого 
		/// производится расчет контрольной суммы</param>
		/// <returns>Контрольная сумма 16-бит</returns>
		public static ushort Calculate(byte[] message)
		{
			// Starts from 0xFFFF and shifts out the least significant bit first, using 0xA001, the
			// bit-reversed form of polynomial 0x8005. An empty message returns 0xFFFF.
			uint crc = 0xFFFF;
			uint poly = 0x0001;
			uint pattern = 0xA001;

			foreach (uint b in message)
			{
				uint top = crc & 0xFF;
				byte next = (byte)(top ^ b);
				// Replacing the low byte with (low byte XOR b) is the same as crc ^= b, because b
				// never exceeds 0xFF.
				crc = (crc & 0xFFFFFF00) + next;

				for (uint i = 0; i < 8; ++i)
				{
					bool overflow = ((crc & poly) == 1);
					crc >>= 1;
					if (overflow)
					{
						crc ^= pattern;
					}
				}
			}

			return ((ushort)crc);
		}
		/// <summary>
		/// Expects the checksum in the last two bytes, low byte first, as BitConverter reads them
		/// on little-endian hosts. The two-byte message FF FF passes, because an empty body gives
		/// 0xFFFF.
		/// </summary>
		public static bool CheckCrc(byte[] message)
		{
			int bytes = message.Length - 2;      // вычисляем размер массива без crc
			if (bytes < 0)                       // если длина получилась меньше 0, значит исходный массив меньше 2 байт - не может содержать crc
			{
				return false;
			}

			ArrayList ar = new ArrayList(message);   // скопируем все в коллекцию
			byte[] mes = new byte[bytes];            // массив для сообщения без crc

			ar.CopyTo(0, mes, 0, bytes);             // сохраняем сообщение без crc

			// для полученного сообщения заново вычисляем crc 
			ushort crc1 = CRC.Calculate(mes);
			// получаем crc из полученного сообщения
			ushort crc2 = BitConverter.ToUInt16(message, bytes);

			if (crc1 != crc2)                       // если они не совпали, сообщение пришло с ошибкой
			{
				return false;
			}

			return true;
		}
	}
}
