using System;

namespace BusinessLogic.Exceptions
{
    /// <summary>
    /// The runtime has no last opened document (SelbeLiaSession.KeyAndObjectItemIdOfLastOpenedDocument);
    /// the synchronization then only refreshes the panel.
    /// </summary>
    public class LastOpenedDocumentReturnNullException : Exception
    {
    }
}
