/*
 * Describes the scale a value is shown against, in four kinds: discrete true/false labels, an
 * analog range with unit and limits, named enum values, and named intervals. The base class holds
 * the shared ID and ArchiveTypeID and a static helper that picks a scale kind from a .NET value
 * type. Each subclass reports its kind through ScaleType and gives a display string through
 * ToString.
 */
using System;
using SelbeLiaLib;
using AlvaVio.Library.Linq;
using AlvaVio.Library.Types;

namespace SelbeLia.Hlp
{
  public abstract class ScaleTypeBase
  {
        public Int32 ID = 0;
        public Int32 ArchiveTypeID = 0;

        /// <summary>
        /// Each subclass returns a constant here, so the kind follows from the concrete class and
        /// not from any field.
        /// </summary>
        public abstract EScaleType ScaleType { get; }

        /// <summary>
        /// Only the group from ValueTypeHlp.GetGroup decides the result: Integer or Float gives
        /// ST_INTERVAL, Boolean gives ST_DISCR, and any other group falls through to ST_UNDEFINED.
        /// </summary>
        public static EScaleType GetTypeForValueType(Type type)
        {
            switch (ValueTypeHlp.GetGroup(type))
            {
                case ValueTypeGroup.Integer:
                case ValueTypeGroup.Float:
                    return EScaleType.ST_INTERVAL;
                case ValueTypeGroup.Boolean:
                    return EScaleType.ST_DISCR;
            }
            return EScaleType.ST_UNDEFINED;
        }
  }

    public class ScaleDiscreteType : ScaleTypeBase
    {
        public string True;
        public string False;

        public override EScaleType ScaleType { get { return EScaleType.ST_DISCR; } }

        /// <summary>
        /// With True "On" and False "Off" this gives "On/Off".
        /// </summary>
        public override string ToString()
        {
            return True + "/" + False;
        }
    }

    public class ScaleAnalogType : ScaleTypeBase
    {
        public double ScaleLo;
        public double ScaleHi;
        public string Name;
        public Int16 Digits;
        public Int32 UnitID;
        public string UnitName;
        public string UnitDescription;
        public Int32 MinError;
        public Int32 MaxError;
        public Int32 MinWarning;
        public Int32 MaxWarning;
        public Double Speed;
        public double ControlDeadband;
        public String ValueFormat;

        public override EScaleType ScaleType { get { return EScaleType.ST_INTERVAL; } }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ScaleEnumType : ScaleTypeBase
    {
        public string Name;
        public string[] Names;
        public int[] Values;

        public override EScaleType ScaleType { get { return EScaleType.ST_ENUM; } }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Only the upper bound is checked, so an index of Names.Length or more gives an empty
        /// string.
        /// </summary>
        public string GetName(int index)
        {
            if (index >= Names.Length) return string.Empty;
            return Names[index];
        }

        /// <summary>
        /// Names and Values are matched by position, so with three Names and two Values the third
        /// name also gives -1.
        /// </summary>
        public int GetValue(string name)
        {
            // IndexOf comes from the AlvaVio Linq extensions; a name that is not found gives a
            // negative index and so -1.
            var index = Names.IndexOf(name);
            if (index < 0) return -1;
            if (index >= Values.Length) return -1;
            return Values[index];
        }   
    }

    public class ScaleIntervalEnumType : ScaleTypeBase
    {
        public string Name;
        public double[] Begin;
        public double[] End;
        public string[] Names;

        public override EScaleType ScaleType { get { return EScaleType.ST_INTERVALENUM; } }

        public override string ToString()
        {
            return Name;
        }

    }
}
