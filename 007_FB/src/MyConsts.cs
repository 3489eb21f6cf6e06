/*
 * Holds fixed class IDs identifying which object kinds a container accepts, plus a GUID string
 * constant named for a visual control chooser.
 */
using System;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop;
using AlvaVio.Library;
using SelbeLiaLib;

namespace FB
{
	public class MyConsts
	{
		/// <summary>
		/// какие объекты можно вставить в контейнер.  определяется GUID-ом объекта
		/// </summary>
		static public readonly Guid clsidPin      = new Guid("55795F2B-E1B1-11D2-95EA-000000000000");
		static public readonly Guid clsidPout     = new Guid("A6590624-D3E5-11D3-AA8C-00504E05B4C7");
		static public readonly Guid clsidMultiPin = new Guid("4D6FE862-AAEA-434C-BA28-1B0D716B4445");
		public const string VisualControlChooserGuid = "2F2F1A27-04F6-47cf-A858-9EEFBD68C0D4";
	}
}
