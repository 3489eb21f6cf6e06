/*
 * Defines the delegate type that the event sink calls with each ControlEvent's dwValidity value.
 */
using System.Runtime.InteropServices;

namespace SelbeLiaLib
{
	[ComVisible(false)]
	public delegate void _IPoutControlEvents_ControlEventEventHandler([In] uint dwValidity);
}
