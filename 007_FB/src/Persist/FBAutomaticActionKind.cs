/*
 * Enumeration of automatic action kinds; None is first, so its value is zero.
 */
using System.Xml.Serialization;
using SelbeLia.Common;

namespace FB.Persist
{
    public enum FBAutomaticActionKind
    {
        None,
        SetVisualPout,
        CallDelegate,
        MoreLessSignalControl
    }
}
