/*
 * Protocol kinds with fixed values, from MasterPLC at zero through OData at three.
 */
namespace BelvaLia.Interpreters.Core.Elements.Protocol
{
    /// <summary>
    /// Тип протокола
    /// </summary>
    public enum ProtocolType
    {
        MasterPLC = 0,
        REST = 1,
        SOAP = 2,
        OData = 3
    }
}
