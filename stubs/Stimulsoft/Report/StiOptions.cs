// Stand-in for Stimulsoft's StiOptions (Stimulsoft.Report), not served: the designer options that the
// property grid reads and sets.
namespace Stimulsoft.Report
{
    public sealed partial class StiOptions
    {
        public sealed partial class Designer
        {
            public sealed class PropertyGrid
            {
                /// <summary>
                /// Property names are shown localized.
                /// </summary>
                public static bool Localizable { get; set; } = true;

                /// <summary>
                /// The level of the properties shown.
                /// </summary>
                public static StiLevel PropertyLevel { get; set; } = StiLevel.Professional;

                /// <summary>
                /// The grid offers the menu that chooses the level.
                /// </summary>
                public static bool AllowShowConfiguration { get; set; } = true;
            }
        }
    }
}
