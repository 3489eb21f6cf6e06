/*
 * Decodes one pin record of an archive block from a byte buffer and moves the caller's shared
 * index past it. ResolveReference later maps the record to a global pin index through the
 * controller configuration.
 */
using System;

using Controllers.Configuration;
using Controllers.RT.Commands;
using SelbeLia.Hlp;

namespace Controllers.RT.Archive
{
	public class ArchiveItem
	{
		public int GlobalId;
		public long UniqueId8;
		public GlobalPinAddressType AddressType;
		public readonly NativeValue Value;

		/// <summary>
		/// инициализация объекта по данным пина контроллера
		/// </summary>
		public ArchiveItem(byte[] bytes, ref int startIndex, DateTime time, ReadArchiveFlags flags)
		{
			// The flags choose the address width: an 8-byte unique id when ParamAddressId8 is set,
			// otherwise a 2-byte index.
			AddressType = (flags & ReadArchiveFlags.ParamAddressId8) == 0 ? GlobalPinAddressType.Index : GlobalPinAddressType.UniqueId8;
		    if (AddressType == GlobalPinAddressType.UniqueId8)
			{
				UniqueId8 = BitConverter.ToInt64( bytes, startIndex );
				startIndex += 8;
			}
			else
			{
				GlobalId = BitConverter.ToUInt16( bytes, startIndex );
				startIndex += 2;
			}

		    var valueLength = (flags & ReadArchiveFlags.ParamValue8B) != 0 ? 8 : 4;
		    Value = new NativeValue(bytes, startIndex, time, valueLength);
            // Two more bytes after the value are skipped; e.g. an 8-byte id with a 4-byte value
            // takes 8 + 4 + 2 = 14 bytes.
            startIndex += valueLength + 2;
		}

		/// <summary>
		/// распознавание ссылки на пин, передача ему архивного значения
		/// </summary>
		public bool ResolveReference(ControllerConfig config)
		{
			if (AddressType == GlobalPinAddressType.UniqueId8)
			{
				var pinDef = config.FindPinForMSId(new PinIDInItem(UniqueId8));
				if (pinDef == null)
				{
					return false;
				}
				else
				{
					// Switching to Index makes later calls return true without a new lookup.
					AddressType = GlobalPinAddressType.Index;
					GlobalId = pinDef.IdGlobal;
				}
			}

			return true;
		}
	}
}
