using System;

namespace AlvaVio.OPC
{
    /// <summary>
    /// Значение OPC: значение, его качество и время.
    /// </summary>
    public class OpcValue
    {
        public object Value;
        public OpcQuality Quality;
        public DateTime Time;

        public OpcValue()
        {
        }

        public OpcValue(object value, OpcQuality quality, DateTime time)
        {
            Value = value;
            Quality = quality;
            Time = time;
        }
    }
}
