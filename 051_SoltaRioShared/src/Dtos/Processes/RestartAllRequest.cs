/*
 * Request type whose only member, Token, is marked DataMember.
 */
using SoltaRio.Shared.Interfaces;
using System.Runtime.Serialization;

namespace SoltaRio.Shared.Dtos.Processes
{
    public class RestartAllRequest : IWcfRequest
    {
        [DataMember]
        public string Token { get; set; }
    }
}
