/*
 * Two read-only tree node flags: ShowInTrend and ShowInJournal.
 */
namespace AlvaVio.Library
{
    public interface ITreeNodeVisibility
    {
        bool ShowInTrend { get; }
        bool ShowInJournal { get; }
    }
}
