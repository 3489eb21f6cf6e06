/*
 * Saves a document over a chosen time window instead of a single moment. Interval holds one of the
 * labels from MyConsts.Intervals, GetStartByString turns that label into the start of the window,
 * and DocumentSave passes From and Till as an XML filter to the shared save in ContentRequest.
 */
using System;
using SelbeLiaLib;
using BusinessLogic.Documents;
using Document = BusinessLogic.Documents.Document;
using System.Collections;
using System.Xml;

namespace BusinessLogic.Request
{
    public class IntervalContentRequest : ContentRequest
    {
        private string _interval = MyConsts.Intervals[0];

        public IntervalContentRequest(Document document)
            : base(document)
        {
        }

        public string Interval
        {
            get { 
                // Null or empty always reads as the first label, so callers never see an empty
                // interval.
                if (string.IsNullOrEmpty(_interval))
                    return MyConsts.Intervals[0];
                return _interval;
            }
            set {
                if (string.IsNullOrEmpty(value))
                {
                    _interval = MyConsts.Intervals[0];
                    return;
                }
                // Only exact labels from MyConsts.Intervals are accepted; anything else throws and
                // the previous value stays.
                if ((new ArrayList(MyConsts.Intervals)).Contains(value) == false)
                    throw new ArgumentException("Не верный интервал времени Interval: [" + value + "]", "Interval");
                _interval = value;
            }
        }

        private DateTime GetStartByString(string interval)
        {
            switch (interval)
            {
                case "1 минута":
                    return DateTime.Now - TimeSpan.FromMinutes(1);
                case "15 минут":
                    return DateTime.Now - TimeSpan.FromMinutes(15);
                case "1 час":
                    return DateTime.Now - TimeSpan.FromHours(1);
                case "1 смена":
                    // The shift label starts at the begin time of the active worktime instead of a
                    // fixed span back.
                    return _document.TreeItem.Project.CurrentComputer.Worktimes.ActiveWorktime.NowBeginTime;
                case "1 сутки":
                    return DateTime.Now - TimeSpan.FromDays(1);
                case MyConsts.ThreeDays:
                    return DateTime.Now - TimeSpan.FromDays(3);
                case MyConsts.TenDays:
                    return DateTime.Now - TimeSpan.FromDays(10);
                case MyConsts.ThirtyDays:
                    return DateTime.Now - TimeSpan.FromDays(30);
                default:
                    throw new ArgumentException("Не верный интервал времени Interval: " + interval, "Interval");
            }
        }

        protected override void DocumentSave(string fileName)
        {
            // For the one-hour label this gives From one hour before now and Till now, both in
            // local XML date-time format.
            string filter = string.Format("<Settings From='{0}' Till='{1}'/>",
                XmlConvert.ToString(GetStartByString(Interval), XmlDateTimeSerializationMode.Local),
                XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local)); //Устанавливает окончание интервала.

            DoDocumentSave(fileName, filter, SaveTimeout);
        }
    }
}
