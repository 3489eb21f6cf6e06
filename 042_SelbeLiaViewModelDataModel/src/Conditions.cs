namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Условие фильтра журнала: Dump дает его запись в строке условия фильтра (Filter.Condition).
    /// </summary>
    public abstract class FilterCondition
    {
        public abstract string Dump();
    }

    /// <summary>
    /// Сравнение поля события (Operand1) со значением (Operand2).
    /// </summary>
    public class CompareCondition : FilterCondition
    {
        public string CompareType;

        public string Operand1;

        public string Operand2;

        public override string Dump()
        {
            return $"{Operand1} {CompareType} '{Operand2?.Replace("'", "\\'")}'";
        }
    }

    /// <summary>
    /// Проверка типа сообщения: Type - идентификатор типа.
    /// </summary>
    public class OfTypeCondition : FilterCondition
    {
        public long Type;

        public override string Dump()
        {
            return $"ofType({Type})";
        }
    }

    /// <summary>
    /// Проверка принадлежности сообщения узлу: OperandUID - идентификатор узла.
    /// </summary>
    public class RelatedToCondition : FilterCondition
    {
        public long OperandUID;

        public override string Dump()
        {
            return $"relatedTo({OperandUID})";
        }
    }
}
