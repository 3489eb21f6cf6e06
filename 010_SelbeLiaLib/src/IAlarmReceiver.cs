namespace SelbeLiaLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Receiver for device status changing events
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("55C81AA9-7B49-4561-B97C-1ED8C60F3DA0")]
    public interface IAlarmReceiver
    {
        /// <summary>
        /// Обработка сообщения для кадра
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnFBEvent([In()] [MarshalAs(UnmanagedType.U4)] uint dwAlarmID, [In()] [MarshalAs(UnmanagedType.LPWStr)] string wszMsg, [In()] int nEvent, [In()] short nEventStatus, [In()] [MarshalAs(UnmanagedType.U4)] uint dwValidity);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnFBEventTimed([In] uint dwAlarmID, [In, MarshalAs(UnmanagedType.LPWStr)] string wszMsg, [In] int nEvent, [In] short nEventStatus, [In] uint dwValidity, [In] _FILETIME ftTime, [In] int nObjectStateId, [In] uint dwFlags);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnSystemConditionTimed([In] int nCondition, [In] int nElementID, [In, MarshalAs(UnmanagedType.LPWStr)] string wszMsg, [In] short nEventStatus, [In] _FILETIME ftTime, [In] int nObjectStateId);

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnPoutEventTimed([In] uint dwAlarmID, [In] uint dwValidity, [In] _FILETIME ftTime, [In] uint dwFlags, [In] int nObjectStateId);
    }
}
