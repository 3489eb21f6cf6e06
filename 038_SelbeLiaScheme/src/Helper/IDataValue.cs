namespace SelbeLia.Scheme.Helper
{
    /// <summary>
    /// Значение системного параметра со статусом (код статуса OPC UA).
    /// </summary>
    public interface IDataValue
    {
        uint StatusCode { get; }
    }
}
