/*
 * Declares an IUnknown-based COM interface through which managed code drives a cycle runtime. FBs
 * are registered by object and long name, which returns an int through pnFB, and are removed again
 * by long name. Most other calls take such an int, named nFB or lFB, to schedule, lock, update or
 * attach tasks and scan conditions to an FB. Because the interface is vtable-only, each call binds
 * by member position, so the declaration order here has to match the native interface.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// ComConversionLoss records that the import could not express some of the native signatures
    /// exactly.
    /// </summary>
    [ComConversionLoss, Guid("15BBC9D6-871C-4B1E-9814-7ABFD7FC9520"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface ICycleRT
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void NewRequest([In] int nFB, [In, ComAliasName("SelbeLiaLib.RequestType")] RequestType rtRequestType, [In] int nObjectStateId);
        /// <summary>
        /// bWriteLog and the other b-prefixed parameters in this interface are declared int rather
        /// than bool, so they marshal as 32-bit integers, unlike the bool-typed UseMultipleCycles
        /// property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterFB([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkFB, [In, MarshalAs(UnmanagedType.LPWStr)] string wszLongName, [In] int bWriteLog, out int pnFB);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProxy([In] int nIndex, [MarshalAs(UnmanagedType.Interface)] out ProxyManager ppProxy);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFBScan([In] int nFB, [In] int nInterleaving, [In] int bIgnorePeriod);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Update([In] int nFB, [In] int bIgnorePeriod);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void LockFB([In] int nFB, [In] int bLock, [In] int bLockReceiving, [In] int bLockSending);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UpdatePins([In, MarshalAs(UnmanagedType.IUnknown)] object pUnk);

        /// <summary>
        /// DispId attributes play no part in calls on an IUnknown-only interface; each property
        /// accessor still takes its own vtable slot, getter before setter.
        /// </summary>
        [DispId(0x60010007)]
        int Iteration { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddTask([In] int lFB, [In] int bPermanent, [In] int bAfterFB, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkTask);
        /// <summary>
        /// pplIndexes is passed as a plain IntPtr, so no array marshaling takes place and the
        /// caller handles the memory behind it directly, alongside the count returned in plCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProxyIndexes(out int plCount, [Out] IntPtr pplIndexes);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeletePreValueTasks();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        task CreateTask();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFBScanCondition([In] int nFB, [In, MarshalAs(UnmanagedType.BStr)] string bstrCondition, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkTreeObject);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetFBScanConditionEdge([In] int nFB, [In, MarshalAs(UnmanagedType.BStr)] string bstrConditionEdge, [In, MarshalAs(UnmanagedType.IUnknown)] object pUnkTreeObject);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCycleProcessor([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkCycleProcessor, [In] uint dwStateMask);

        [DispId(0x6001000f)]
        int ObjectStateId { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// Write-only, with a uint value.
        /// </summary>
        [DispId(0x60010011)]
        uint ElapsedTaktEnd { [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnregisterFB([In, MarshalAs(UnmanagedType.BStr)] string bstrLongName);

        [DispId(0x60010013)]
        bool UseMultipleCycles { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

        /// <summary>
        /// Only a getter is declared here; the setter's slot is taken by put_OcOneObjectManager
        /// just below, so the two must stay adjacent and in this order.
        /// </summary>
        [DispId(0x60010015)]
        object OcOneObjectManager { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IUnknown)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void put_OcOneObjectManager([In, MarshalAs(UnmanagedType.IUnknown)] object newVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReceiveData();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SendData();

        [DispId(0x60010019)]
        int CurFB { [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }
    }
}
