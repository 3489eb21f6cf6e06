/*
 * Document stored as html files, read through report requests, and ranked 4, between trends and
 * journals.
 */
using System;
using BusinessLogic.Request;
using SelbeLia.Hlp;

namespace BusinessLogic.Documents
{
    public class Report : Document
    {
        public Report(IAttributeHlp attribute) : base(attribute) { }
        public override String FileExtension { get { return "html"; } }

        public override Type ContentRequestType { get { return typeof(ReportRequest); } }
        
        public override int Order { get { return 4; } }
    }
}
