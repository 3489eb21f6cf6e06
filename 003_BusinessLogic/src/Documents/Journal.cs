/*
 * Document stored as html files, read through interval requests, and ranked 5, after reports and
 * trends.
 */
using System;
using BusinessLogic.Request;
using SelbeLia.Hlp;

namespace BusinessLogic.Documents
{
    public class Journal : Document
    {
        public Journal(IAttributeHlp attribute) : base(attribute) { }
        public override String FileExtension { get { return "html"; } }

        public override Type ContentRequestType { get { return typeof(IntervalContentRequest); } }

        public override int Order { get { return 5; } }
    }
}
