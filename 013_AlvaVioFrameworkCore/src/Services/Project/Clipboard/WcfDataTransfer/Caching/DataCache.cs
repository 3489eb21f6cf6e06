/*
 * Holds one keyed value at a time. SetData replaces the key and the value together, and Reset
 * clears both to null, so a lookup by key misses until the next SetData.
 */
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Caching
{
    public class DataCache<TData> : IDataCache<TData> where TData : class
    {
        [XmlIgnore]
        public TData CurrentData { get; private set; }

        [XmlIgnore]
        public string CurrentDataKey { get; private set; }

        public void SetData(string key, TData dto)
        {
            CurrentDataKey = key;
            CurrentData = dto;
        }

        public void Reset()
        {
            CurrentDataKey = null;
            CurrentData = null;
        }
    }
}
