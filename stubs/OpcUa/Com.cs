// Stand-in for the OPC UA SDK's COM interop helpers (Opc.Ua.Com, not served by NuGet here): only the member the
// controller configuration calls, the OPC DA quality of an OPC UA status code.
namespace Opc.Ua.Com
{
    public static class ComUtils
    {
        /// <summary>
        /// The DA quality word for a status code: Good 0xC0, Uncertain 0x40, Bad 0x00 (the quality bits of OPC DA).
        /// </summary>
        public static int GetQualityCode(StatusCode code)
        {
            if (StatusCode.IsGood(code))
                return 0xC0;
            return StatusCode.IsBad(code) ? 0x00 : 0x40;
        }
    }
}
