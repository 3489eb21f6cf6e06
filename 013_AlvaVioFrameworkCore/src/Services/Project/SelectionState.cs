/*
 * Bit flags for how an object is selected or hovered, either directly or through inherit, link or
 * logic relations to parents or children. Each value is a distinct power of two, so states
 * combine.
 */
namespace AlvaVio.Framework.Core.Services.Project
{
    using global::System;

    /// <summary>
    /// Состояние выделения объекта.
    /// </summary>
    [Flags]
    public enum SelectionState
    {
        Selection = 1,
        InheritParentSelection = 2,
        LinkParentSelection = 4,
        InheritParentHover = 8,
        LinkParentHover = 16,
        MouseHover = 32,
        LogicParentSelection = 64,
        LogicParentHover = 128,
        InheritChildSelection = 256,
        LinkChildSelection = 512,
        InheritChildHover = 1024,
        LinkChildHover = 2048,
        LogicChildSelection = 4096,
        LogicChildHover = 8192,
        AnyLinkParentHover = 16384,
        /// <summary>
        /// The largest flag is 32768, so all sixteen states fit in the low sixteen bits.
        /// </summary>
        AnyLinkChildHover = 32768
    }
}
