namespace Stimulsoft.Report
{
    /// <summary>
    /// Specifies the report component level.
    /// </summary>
    public enum StiLevel
    {
        /// <summary>
        /// Specifies the basic level.
        /// </summary>
        Basic = 0,

        /// <summary>
        /// Specifies the standard level.
        /// </summary>
        Standard = 1,

        /// <summary>
        /// Specifies the professional level.
        /// </summary>
        Professional = 2
    }
}
