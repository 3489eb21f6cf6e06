using System;

namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    /// <summary>
    /// One archived value of an item as the controller returns it for a history read.
    /// </summary>
    public class ArchiveValue
    {
        public DateTime Time;
        public uint StatusCode;
        public object Value;

        public override string ToString()
        {
            return $"{Time:O} {Value} (0x{StatusCode:X8})";
        }
    }
}
