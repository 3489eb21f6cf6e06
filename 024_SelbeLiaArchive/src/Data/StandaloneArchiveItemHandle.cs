/*
 * Implements IArchiveItemHandle from just a numeric ID and a value type, with no host tree object
 * behind it. ItemID, ItemIDForScada, UniqueID, FullId and ArchiveName are all derived from that
 * one ID. HostItem returns null and IntervalId throws NotSupportedException, so callers must not
 * rely on either. Equality and hashing also use only the ID, so this handle equals any
 * IArchiveItemHandle that reports the same ItemID.
 */
using System;
using SelbeLia.Hlp.Archive;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Data
{
    /// <summary>
    ///  ArchiveItemHandle для работы с DataServer вне  SelbeLia RT
    /// </summary>
    public class StandaloneArchiveItemHandle : IArchiveItemHandle
    {
        private int _itemID;
        private Type _valueType;

        public StandaloneArchiveItemHandle(int itemID, Type valueType)
        {
            _itemID = itemID;
            _valueType = valueType;
        }

        #region ArchiveItemHandle Members

        public int ItemID
        {
            get { return _itemID; }
        }

        public ITreeObjectHlp HostItem
        {
            // Code reading HostItem from this handle has to handle null.
            get { return null; }
        }

        public int ItemIDForScada
        {
            get { return _itemID; }
        }

        public string UniqueID
        {
            get { return _itemID.ToString(); }
        }

        public string FullId
        {
            get { return UniqueID; }
        }

        public Type ValueType
        {
            get { return _valueType; }
        }

        public string ArchiveName
        {
            get { return UniqueID; }
        }

        public int IntervalId
        {
            get { throw new NotSupportedException(); }
        }

        #endregion ArchiveItemHandle Members

        #region Object members

        public override string ToString()
        {
            return "[ID=" + _itemID + "]";
        }

        public override bool Equals(object obj)
        {
            IArchiveItemHandle handle = obj as IArchiveItemHandle;
            return (handle != null) && (this._itemID == handle.ItemID);
        }

        public override int GetHashCode()
        {
            // The hash is the ID itself, which matches Equals comparing only the ID.
            return _itemID;
        }

        #endregion Object members
    }
}
