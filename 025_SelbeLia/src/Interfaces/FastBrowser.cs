/*
 * Declares a native-layout controller configuration record and the uint-backed flag set it embeds.
 */
using System;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Hlp;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Values combine with OR; setting both flags gives 0x00000003.
    /// </summary>
    [Flags]
    public enum FBControllerFlags : uint
    {
        UseRedundant = 0x00000001,
      
        EnableChangeConfigInRT = 0x00000002
    }

    public struct FB_CONFIG_CONTROLLER
    {
        public UInt32 dwDataSize;

        /// <summary>
        /// Raw pointer with no marshalling, so the memory it addresses is the caller's concern.
        /// </summary>
        public IntPtr pbyData;

        public UInt32 dwDynamicSize;

        public UInt32 dwFBCode;
        
        public FBControllerFlags Flags;

        public UInt16 wNumFixedProps;

        /// <summary>
        /// Кол-во динамических входов под динамические данные.
        /// </summary>
        public UInt16 wReserv;

        public UInt32 dwReserv1;

        public UInt32 dwReserv2;

        public UInt32 dwReserv3;

        public UInt32 dwReserv4;
    }
}
