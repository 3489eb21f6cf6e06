/*
 * Item contract whose name, GUID and checked state are settable, while its category, description
 * and read-only flag are get-only.
 */
using System;

namespace AlvaVio.Library.Gui
{
    public interface IInfoItem
    {
        string Name { get; set; }
        Guid GUID { get; set; }
        string Category { get; }
        string Description { get; }
        bool ReadOnly { get; }
        bool Checked { get; set; }
    }
}
