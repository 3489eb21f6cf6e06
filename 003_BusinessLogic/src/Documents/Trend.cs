/*
 * Document read through interval requests and ranked 3, after every mnemosheme rank.
 */
using System;
using BusinessLogic.Request;
using SelbeLia.Hlp;

namespace BusinessLogic.Documents
{
    public class Trend : Document
    {
        public Trend(IAttributeHlp attribute) : base(attribute) { }
        /// <summary>
        /// Without an operations service copies are jpg files; with one they are png.
        /// </summary>
        public override String FileExtension { get { return String.IsNullOrEmpty(OperationsService) ? "jpg" : "png"; } }

        public override Type ContentRequestType { get { return typeof(IntervalContentRequest); } }

        public override int Order { get { return 3; } }
    }
}
