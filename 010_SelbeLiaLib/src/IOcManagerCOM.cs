/*
 * Declares a vtable-bound COM interface for querying object sets, their states, hosts and
 * aggregates, with items passed as raw IUnknown references. GetObjectSetId yields an int that fits
 * the nSetId parameter of GetSetStates and IsStateValidForSet. Members must stay in declaration
 * order, including the IsServiceActivated getter, which takes its own vtable slot.
 */
namespace SelbeLiaLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("A16F94A0-97FF-4A33-B647-6C4E653D268C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOcManagerCOM
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetObjectSetId([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem);
        /// <summary>
        /// Both outputs arrive as VARIANTs, so each comes back as an object that the caller must
        /// cast, for example to an array, before reading ids or names.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSetStates([In] int nSetId, [MarshalAs(UnmanagedType.Struct)] out object parrStatesIds, [MarshalAs(UnmanagedType.Struct)] out object parrStatesNames);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetObjectStateName([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem, [In] int nStateId);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool HasItemProperties([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem);
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        object GetObjectHost([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAvailableAggregates([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem, [In, MarshalAs(UnmanagedType.IUnknown)] object pConnectedItem, [MarshalAs(UnmanagedType.Struct)] out object parrAggregateIds, [MarshalAs(UnmanagedType.Struct)] out object parrAggregateNames);
        [DispId(0x60010006)]
        bool IsServiceActivated { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int GetObjectStatesCount([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsRootCallableObject([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkItem);
        /// <summary>
        /// The state id here is a 64-bit long, while GetObjectStateName takes a 32-bit int, so a
        /// caller holding one kind must convert it for the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsStateValidForSet([In] int nSetId, [In] long nStateId);
    }
}
