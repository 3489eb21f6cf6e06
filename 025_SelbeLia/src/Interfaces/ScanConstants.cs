namespace SelbeLia.Interfaces
{
    /// <summary>
    /// What IScanMethod.NewValue answers: HaltPin stops the pin from taking the value.
    /// </summary>
    public enum ScanMethodResult
    {
        Ok = 0,
        HaltPin = 1,
    }

    /// <summary>
    /// IPinConnect.IsConnected of a pin.
    /// </summary>
    public enum PinConnectionState
    {
        csDisconnected = 0,
        csConnected = 1,
    }

    /// <summary>
    /// Value type groups as the native runtime numbers them; the numbers are those of
    /// AlvaVio.Library.Types.ValueTypeGroup, so one converts to the other by a cast.
    /// </summary>
    public enum CommonTypeGroup
    {
        TypeGroupEmpty = 0,
        TypeGroupBoolean = 1,
        TypeGroupInteger = 2,
        TypeGroupFloat = 3,
        TypeGroupString = 4,
        TypeGroupDate = 5,
        TypeGroupTimeSpan = 6,
    }
}
