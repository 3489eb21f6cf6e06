/*
 * Holds one global mutable string field that starts out empty.
 */
namespace WixSetupLibrary.WixCommon
{
    public static class ProgramStaticNames
    {
        public static string MasterPlcUserSettings = string.Empty;
    }
}
