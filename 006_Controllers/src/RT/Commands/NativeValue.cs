/*
 * Holds a pin value, its quality, its time and controller value flags, and converts them to and
 * from the controller's binary records. Every record starts with a 16-bit word: the low byte is
 * the quality, bits 8–13 are ValueFlags and the top two bits select the value type. One
 * constructor reads 24-byte records from a buffer and advances an index for sequential parsing.
 * Another reads a compact record with the value right after the flags. WriteBinaryConfig produces
 * either layout, and CorrectValue shifts DateTime values between local time and UTC.
 */
using System;
using System.IO;

using AlvaVio.Library;
using AlvaVio.OPC;

using Controllers.Configuration;
using Controllers.ControllerTypes;


namespace Controllers.RT.Commands
{
    /// <summary>
    /// Содержит информацию, получаемую из контроллера 
    /// о текущем состоянии пина InRt или InRParam.
    /// </summary>
    public class NativeValue : OpcValue
    {
       /// <summary>
       /// Only bits 8–13 of the flag word are stored here; quality and type bits go elsewhere.
       /// </summary>
       public ValueFlags Flags;
       /// <summary>
       /// Width in bytes of a Float value, 4 or 8, used when reading and writing.
       /// </summary>
       readonly int _sizeParamValue;

       /// <summary>
       /// The 24-byte record is flags at +0, time at +8 as a FILETIME, and the value at +16. Width
       /// is fixed at 8 here, so Float values are always read as doubles.
       /// </summary>
       public NativeValue(byte[] bytes, ref int index)
        {
            _sizeParamValue = 8;
            UInt16 flags = BitConverter.ToUInt16(bytes, index);
            
            // FromFileTime turns the UTC file time into a local DateTime.
            Time = DateTime.FromFileTime(BitConverter.ToInt64(bytes, index + 8));

            // Example: flag word 0x40C0 gives quality 0xC0, no value flags, and type bits 0x4000.
            Quality = (OpcQuality) (flags & 0xFF);
           
            Flags = (ValueFlags)(flags & 0x3F00);

            if ((Flags & ValueFlags.ValueNotDefined) != 0)
            {
                Value = null;
            }
            else
            {

                // Only the top two bits choose the type, so Binary, Analog, Float and Unknown can
                // be told apart without other bits interfering.
                switch ((TypeFlags) (flags & 0xC000))
                {
                    
                    case TypeFlags.Binary:

                        Value = (BitConverter.ToInt32(bytes, index + 16) != 0);
                        break;
                    case TypeFlags.Analog:
                        Value = BitConverter.ToInt32(bytes, index + 16);
                        break;
                    case TypeFlags.Float:
                        if (_sizeParamValue == 4)
                        {
                            Value = BitConverter.ToSingle(bytes, index + 16);
                        }
                        else if (_sizeParamValue == 8)
                        {
                            Value = BitConverter.ToDouble(bytes, index + 16);
                        }
                        break;
                    case TypeFlags.Unknown:
                        Value = null;
                        break;
                    default:
                        throw new ArgumentException("Тип "+(TypeFlags)(flags & 0xC000) + " не поддерживается");
                }
            }

            // Advances past the whole record even for undefined values, so the next pin's record
            // starts 24 bytes later, for example 10 → 34 → 58.
            index = index + 24;
       }

        /// <summary>
        /// Compact record with flags at +0 and the value at +2. The time comes from the caller, and
        /// the index is not advanced.
        /// </summary>
        public NativeValue(byte[] bytes, int index, DateTime time, int sizeParamValue)
        {
            _sizeParamValue = sizeParamValue;
            UInt16 flags = BitConverter.ToUInt16(bytes, index);
            // Read before the type is known, so at least 6 bytes must follow index even for
            // undefined or Float values.
            int intValue = BitConverter.ToInt32(bytes, index + 2);

            Time = time;

            Quality = (OpcQuality)(flags & 0xFF);
            
            Flags = (ValueFlags)(flags & 0x3F00);

            if ((Flags & ValueFlags.ValueNotDefined) != 0)
            {
                Value = null;
                return;
            }

            switch ((TypeFlags)(flags & 0xC000))
            {

                case TypeFlags.Binary:         

                    Value = intValue!=0;
                    return;
                case TypeFlags.Analog:
                    Value =  intValue;
                    return;
                case TypeFlags.Float:
                    if (_sizeParamValue == 4)
                    {
                        Value = BitConverter.ToSingle(bytes, index + 2);
                        return;
                    }
                    if (_sizeParamValue == 8)
                    {
                        Value = BitConverter.ToDouble(bytes, index + 2);
                        return;
                    }
                    break;
                case TypeFlags.Unknown:
                    Value = null;
                    return;
                default:
                    throw new ArgumentException("Тип " + (TypeFlags)(flags & 0xC000) + " не поддерживается");


            }
        }

        /// <summary>
        /// Stamps the value with the current UTC time.
        /// </summary>
        public NativeValue(byte[] bytes, int index, int sizeParamValue)
            : this(bytes, index, DateTime.UtcNow, sizeParamValue)
        {
        }

        public NativeValue(Object value, int sizeParamValue)
            : this(value, OpcQuality.Good, sizeParamValue)
        {
          
        }

        /// <summary>
        /// A null value gets ValueNotDefined, mirroring how the byte constructors set Value to null
        /// for that flag.
        /// </summary>
        public NativeValue(Object value, OpcQuality quality, int sizeParamValue)
        {
            _sizeParamValue = sizeParamValue;

            Quality = quality;
            Value = value; 
            Flags = 0;         
            if (Value == null)
            {
                Flags = ValueFlags.ValueNotDefined;               
            }
         }

        /// <summary>
        /// Acts only on DateTime pins of a controller whose time format is UTC; all other values
        /// are left untouched. Values are held as OLE Automation dates (doubles).
        /// </summary>
        public void CorrectValue(Type pinType, bool output, ControllerInstance instance)
        {
            if (pinType == typeof(DateTime) && instance.ContollerTimeFormat == ControllerTimeFormat.UTC)
            {
                if (output)
                {
                    // переводим в UTC для отправки в контроллер.
                    if (!(Value is DateTime))
                    {
                        // если значение не DateTime, приводим из OADate к DateTime.
                        Value = DateTime.FromOADate(ConversionUtils.Convert<double>(Value));
                    }
                    // Example: at UTC+3, 12:00 local becomes the OA date for 09:00 UTC before it
                    // is sent.
                    Value = DateTime.SpecifyKind((DateTime)Value, DateTimeKind.Local).ToUniversalTime().ToOADate();
                }
                else                
                {
                    if (Value != null)
                    {
                        // The incoming OA date is read as UTC and converted to local, the reverse
                        // of the output path. A null value stays null.
                        Value = DateTime.SpecifyKind(DateTime.FromOADate(ConversionUtils.Convert<double>(Value)), DateTimeKind.Utc).ToLocalTime().ToOADate();
                    }
                }
            }
        }


        /// <summary>
        /// The capacity is only a starting size for the MemoryStream; the actual length comes from
        /// what WriteBinaryConfig writes.
        /// </summary>
        public byte[] GetBytes(bool useFullRParam = false)
        {
            MemoryStream stream = new MemoryStream(useFullRParam?24:10);
            BinaryWriter w = new BinaryWriter(stream);
            WriteBinaryConfig(w, useFullRParam);
            return stream.ToArray();
        }

        public void WriteBinaryConfig(BinaryWriter w, bool useFullRParam)
        {
            
            // A null value gets type bits 0x8000; otherwise the flags come from the value's CLR
            // type.
            UInt16 typeFlags = Value==null? (UInt16)0x8000 : (UInt16) ControllerConfig.GetFlagsForType(Value.GetType());           
            UInt16 flags = (UInt16)(typeFlags | (UInt16)Quality | (UInt16)Flags);
            w.Write(flags);
            // The full form writes a zero 2-byte ID and a zero 4-byte reserved field, then the UTC
            // FILETIME. This puts the time at +8 and the value at +16, the offsets the reading
            // constructor expects.
            if (useFullRParam)
            {
                w.Write((UInt16)0); //id
                w.Write(0); // reserv
                w.Write(Time.ToFileTimeUtc());
            }
            w.Write(ControllerConfig.GetValueAsBinary(Value,_sizeParamValue));
        }


        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return this == null;
            }
            if (!(obj is NativeValue))
            {
                return false;
            }
            NativeValue nativeValue = (NativeValue)obj;
            
            // Value flags must match in addition to whatever the base OpcValue comparison checks.
            return Flags == nativeValue.Flags && base.Equals(obj);
           
        }

        /// <summary>
        /// Ignores Time. Values are compared with object.Equals, so a boxed int 1 and a boxed
        /// double 1.0 count as different.
        /// </summary>
        public bool EqualsWithoutTime(NativeValue other)
        {
            if (Flags != other.Flags)
            {
                return false;
            }
            if (Quality != other.Quality)
            {
                return false;
            }
            if (!Equals(Value, other.Value))
            {
                return false;
            }
            return true;
        }

        public SelbeLia.Hlp.PinValue ToPinValue()
        {
            return new SelbeLia.Hlp.PinValue(Value, (UInt32)Quality, Time);
        }

        public override string ToString()
        {
            return base.ToString() + " " + Flags;
        }


    }
}
