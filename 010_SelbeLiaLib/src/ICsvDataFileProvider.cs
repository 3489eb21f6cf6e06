using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// IUnknown-only interface listing the columns of a CSV data file.
	/// </summary>
	[ComImport, Guid("F5910B8E-8AE7-402E-82E8-118D8B3BA9FF"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICsvDataFileProvider
	{
		/// <summary>
		/// pnCount gives the column count; ppColumns is declared as a single interface, not as an
		/// array.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Columns(out int pnCount, [MarshalAs(UnmanagedType.Interface)] out ICsvDataFileColumn ppColumns);
	}
 
}
