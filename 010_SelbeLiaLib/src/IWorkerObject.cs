/*
 * Declares a vtable-only COM interface for a native worker. The worker receives an owner object in
 * InitWorker and has a DestroyWorker call. It reports when its next task is due, runs tasks,
 * reports performance and names the current task, and it is notified of task termination and of
 * changes in suspension and runtime state.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using SelbeLiaLib;
namespace SelbeLiaLib
{
  [
      ComImport,
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
      Guid("C0AF29BD-6662-474A-AC23-D58893C880FB")
  ]
  public interface IWorkerObject
  {
      [MethodImpl(MethodImplOptions.InternalCall)]
      void HasNextTask(out uint pdwNextTime);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void ExecuteTask();
      [MethodImpl(MethodImplOptions.InternalCall)]
      void GetPerfomance(out uint pdwPerfomance);
      [DispId(1610678275)]
      string CurrentTaskDescr { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
      [MethodImpl(MethodImplOptions.InternalCall)]
      void OnTaskTerminate();
      [MethodImpl(MethodImplOptions.InternalCall)]
      void InitWorker([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkOwner);
      [MethodImpl(MethodImplOptions.InternalCall)]
      void DestroyWorker();
      [MethodImpl(MethodImplOptions.InternalCall)]
      void OnSuspendedStateChanged([In] bool bSuspended, [In] bool bRuntimeStarted);
  }
}
