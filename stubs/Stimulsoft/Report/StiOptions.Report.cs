// Stand-in for Stimulsoft's StiOptions (Stimulsoft.Report), not served: the engine, designer and viewer
// options that the report service sets (configuration file paths, the designer's saving and menu
// options, help and theme), and the registered data source types.
using System.Collections.Generic;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
    public sealed partial class StiOptions
    {
        public sealed class Configuration
        {
            /// <summary>
            /// The report configuration file the designer reads.
            /// </summary>
            public static string DefaultReportConfigPath { get; set; }

            /// <summary>
            /// The report settings file the designer reads and writes.
            /// </summary>
            public static string DefaultReportSettingsPath { get; set; }
        }

        public sealed partial class Designer
        {
            public static bool DontSaveEditorConfig { get; set; }

            public static bool DontSaveDesignerConfig { get; set; }

            public static bool DontSaveDockingPanelsConfig { get; set; }

            public static bool DontSaveFormsSettings { get; set; }

            public static bool DontAskSaveReport { get; set; }

            public static bool HtmlPreviewReportVisible { get; set; } = true;

            public sealed class Ribbon
            {
                public static bool ShowHelp { get; set; } = true;

                public static bool ShowAbout { get; set; } = true;

                public static bool ShowLocalizationMenu { get; set; } = true;

                public static bool ShowMainMenuClose { get; set; } = true;

                public static bool ShowMainMenuExit { get; set; } = true;
            }

            public sealed class MainMenu
            {
                public static bool ShowSelectLanguage { get; set; } = true;

                public static bool ShowFileExit { get; set; } = true;

                public static bool ShowHelp { get; set; } = true;

                public static bool ShowHelpAboutProgramm { get; set; } = true;

                public static bool ShowHelpFaqPage { get; set; } = true;

                public static bool ShowHelpProductHomePage { get; set; } = true;

                public static bool ShowHelpSupport { get; set; } = true;
            }
        }

        public sealed class Appearance
        {
            public static bool ShowFormsHelp { get; set; } = true;

            public static bool ShowTooltipsHelp { get; set; } = true;
        }

        public sealed class Wpf
        {
            /// <summary>
            /// The name of the theme the designer and viewer open with.
            /// </summary>
            public static string CurrentTheme { get; set; }

            public sealed class Themes
            {
                public const string Office2013Theme = "Office2013";
            }
        }

        public sealed class Services
        {
            /// <summary>
            /// The data source types the designer offers.
            /// </summary>
            public static List<StiDataSource> DataSource { get; } = new List<StiDataSource>();
        }
    }
}
