/*
 * Groups the inputs for opening a trend document into public fields; the nullable start, end and
 * interval stay null until set, the owner handle starts as IntPtr.Zero and the document type
 * starts as a table.
 */
using SelbeLia.Hlp;
using SelbeLiaLib;
using System;
using System.Collections.Generic;

namespace SelbeLia
{
    public class OpenTrendParameters
    {
        public IAttributeHlp Attribute;
        public DateTime? From;
        public TimeSpan? Interval;
        public ITreeItemHlp Item;
        public List<ITreePinHlp> Parameters;
        public IntPtr Owner = IntPtr.Zero;
        public EDocType DocType = EDocType.DocTypeTable;
        public DateTime? Till;
        public object View;
        public bool EventsEnabled;
        public object EventFilters;
        public bool TopMost;
        public bool AutoScroll;
        public string Title;
    }
}
