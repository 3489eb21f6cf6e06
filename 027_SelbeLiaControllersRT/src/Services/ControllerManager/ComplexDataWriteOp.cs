/*
 * Byte-sized write operations, numbered 0 for move through 5 for subtraction.
 */
namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    public enum ComplexDataWriteOp : byte
    {
        move,
        concatenation,
        sum,
        multiplication,
        division,
        subtraction
    }
}
