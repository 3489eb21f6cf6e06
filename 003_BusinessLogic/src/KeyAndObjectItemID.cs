/*
 * Immutable pair of a tree object's ID and a document key; SelbeLiaSession fills the key from the
 * attribute name of the last opened document.
 */
using System;

namespace BusinessLogic
{
    [Serializable()]
    public class KeyAndObjectItemID
    {
        private int _id;
        private string _key;

        public KeyAndObjectItemID(int id, string key)
        {
            _id = id;
            _key = key;
        }

        /// <summary>
        /// ID объекта из дерева
        /// </summary>
        public int ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Key документа
        /// </summary>
        public string Key
        {
            get { return _key; }
        }
    }
}
