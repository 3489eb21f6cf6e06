/*
 * Converts between OPC HDA interop structures and .NET values: FILETIME-based times become UTC
 * DateTime values, and ItemResult arrays are copied into unmanaged OPCHDA_ITEM arrays.
 * MarshalItemResults builds the item array and an error array, calling MarshalItemResult for each
 * result. MarshalItemResult in turn allocates and fills the per-value buffers.
 */
namespace SelbeLia.Archive.Data.Adapters
{
    using AlvaVio.Library.Interop.WinAPI;
    using System;
    using System.Runtime.InteropServices;
    using SelbeLia.Hlp.Pins;
    using FILETIME = AlvaVio.Library.Interop.WinAPI.FILETIME;

    public class HDAInterop
    {
        /// <summary>
        /// Computed once from the marshalled layout and used as the stride between items in the
        /// unmanaged array.
        /// </summary>
        public static readonly int SizeOPCHDA_ITEM = Marshal.SizeOf(typeof(OpcRcw.Hda.OPCHDA_ITEM));

        public static DateTime From_tagOPCHDA_TIME(SelbeLiaLib.tagOPCHDA_TIME htTime)
        {
            return Interfaces.SelbeLiaConversions.FILETIMEToDateTimeUtc(htTime.ftTime);
        }

        /// <summary>
        /// Allocates two CoTaskMem blocks sized by results.Length: one OPCHDA_ITEM and one 4-byte
        /// error code per result. Every error is written as 0 and every item gets client handle 0;
        /// with 3 results the error block is 12 bytes.
        /// </summary>
        public static void MarshalItemResults(ItemResult[] results, out IntPtr values, out IntPtr errors)
        {
            int i;
            values = Marshal.AllocCoTaskMem(results.Length * SizeOPCHDA_ITEM);
            errors = Marshal.AllocCoTaskMem(results.Length * 4);
            for (i = 0; i < results.Length; i++)
            {
                ItemResult result = results[i];
                // Item address is the base plus stride times index.
                IntPtr ptr = values + (SizeOPCHDA_ITEM * i);
                Marshal.StructureToPtr(MarshalItemResult(result, 0), ptr, false);
                Marshal.WriteInt32(errors, 4 * i, 0);
            }
        }

        /// <summary>
        /// dwCount comes from result.Values.Length and sizes three parallel buffers, for values,
        /// timestamps and qualities, so element i of each belongs to result.Values[i]. With 5
        /// values the quality block is 20 bytes.
        /// </summary>
        public static OpcRcw.Hda.OPCHDA_ITEM MarshalItemResult(ItemResult result, uint hClient)
        {
            OpcRcw.Hda.OPCHDA_ITEM opchda_item = new OpcRcw.Hda.OPCHDA_ITEM();
            opchda_item.dwCount = result.Values.Length;
            opchda_item.haAggregate = 0;
            opchda_item.hClient = (int)hClient;
            opchda_item.pvDataValues = Marshal.AllocCoTaskMem(VARIANT.StructSize * opchda_item.dwCount);
            opchda_item.pftTimeStamps = Marshal.AllocCoTaskMem(FILETIME.StructSize * opchda_item.dwCount);
            opchda_item.pdwQualities = Marshal.AllocCoTaskMem(4 * opchda_item.dwCount);
            for (int i = 0; i < opchda_item.dwCount; i++)
            {
                // Element i sits at base + StructSize * i.
                IntPtr ptr = opchda_item.pvDataValues + (VARIANT.StructSize * i);
                Marshal.StructureToPtr(VARIANT.FromObject(result.Values[i].Value), ptr, false);
                IntPtr destination = opchda_item.pftTimeStamps + (FILETIME.StructSize * i);
                Marshal.StructureToPtr(Conversions.DateTimeUtcToFILETIME(result.Values[i].Time), destination, false);
                Marshal.WriteInt32(opchda_item.pdwQualities, 4 * i, (int)result.Values[i].Quality.Code);
            }
            return opchda_item;
        }

        public static DateTime FromOPCHDA_TIME(OpcRcw.Hda.OPCHDA_TIME time)
        {
            return Conversions.FILETIMEToDateTimeUtc(FromOPCHDA_FILETIME(time.ftTime));
        }

        /// <summary>
        /// Copies the two 32-bit halves into the library FILETIME, casting each from int to uint.
        /// </summary>
        public static FILETIME FromOPCHDA_FILETIME(OpcRcw.Hda.OPCHDA_FILETIME time)
        {
            FILETIME filetime;
            filetime.dwLowDateTime = (uint)time.dwLowDateTime;
            filetime.dwHighDateTime = (uint)time.dwHighDateTime;
            return filetime;
        }
    }
}
