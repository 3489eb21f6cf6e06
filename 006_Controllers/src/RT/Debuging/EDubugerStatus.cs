/*
 * Lists debugger status values; NotSpecified is zero, the default.
 */
namespace Controllers.RT.Debuging
{
    public enum EDubugerStatus
    {
        NotSpecified,

        Initializing,

        WhaitingForStoping,

        WhaitingForStarting,
    }
}
