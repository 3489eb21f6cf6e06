/*
 * Prefixes that Main matches against the first argument to pick the service.
 */
namespace ms4dx86proxy
{
  internal class ProxyType
  {
    public const string OpcHda = "opcHda";
    public const string OpcDa = "opcDa";
  }
}
