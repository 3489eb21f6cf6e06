using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
 
namespace SelbeLiaLib {
	/// <summary>
	/// IUnknown-only interface describing clip regions as polygons.
	/// </summary>
	[ComImport, Guid("BE881011-D977-11D3-8E3E-00A024A3E878"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IClipSupport
	{
		/// <summary>
		/// Size is in/out: the caller passes its buffer length and gets back the vertex count.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetInnerRegion([In][Out] ref int size, [Optional] out tagPOINT vertices);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetOuterRegion([In][Out] ref int size, [Optional] out tagPOINT vertices);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetClipRegion([In] int size, [In] ref tagPOINT vertices);
		/// <summary>
		/// Returns the bounding rectangle as a tagRECT struct through an out parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GetBoundRect(out tagRECT rect);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void SetBoundRect(out tagRECT rect);
	}
 
}
