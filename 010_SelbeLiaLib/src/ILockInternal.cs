using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	/// <summary>
	/// Locks a runtime pin against concurrent receiving and sending.
	/// </summary>
	[ComImport]
	[Guid("B733BD4C-3411-4E2A-8ACD-C030667A8F58")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ILockInternal
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LockObject();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void UnlockObject();

		[MethodImpl(MethodImplOptions.InternalCall)]
		void ExtendedLock([In] int bLock, [In] int bLockReceiving, [In] int bLockSending);
	}
}
