namespace SoltaRio.Wcf
{
    using System;

    ///<summary>
    /// Exception base class that survices WCF transport and has indication whethe
    /// it is friendly for the user.
    ///</summary>
    public class TransferableException : Exception
    {
        ///<summary>
        /// Is the interface message user friendly and can be displayed to the user.
        ///</summary>
        public bool IsUserFriendly { get; set; }

        ///<summary>
        /// New instance with message and inner exception
        ///</summary>
        public TransferableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        ///<summary>
        /// New instance without an inner exception.
        ///</summary>
        public TransferableException(string message)
            : base(message)
        {
        }
    }
}
