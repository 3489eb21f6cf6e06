/*
 * String names of the configuration sections: global, processes, ping, log and common.
 */
namespace SoltaRio.Shared.CommonSettings
{
    public static class SectionsNames
    {
        public const string GlobalSection = "GlobalSection";
        public const string ProcessesSection = "ProcessesSection";
        public const string PingSection = "PingSection";
        public const string LogSection = "LogSection";
        public const string CommonSection = "CommonSection";
        
    }
}
