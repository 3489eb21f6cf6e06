using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// IUnknown-only interface for drawing in compressed form.
	/// </summary>
	[ComImport, Guid("EBE02D35-17AB-4143-AA28-65F47316E5D2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICompressedDraw
	{
		/// <summary>
		/// Check CanDraw before calling StartCompressedDraw, and pair every Start with an
		/// EndCompressedDraw call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool CanDraw();
		[MethodImpl(MethodImplOptions.InternalCall)]
		void StartCompressedDraw();
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EndCompressedDraw();
	}
 
}
