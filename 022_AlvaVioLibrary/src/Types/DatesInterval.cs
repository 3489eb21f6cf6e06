/*
 * Represents a date range that can be switched on or off, plus an XML-persisted form that stores
 * both dates as invariant-culture strings. PersistDatesInterval is built from a DatesInterval for
 * saving, and a DatesInterval built from it parses the strings back through TimeHlp. IsActive and
 * IsExpired compare today's date with the range, and both return false while the range is unused.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Library.Types
{
    /// <summary> Промежуток дат </summary>
    [SerializationType(SerializationType.Xml)]
    public class PersistDatesInterval
    {
        /// <summary> Учитывать промежуток дат </summary>
        [XmlAttribute]
        public bool IsUsed;

        /// <summary> Дата начала </summary>
        [XmlAttribute]
        public string BeginDateStr;

        /// <summary> Дата окончания </summary>
        [XmlAttribute]
        public string EndDateStr;

        /// <summary>Конструктор.</summary>
        public PersistDatesInterval() { }

        /// <summary>Конструктор.</summary>
        public PersistDatesInterval(DatesInterval datesInterval)
        {
            IsUsed = datesInterval.IsUsed;
            // The invariant culture keeps the stored text independent of the current culture.
            BeginDateStr = datesInterval.BeginDate.ToString(CultureInfo.InvariantCulture);
            EndDateStr = datesInterval.EndDate.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary> Дата начала</summary>
        [XmlIgnore]
        public DateTime BeginDate
        {
            // Parsed through TimeHlp on every read; nothing is cached.
            get { return TimeHlp.TryParseDateTime(BeginDateStr); }
        }

        /// <summary> Дата окончания</summary>
        [XmlIgnore]
        public DateTime EndDate
        {
            get { return TimeHlp.TryParseDateTime(EndDateStr); }
        }
    }

    /// <summary> Промежуток дат </summary>
    public class DatesInterval : IEquatable<DatesInterval>
    {
        /// <summary>Конструктор.</summary>
        public DatesInterval()
        {
            // The default range is unused and runs from midnight today to one month later.
            IsUsed = false;
            BeginDate = DateTime.Now.Date;
            // AddMonths clamps to the last day of a shorter month.
            EndDate = BeginDate.AddMonths(1);
        }

        /// <summary>Конструктор.</summary>
        public DatesInterval(DateTime beginDate, DateTime endDate)
        {
            // Supplying both dates switches the range on.
            IsUsed = true;
            BeginDate = beginDate;
            EndDate = endDate;
        }

        /// <summary>Конструктор.</summary>
        public DatesInterval(bool isUsed, DateTime beginDate, DateTime endDate)
        {
            IsUsed = isUsed;
            BeginDate = beginDate;
            EndDate = endDate;
        }

        /// <summary>Конструктор.</summary>
        public DatesInterval(DatesInterval datesInterval)
        {
            IsUsed = datesInterval.IsUsed;
            BeginDate = datesInterval.BeginDate;
            EndDate = datesInterval.EndDate;
        }

        public DatesInterval(PersistDatesInterval datesInterval)
        {
            IsUsed = datesInterval.IsUsed;
            BeginDate = datesInterval.BeginDate;
            EndDate = datesInterval.EndDate;
        }

        /// <summary> Учитывать промежуток дат </summary>
        public bool IsUsed { get; set; }

        /// <summary> Дата начала </summary>
        public DateTime BeginDate { get; set; }

        /// <summary> Дата окончания </summary>
        public DateTime EndDate { get; set; }

        /// <summary> Корректность </summary>
        public bool IsValid
        {
            // Equal dates count as valid, giving a one-day range.
            get { return BeginDate <= EndDate; }
        }

        public bool IsActive
        {
            get
            {
                if (!IsUsed)
                {
                    return false;
                }

                // Compared at midnight, so a BeginDate later in the day today means the range is
                // not active yet, while an EndDate later today still includes today.
                var now = DateTime.Now.Date;
                return (now >= BeginDate) && (now <= EndDate);
            }
        }

        public bool IsExpired
        {
            get
            {
                if (!IsUsed)
                {
                    return false;
                }

                var now = DateTime.Now.Date;
                // For a used range, this is exactly the opposite of IsActive, so a range that has
                // not started yet also counts as expired.
                return (now < BeginDate) || (now > EndDate);
            }
        }

        /// <summary> Вывод строкой</summary>
        public override string ToString()
        {
            return "С '" + TimeHlp.GetReadableDate(BeginDate) + "' по '" + TimeHlp.GetReadableDate(EndDate) + "'";
        }

        public bool Equals(DatesInterval other)
        {
            // Only the two dates are compared; IsUsed does not affect equality.
            return (other != null) && (this.BeginDate == other.BeginDate) && (this.EndDate == other.EndDate);
        }
    }
}
