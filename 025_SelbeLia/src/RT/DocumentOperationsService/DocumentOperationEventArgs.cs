/*
 * Carries an operation's final error text and success flag to OnComplete handlers; both are fixed
 * at construction.
 */
using System;

namespace SelbeLia.RT.DocumentOperationsService
{
    public class DocumentOperationEventArgs: EventArgs
    {
        public DocumentOperationEventArgs( string error, bool succeed )
        {
            Errors = error;
            Succeed = succeed;
        }

        public string Errors
        {
            get;
            private set;
        }

        public bool Succeed
        {
            get;
            private set;
        }
    }
}
