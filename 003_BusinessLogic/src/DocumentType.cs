/*
 * Describes the four document kinds, each with a display name, an integer key and two time
 * periods, and keeps them in a fixed table. DocumentTypes fills that table in its constructor,
 * keyed by EDocType, and looks entries up either by integer key or by a Document's own type. The
 * period properties read and write seconds as text, and also give milliseconds and ticks for
 * timers and comparisons.
 */
using System;
using SelbeLiaLib;
using AlvaVio.Library;
using System.Collections;

namespace BusinessLogic
{
    [Serializable()]
    public class DocumentType
    {
        private string _name;

        private EDocType _docType;
        private TimeSpan _refreshPeriod;
        private TimeSpan _actualPeriod;
        private bool _useActualPeriod;
        private int _key;

        public DocumentType(string name, EDocType docType, TimeSpan refreshPeriod, TimeSpan actualPeriod, int key, bool useActualPeiod)
        {
            _name = name;

            _docType = docType;
            _refreshPeriod = refreshPeriod;
            _actualPeriod = actualPeriod;
            _key = key;
            _useActualPeriod = useActualPeiod;
        }

        public bool UseActualPeriod
        {
            get { return _useActualPeriod; }
            set { _useActualPeriod = value; }
        }

        public int Key
        {
            get { return _key; }
        }

        public string Name
        {
            get { return _name; }
        }

        public EDocType DocType
        {
            get { return _docType; }
        }

        public string RefreshPeriod
        {
            // Converts with the current culture, so the text only round-trips through the setter
            // under the same culture; 2.5 seconds reads as "2.5" or "2,5".
            get { return (_refreshPeriod.TotalSeconds.ToString()); }
            set
            {
                // Text that fails to parse, including null, is silently ignored and the old period
                // stays; "1.5" becomes 15,000,000 ticks.
                try
                {
                    long ticks = (long)(double.Parse(value) * TimeSpan.TicksPerSecond);
                    _refreshPeriod = new TimeSpan(ticks);
                }
                catch { }
            }
        }

        public int RefreshPeriodForTimer
        {
            get
            {
                // Truncated to whole milliseconds; the 10-second entry built in DocumentTypes
                // gives 10000.
                return (int)_refreshPeriod.TotalMilliseconds;
            }
        }

        /// <summary>
        /// Устанавливает/возвращает актуальность данных за период
        /// </summary>
        public string ActualPeriod
        {
            get { return _actualPeriod.TotalSeconds.ToString(); }
            set
            {
                // Unlike RefreshPeriod, text that fails to parse here throws to the caller instead
                // of being ignored.
                long ticks = (long)(double.Parse(value) * TimeSpan.TicksPerSecond);
                _actualPeriod = new TimeSpan(ticks);
            }
        }

        public long TicksOfActualPeriod
        {
            get { return _actualPeriod.Ticks; }
        }
    }

    [Serializable()]
    public class DocumentTypes 
    {
        private Hashtable _items = new Hashtable();

        public DocumentTypes()
        {
            DocumentType dt;
            // Keys 0 to 3 must stay unique because GetDocType(int) returns the first match; both
            // periods are equal for each kind, 10 seconds for dtMnemo and 30 seconds for dtTrend
            // and dtJournal.
            dt = new DocumentType("Мнемосхема", EDocType.dtMnemo, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), 0,  true);
            _items[EDocType.dtMnemo] = dt;
            dt = new DocumentType("Рапорт", EDocType.dtReport, TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(10), 1,  true);
            _items[EDocType.dtReport] = dt;
            dt = new DocumentType("Тренд", EDocType.dtTrend, TimeSpan.FromMinutes(0.5), TimeSpan.FromMinutes(0.5), 2, true);
            _items[EDocType.dtTrend] = dt;
            dt = new DocumentType("Журнал", EDocType.dtJournal, TimeSpan.FromMinutes(0.5), TimeSpan.FromMinutes(0.5), 3, true);
            _items[EDocType.dtJournal] = dt;
        }

        public DocumentType GetDocType(int key)
        {
            // Linear search over a fresh array copy; a key that is not found throws instead of
            // returning null.
            foreach (DocumentType dt in Items)
            {
                if (dt.Key == key)
                    return dt;
            }
            throw new Exception("Не могу найти DocumentType с Key = " + key.ToString());
        }

        public DocumentType[] Items
        {
            // Builds a new array on every call from the Hashtable values, so the order need not
            // follow the constructor order.
            get { return (DocumentType[])ArrayHlp.MakeArray(_items.Values, typeof(DocumentType)); }
        }

        public DocumentType GetDocType(Documents.Document document)
        {
            EDocType type = document.DocumentType;
            // Looked up by the document's EDocType, so a type that the constructor never added
            // throws.
            if (_items.ContainsKey(type))
                return (DocumentType)_items[type];
            else
                throw new Exception("Не могу найти DocumentType для " + type.ToString());
        }
    }
}
