/*
 * Error reply that implements both IWcfResponse and INotification, carrying a token and an
 * ErrorInfo.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Common
{
    [DataContract]
    public class ErrorResponse : IWcfResponse, INotification
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public ErrorInfo ErrorInfo { get; set; }
    }
}
