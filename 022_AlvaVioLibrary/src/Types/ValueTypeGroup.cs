namespace AlvaVio.Library.Types
{
    /// <summary>
    /// Группа типа значения (ValueTypeHlp.GetGroup).
    /// </summary>
    public enum ValueTypeGroup
    {
        Empty,
        Boolean,
        Integer,
        Float,
        String,
        Date,
        TimeSpan
    }
}
