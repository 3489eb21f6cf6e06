/*
 * CachedErrorTracer prefixes each message with a header and collapses consecutive duplicates
 * before handing them to ErrorTracerHlp. ErrorTracerHlp then passes the text to IErrorTracer as an
 * error or as a plain message.
 */
using SelbeLiaLib;
using System;

namespace SelbeLia.Hlp
{
    public class CachedErrorTracer
    {
        private readonly ErrorTracerHlp _tracer;
        private readonly string _header;
        string _lastMessage;
        int _equalMessageCounter;

        private bool _hasErrors = false;
        public bool HasErrors => _hasErrors;

        public CachedErrorTracer(ErrorTracerHlp tracer, string header)
        {
            _tracer = tracer;
            _header = header;
        }

        public void Report(string msg)
        {
            _hasErrors = true;
            msg = string.Format("{0}: {1}", _header, msg);
            // Repeats are only counted: Report("a"), Report("a"), Report("b") writes "H: a", then
            // a repeat count of 1, then "H: b". The count is written only when a different message
            // arrives.
            if (string.Equals(_lastMessage, msg))
            {
                _equalMessageCounter++;
            }
            else
            {
                if (_equalMessageCounter != 0)
                {
                    _tracer.ReportError(string.Format("Последнее сообщение повторялось {0} раз(раза).{1}", _equalMessageCounter, Environment.NewLine));
                    _equalMessageCounter = 0;
                }
                _lastMessage = msg;
                _tracer.ReportError(_lastMessage);
            }
        }

        public void Report(string msg, params object[] objects)
        {
            // With null arguments the text is used as is, without formatting.
            if (objects != null)
                msg = string.Format(msg, objects);
            Report(msg);
        }
    }

    public class ErrorTracerHlp
    {
        readonly IErrorTracer _tracer;

        public ErrorTracerHlp(IErrorTracer tracer)
        {
            _tracer = tracer;
        }

        /// <summary>
        /// Defaults to reporting as an error.
        /// </summary>
        public void ReportError(string error)
        {
            ReportError(error, true);
        }

        public void ReportError(string error, bool isError)
        {
            if (isError)
                _tracer.ReportError(error);
            else
                _tracer.ReportMessage(error);
        }
    }
}
