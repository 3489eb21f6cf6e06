/*
 * Text comparison outcomes: present in both, only in the target, only in the source, or different.
 */
namespace AlvaVio.Library
{
    public enum TextCompareState
    {
        Both,
        OnlyInTarget,
        OnlyInSource,
        Diff
    }
}
