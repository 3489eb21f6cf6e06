/*
 * Declares an IUnknown-based COM interface of three task hooks: CanRunTask and BeforeRunTask each
 * answer with an ECycleTaskAction for a task and an int parameter, while AfterRunTask answers with
 * a bool.
 */
namespace SelbeLiaLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("8B55F709-BEFB-48EC-BFCF-538DCB62770B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface ICycleProcessor
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        ECycleTaskAction CanRunTask([In] ECycleTask task, [In] int nParam);
        [MethodImpl(MethodImplOptions.InternalCall)]
        ECycleTaskAction BeforeRunTask([In] ECycleTask task, [In] int nParam);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool AfterRunTask([In] ECycleTask task, [In] int nParam);
    }
}
