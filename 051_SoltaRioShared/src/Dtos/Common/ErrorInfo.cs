/*
 * Data contract holding error text and an IsUserFriendly flag sent alongside it.
 */
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Common
{
    [DataContract]
    public class ErrorInfo
    {
        [DataMember]
        public string ErrorText { get; set; }
        [DataMember]
        public bool IsUserFriendly { get; set; }
    }
}
