/*
 * Contract exposing a single read-only suffix string for the WCF host.
 */
namespace SoltaRio.Shared.CommonSettings.Abstractions
{
    public interface IWcfHostSettings
    {
        string Suffix { get; }
    }
}
