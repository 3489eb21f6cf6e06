/*
 * Item record for a numbered parameter with source and destination ranges and a rule code, fixed
 * at construction and written to the binary config field by field.
 */
using System;
using System.IO;
using FB;
using FB.TreeStruct;
using AlvaVio.Library;

namespace Controllers.Configuration
{
    public class ScaleParamConfig : ItemConfig
    {
        int _paramNumber;
        short _rule;
        short _flags;
        double _sourceLo;
        double _sourceHi;
        double _destLo;
        double _destHi;
        double _param;

        public ScaleParamConfig() { }

        /// <summary>
        /// Flags and Param are not set by this constructor and their setters throw, so they are
        /// written as 0.
        /// </summary>
        public ScaleParamConfig(int paramNumber, double sourceLo, double sourceHI, double destLo, double destHi, short rule)
        {
            _paramNumber = paramNumber;
            _sourceLo = sourceLo;
            _sourceHi = sourceHI;
            _destLo = destLo;
            _destHi = destHi;
            _rule = rule;
        }

        /// <summary>
        /// These setters throw; they exist only so that XmlSerializer writes the values out.
        /// </summary>
        public int ParamNumber
        {
            get { return _paramNumber; }
            set { throw new NotSupportedException(); }
        }

        public short Rule
        {
            get { return _rule; }
            set { throw new NotSupportedException(); }
        }

        public short Flags
        {
            get { return _flags; }
            set { throw new NotSupportedException(); }
        }

        public double SourceLo
        {
            get { return _sourceLo; }
            set { throw new NotSupportedException(); }
        }

        public double SourceHi
        {
            get { return _sourceHi; }
            set { throw new NotSupportedException(); }
        }

        public double DestLo
        {
            get { return _destLo; }
            set { throw new NotSupportedException(); }
        }

        public double DestHi
        {
            get { return _destHi; }
            set { throw new NotSupportedException(); }
        }

        public double Param
        {
            get { return _param; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Writes 48 bytes in this fixed order: a 4-byte int, two 2-byte shorts, then five 8-byte
        /// doubles. Items are written back to back, so changing this order or any type shifts every
        /// following item.
        /// </summary>
        public override void WriteBinaryConfig(BinaryWriter w)
        {
            w.Write(_paramNumber);
            w.Write(_rule);
            w.Write(_flags);
            w.Write(_sourceLo);
            w.Write(_sourceHi);
            w.Write(_destLo);
            w.Write(_destHi);
            w.Write(_param);
        }
    }
}
