using System;

namespace SelbeLiaLib
{
    /// <summary>
    /// A function block of the runtime seen from its pins: the block's input and output pin
    /// objects.
    /// </summary>
    public interface IRTBlock
    {
        void GetPin(out object ppPin);
        void GetPout(out object ppPout);
    }

    /// <summary>
    /// The event function block of an event item: its message pattern.
    /// </summary>
    public interface IEventFB
    {
        string Pattern { get; set; }
    }

    /// <summary>
    /// An object that belongs to a tree object (its permissions); null detaches it.
    /// </summary>
    public interface ITreeObjectAttachedProperty
    {
        object TreeObject { set; }
    }

    /// <summary>
    /// The rights the project registers: the address of an array of RIGHT_DEF records and its
    /// length.
    /// </summary>
    public interface IRightList
    {
        void GetRights(out int pnCount, IntPtr ppRights);
    }

    [Flags]
    public enum ERightCategoryFlags
    {
        /// <summary>
        /// A category of document rights: one right a document type.
        /// </summary>
        RCF_DOCUMENT_RIGHT = 1,
    }

    /// <summary>
    /// Base document types of the document types list; from UserTypesMin on are the user
    /// types, listed as subtypes of that entry.
    /// </summary>
    public enum DocBaseTypes
    {
        UserTypesMin = 1000,
    }

    [Flags]
    public enum EKKSEditOptions : ushort
    {
        /// <summary>
        /// The KKS is not set on the item itself (it comes from the parent).
        /// </summary>
        koDefault = 1,
    }
}
