namespace BelvaLia.Interpreters.Core.Elements.ServiceParameters
{
    /// <summary>
    /// An element whose inner elements are wired through its connections (function block
    /// parameters among them).
    /// </summary>
    public interface IHasInnerElements : IConnectionHolder
    {
    }
}
