/*
 * Serial baud rates as a uint enum whose numeric value equals the rate.
 */
namespace Controllers.RT.Serial
{
    public enum BaudRate: uint
    {
        v1200   = 1200,
        v2400   = 2400,
        v4800 	= 4800,
        v9600 	= 9600,
        v19200  = 19200,
        v38400  = 38400,
        v57600  = 57600,
        v115200 = 115200,
    }
}
