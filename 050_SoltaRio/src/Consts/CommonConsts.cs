namespace SoltaRio.Consts
{
    /// <summary>
    /// Common constants
    /// </summary>
    public class CommonConsts
    {
        /// <summary>
        /// c'tor
        /// </summary>
        public CommonConsts()
        {
        }

        /// <summary>
        /// Mplc.exe fixed endpoint
        /// </summary>
        public static string MplcExe = "mplc.exe";
    }
}
