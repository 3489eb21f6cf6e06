using System;
using System.Text;
using AlvaVio.Library;

namespace SelbeLia.Hlp.Pins
{
	/// <summary>
	/// Качество пина.
	/// </summary>
	[Serializable]
	public struct PinQuality
	{
		/// <summary>
		/// Хорошее качество
		/// </summary>
		public static readonly PinQuality Good = new PinQuality(OpcQualityBits.Good);
		/// <summary>
		/// Плохое качество
		/// </summary>
		public static readonly PinQuality Bad = new PinQuality(OpcQualityBits.Bad);
		/// <summary>
		/// Недостоверное качество - выход за ВПИ.
		/// </summary>
		public static readonly PinQuality EguExceeded = new PinQuality(OpcQualityBits.EguExceeded);
		/// <summary>
		/// Плохое качество - исчез обмен.
		/// </summary>
		public static readonly PinQuality CommFailure = new PinQuality(OpcQualityBits.CommFailure);
		/// <summary>
		/// Плохое качество - нет связи.
		/// </summary>
		public static readonly PinQuality NotConnected = new PinQuality(OpcQualityBits.NotConnected);
		/// <summary>
		/// Low 16 bits hold quality bits, high 16 bits the interval index. Example: quality 0xC0
		/// with interval 2 gives 0x000200C0.
		/// </summary>
		private uint _code;

		public PinQuality(uint code)
		{
			_code = code;
		}

		public PinQuality(OpcQualityBits quality) : this((ushort) quality)
		{
		}

		public PinQuality(ushort quality) : this(quality, 0)
		{
		}

		public PinQuality(ushort quality, ushort intervalIndex) : this(quality + ((uint)intervalIndex << 16))
		{
		}

		/// <summary>
		/// Код.
		/// </summary>
		public uint Code
		{
			get { return _code; }
			set { _code = value; }
		}

		/// <summary>
		/// Качество интервала
		/// </summary>
		public ushort IntervalIndex
		{
			get { return (ushort) (_code >> 16); }
			// Keeps the low quality word and replaces the high word.
			set { _code = AllQualityBits | (uint) value << 16; }
		}

		/// <summary>
		/// Всё качество.
		/// </summary>
		public ushort AllQualityBits
		{
			get { return (ushort) _code; }
			set { _code = _code & 0xFFFF0000 | value; }
		}

		/// <summary>
		/// Биты лимитов.
		/// </summary>
		public LimitBits LimitBits
		{
			// Bits 0-1 are limit bits, bits 2-7 the OPC quality, bits 8-15 SelbeLia bits.
			get { return (LimitBits) (ushort) (AllQualityBits & 3); }
		}

		/// <summary>
		/// Битые качества OPC.
		/// </summary>
		public OpcQualityBits OpcQualityBits
		{
			get { return (OpcQualityBits)(ushort)(AllQualityBits & 252); }
			// Mask 0xffffff03 keeps the limit bits and interval; the value is ORed without
			// masking, so it should contain only bits 2-7.
			set { _code = _code & 0xffffff03 | (ushort)value; }
		}

		/// <summary>
		/// Биты качества SelbeLia
		/// </summary>
		public MSQualityBits MSQualityBits
		{
			get { return (MSQualityBits) (ushort) (AllQualityBits & 65280); }
			set { _code = _code & 0xffff00ff | (ushort)value; }
		}

		/// <summary>
		/// Битые качества SelbeLia за исключением битый сообщений
		/// </summary>
		public MSQualityBits MSLimitsBits
		{
			get { return (MSQualityBits) (ushort) (AllQualityBits & 7936); }
			// Covers bits 8-12 only, leaving the message bit 0x2000 and higher untouched.
			set { _code = _code & 0xffffe0ff | (ushort)value; }
		}

		/// <summary>
		/// Последнее значение с конца прошлой сессии.
		/// </summary>
		public bool IsLastSessionValue
		{
			get
			{
				return (MSQualityBits & MSQualityBits.LastSessionValue) != 0;
			}
		}

		/// <summary>
		/// Значение есть. В противном случае значение - просто плэйсхолдер.
		/// </summary>
		public bool ValueExists
		{
			get
			{
				// CommFailure means the value is only a placeholder.
				return OpcQualityBits != OpcQualityBits.CommFailure;
			}
		}

		/// <summary>
		/// Good
		/// </summary>
		public bool IsGood
		{
			get { return (OpcQualityBits & OpcQualityBits.Good) == OpcQualityBits.Good; }
		}

		/// <summary>
		/// Bad
		/// </summary>
		public bool IsBad
		{
			// Bits 6-7 equal to zero mean Bad, 0x40 means Uncertain.
			get { return (Code & 0xC0) == 0; }
		}

		/// <summary>
		/// Uncertain
		/// </summary>
		public bool IsUncertain
		{
			get { return (Code & 0xC0) == 0x40; }
		}

		public static implicit operator uint(PinQuality pinQuality)
		{
			return pinQuality.Code;
		}

		public static implicit operator PinQuality(uint code)
		{
			return new PinQuality(code);
		}

		public override string ToString()
		{
			var r = new StringBuilder();
			r.Append(LocalizedEnumConverter.GetDisplayValue(OpcQualityBits));
			if ((ushort) LimitBits != 0)
			{
				r.AppendFormat("[{0}]", LocalizedEnumConverter.GetDisplayValue(LimitBits));
			}
			if ((ushort) MSQualityBits != 0)
			{
				r.AppendFormat(":{0}", LocalizedEnumConverter.GetDisplayValue(MSQualityBits));
			}
			return r.ToString();
		}

		/// <summary>
		/// У качеств совпадают важные (сообщение BadMsg и качество OPC) биты 
		/// </summary>
		/// <param name="quality"></param>
		/// <returns></returns>
		public bool EqualsImportantBits(PinQuality quality)
		{
			//сообщение
			if (((ushort)MSQualityBits & 0x2000) != ((ushort)quality.MSQualityBits & 0x2000))
				return false;

			if(OpcQualityBits != quality.OpcQualityBits)
				return false;

			return true;
		}
	}
}
