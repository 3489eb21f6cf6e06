/*
 * Contract for request objects that carry a readable and settable string Token.
 */
namespace SoltaRio.Shared.Interfaces
{
  public interface IWcfRequest {
    string Token { get; set; }
  }
}
