namespace SelbeLia.Types
{
    /// <summary>
    /// Текст модификаторов в объявлениях ST: значение NONE не пишется.
    /// </summary>
    public static class TypesStrHlp
    {
        public static string ToStr(this ModifierTypes modifier)
        {
            return modifier == ModifierTypes.NONE ? "" : modifier.ToString();
        }

        public static string ToStr(this EdgeTypes edge)
        {
            return edge == EdgeTypes.NONE ? "" : edge.ToString();
        }
    }
}
