/*
 * Holds two fixed Guid identifiers as static read-only fields for shared use.
 */
using System;

namespace SelbeLia.Common
{
	public class ClassIDs
	{
		public static readonly Guid MainTimer = new Guid("{EDF152B3-6713-42B4-82A5-F57BBE20EEDB}");
		public static readonly Guid RestrictToHDAServer = new Guid("{D39C5901-EA4C-4AC2-AC28-817F069D8555}");
	}
}
