/*
 * Adapts an IScale object into typed scale descriptions. It reads discrete, interval, enumeration
 * and interval-enumeration entries into ScaleDiscreteType, ScaleAnalogType, ScaleEnumType and
 * ScaleIntervalEnumType objects, and writes them back. Reading a whole kind asks the scale for a
 * count and walks indices from a fixed first index per kind. Reading one entry by ID first maps
 * the ID to an index through the scale. Writing either replaces a whole kind (remove all, then add
 * each item) or updates one discrete or interval entry in place, and value formatting goes to the
 * scale or to a pin's own scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SelbeLiaLib;
using AlvaVio.Library;

namespace SelbeLia.Hlp
{
    public class ScaleHlp
    {
        private readonly IScale _scale;
        /// <summary>
        /// First scale index of each kind; GetTypes adds the loop position to these, so with a
        /// count of 3 enumerations it reads indices 24575, 24576 and 24577.
        /// </summary>
        private const short _firstAnalogIndex = 1;
        private const short _firstDiscrIndex = 20479;
        private const short _firstEnumIndex = 24575;
        private const short _firstIntervalEnumIndex = 28671;

        public ScaleHlp(IScale scale)
        {
            _scale = scale;
        }

        public int MaxID
        {
            get { return _scale.MaxID; }
            set { _scale.MaxID = value; }
        }

        public uint RTLocaleId { get { return _scale.RTLocaleId; } }

        /// <summary>
        /// Each error and warning color comes from the scale as a numeric RGB value, is cast to int
        /// and converted by ColorUtils.ColorFromRGB on every read.
        /// </summary>
        public Color ColorMaxError
        {
            get { return ColorUtils.ColorFromRGB((int)_scale.ColorMaxError); }
        }
        
        public Color ColorMinError
        {
            get { return ColorUtils.ColorFromRGB((int)_scale.ColorMinError); }
        }
        
        public Color ColorMaxWarning
        {
            get { return ColorUtils.ColorFromRGB((int)_scale.ColorMaxWarning); }
        }
        
        public Color ColorMinWarning
        {
            get { return ColorUtils.ColorFromRGB((int)_scale.ColorMinWarning); }
        }
        

        /// <summary>
        /// Returns an empty array for ST_UNIT without calling the scale. For the other kinds the
        /// first out value of GetCount sets both the array length and the number of indices read.
        /// </summary>
        public ScaleTypeBase[] GetTypes(EScaleType type)
        {
            if (type == EScaleType.ST_UNIT)
                return new ScaleTypeBase[0];

            short endIndex;
            short beginIndex;
            _scale.GetCount(type, out beginIndex, out endIndex);
            ScaleTypeBase[] types = new ScaleTypeBase[beginIndex];
            for (int i = 0; i < beginIndex; i++)
            {
                switch (type)
                {

                    case EScaleType.ST_DISCR:
                        types[i] = GetDiscreteType(_firstDiscrIndex + i);
                        break;
                    case EScaleType.ST_INTERVAL:
                        types[i] = GetAnalogType(_firstAnalogIndex + i);
                        break;
                    case EScaleType.ST_ENUM:
                        types[i] = GetEnumType(_firstEnumIndex + i);
                        break;
                    case EScaleType.ST_INTERVALENUM:
                        types[i] = GetIntervalEnumType(_firstIntervalEnumIndex + i);
                        break;
                }
             }
            return types;
        }

        /// <summary>
        /// Clears every entry of the given kind first, then adds each list item according to its
        /// own ScaleType, not the type argument; ST_UNIT items are skipped. Each cast throws
        /// InvalidCastException if an item's ScaleType does not match its class.
        /// </summary>
        public void SetTypes(EScaleType type, List<ScaleTypeBase> list)
        {
            _scale.RemoveAll(type);
            foreach (ScaleTypeBase scaleTypeBase in list)
            {
                switch (scaleTypeBase.ScaleType)
                {
                    case EScaleType.ST_UNIT:
                        break;
                    case EScaleType.ST_DISCR:
                        AddDiscreteType((ScaleDiscreteType)scaleTypeBase);
                        break;
                    case EScaleType.ST_INTERVAL:
                        AddAnalogType((ScaleAnalogType)scaleTypeBase);
                        break;
                    case EScaleType.ST_ENUM:
                        AddEnumType((ScaleEnumType)scaleTypeBase);
                        break;
                    case EScaleType.ST_INTERVALENUM:
                        AddIntervalEnumType((ScaleIntervalEnumType)scaleTypeBase);
                        break;
                }
            }
        }

        /// <summary>
        /// Updates one existing entry in place; only discrete and interval entries are supported,
        /// any other kind throws NotSupportedException.
        /// </summary>
        public void SetType(ScaleTypeBase scaleTypeBase)
        {
            EScaleType scaleType = scaleTypeBase.ScaleType;
            switch (scaleType)
            {
                case EScaleType.ST_DISCR:
                    SetDiscreteType((ScaleDiscreteType)scaleTypeBase);
                    break;
                case EScaleType.ST_INTERVAL:
                    SetAnalogType((ScaleAnalogType)scaleTypeBase);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        private void AddIntervalEnumType(ScaleIntervalEnumType type)
        {
            _scale.AddIntervalEnum(type.Name, type.ID, type.Begin, type.End, type.Names);
        }

        private void AddEnumType(ScaleEnumType type)
        {
            _scale.AddEnum(type.Name, type.ID, type.Values, type.Names);
        }

        /// <summary>
        /// After AddInterval the interval count is read back and used as the index of the new
        /// entry, which relies on interval indices starting at 1 and the new entry being last: with
        /// 2 intervals present the count becomes 3 and format and control limits go to index 3.
        /// Value format and control settings are not part of AddInterval, hence the two follow-up
        /// calls.
        /// </summary>
        private void AddAnalogType(ScaleAnalogType type)
        {
            
            _scale.AddInterval(type.Name, type.ScaleLo, type.ScaleHi, type.ID, type.Digits, type.UnitID);
            short index;
            short endIndex;
            _scale.GetCount(EScaleType.ST_INTERVAL, out index, out endIndex);
            _scale.SetValueFormat(index, type.ValueFormat);
            _scale.SetIntervalControl(index, type.MinError, type.MaxError, type.MinWarning, type.MaxWarning, type.Speed, type.ControlDeadband);
        }

        private void AddDiscreteType(ScaleDiscreteType type)
        {
            _scale.AddDiscr(type.True, type.False, type.ID);
        }

        /// <summary>
        /// The index is looked up by ID after SetInterval, because value format and control limits
        /// are written by index.
        /// </summary>
        private void SetAnalogType(ScaleAnalogType type)
        {
            _scale.SetInterval(type.Name, type.ScaleLo, type.ScaleHi, type.ID, type.Digits, type.UnitID);
            short index = _scale.GetIndexByID(type.ID);
            _scale.SetValueFormat(index, type.ValueFormat);
            _scale.SetIntervalControl(index, type.MinError, type.MaxError, type.MinWarning, type.MaxWarning, type.Speed, type.ControlDeadband);
        }

        private void SetDiscreteType(ScaleDiscreteType type)
        {
            _scale.SetDiscr(type.True, type.False, type.ID);
        }

        /// <summary>
        /// Concatenates the kinds in a fixed order: intervals, discrete, enumerations, interval
        /// enumerations; units are never included.
        /// </summary>
        public ScaleTypeBase[] GetTypes()
        {
            List<ScaleTypeBase> list = new List<ScaleTypeBase>();
            list.AddRange(GetTypes(EScaleType.ST_INTERVAL));
            list.AddRange(GetTypes(EScaleType.ST_DISCR));
            list.AddRange(GetTypes(EScaleType.ST_ENUM));
            list.AddRange(GetTypes(EScaleType.ST_INTERVALENUM));
            return list.ToArray();
        }

        public int GetIndexById(int id)
        {
            return _scale.GetIndexByID(id);
        }

        /// <summary>
        /// Each ById getter maps the ID to a scale index and reads the entry there; the kind read
        /// is chosen by the caller, not checked against the ID.
        /// </summary>
        public ScaleDiscreteType GetDiscreteTypeById(int id)
        {
            return GetDiscreteType(GetIndexById(id));
        }

        public ScaleAnalogType GetAnalogTypeById(int id)
        {
            return GetAnalogType(GetIndexById(id));
        }

        public ScaleEnumType GetEnumTypeById(int id)
        {
            return GetEnumType(GetIndexById(id));
        }

        public ScaleIntervalEnumType GetIntervalEnumTypeById(int id)
        {
            return GetIntervalEnumType(GetIndexById(id));
        }

        public ScaleDiscreteType GetDiscreteType(int index)
        {
            ScaleDiscreteType type = new ScaleDiscreteType();
            type.ID = _scale.GetIDByIndex((short)index, EScaleType.ST_DISCR);
            _scale.GetDiscrVal((short)index, out type.True, out type.False);
            return type;
        }

        public ScaleAnalogType GetAnalogType(int index)
        {
            ScaleAnalogType type = new ScaleAnalogType();
            type.ID = _scale.GetIDByIndex((short)index, EScaleType.ST_INTERVAL);
            _scale.GetInterval((short)index, out type.Name, out type.ScaleLo, out type.ScaleHi, out type.Digits, out type.UnitID);
            // Unit texts default to empty strings and are only filled when the unit ID is non-zero
            // and maps to an index above 0.
            type.UnitName = type.UnitDescription = "";
            if (type.UnitID != 0)
            {
                short ind = _scale.GetIndexByID(type.UnitID);
                if (ind > 0)
                    _scale.GetUnit(ind, out type.UnitName, out type.UnitDescription);
            }

            type.ValueFormat = _scale.GetValueFormat(index);   
            _scale.GetIntervalControl((short)index, out type.MinError, out type.MaxError, out type.MinWarning, out type.MaxWarning, out type.Speed, out type.ControlDeadband);
            return type;
        }
        
         public ScaleEnumType GetEnumType(int index)
        {
             ScaleEnumType type = new ScaleEnumType();
             object values;
             object names;
             // Here the ID comes from GetEnum itself; values and names arrive as objects and are
             // cast to arrays, so a null object gives a null array and any other type throws
             // InvalidCastException.
             _scale.GetEnum((short)index, out type.Name, out type.ID, out values, out names);
             type.Names = (string[])names;
             type.Values = (int[])values;
            return type;
        }
      
        public ScaleIntervalEnumType GetIntervalEnumType(int index)
        {
            ScaleIntervalEnumType type = new ScaleIntervalEnumType();
            type.ID = _scale.GetIDByIndex((short)index, EScaleType.ST_INTERVALENUM);
            object begins;
            object ends;
            object names;
            // The ID read through GetIDByIndex above is replaced by the one GetIntervalEnum
            // returns; begins, ends and names are cast like the enumeration arrays.
            _scale.GetIntervalEnum((short)index, out type.Name, out type.ID, out begins, out ends, out names);
            type.Names = (string[])names;
            type.Begin = (double[])begins;
            type.End = (double[])ends;
            return type;
        }

        public string FormatValue(PinValue value)
        {
            return _scale.FormatValue(value.Value, value.Quality.Code);
        }


        /// <summary>
        /// The host pin's own scale is used only when the pin is given, the value's quality has
        /// interval index 0 and that pin scale exists; every other case falls back to the shared
        /// scale with the quality code, as in the one-argument overload.
        /// </summary>
        public string FormatValue(PinValue value, ITreePinHlp hostPin)
        {
            if (hostPin != null)
            {
                if (value.Quality.IntervalIndex == 0 && hostPin.PinScale.ExistsScale)
                    return hostPin.PinScale.FormatValue(value.Value);
            }
            return _scale.FormatValue(value.Value, value.Quality.Code);
        }
    }
}
