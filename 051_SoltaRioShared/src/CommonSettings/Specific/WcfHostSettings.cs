/*
 * Immutable holder of the suffix passed to its constructor, exposed through IWcfHostSettings.
 */
using SoltaRio.Shared.CommonSettings.Abstractions;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class WcfHostSettings : IWcfHostSettings
    {
        public string Suffix { get; }

        public WcfHostSettings(string suffix)
        {
            Suffix = suffix;
        }

    }
}
