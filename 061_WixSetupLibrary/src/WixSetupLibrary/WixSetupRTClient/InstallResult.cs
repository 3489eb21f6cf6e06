/*
 * Holds one shared install status, set by other code and starting at Empty.
 */
namespace WixSetupLibrary.WixSetupRTClient
{
    public static class InstallResult
    {
        public enum InstalStatusEnum { OK, Error, Abort, Empty, ErrorAdditional };
        /// <summary>
        /// Empty means no outcome has been recorded yet.
        /// </summary>
        public static InstalStatusEnum InstalStatus = InstalStatusEnum.Empty;
    }
}
