/*
 * Action that pairs a source and a target ComplexValue with an Operation to apply. The file also
 * defines the Operation enum, which connections use as well.
 */
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    /// <summary>
    /// Представляет действие, задающее значение параметру.
    /// </summary>
    public class SetParameterValueAction : Action
    {
        public ComplexValue SourceValue { get; set; }

        public ComplexValue TargetValue { get; set; }

        public Operation Operation { get; set; }

        public override string Type
        {
            get { return "SetParameterValue"; }
        }
    }
}

namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// Выполнить операцию
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// None is the enum's default value, so a new action or connection holds None until its
        /// Operation is assigned.
        /// </summary>
        None,
        Increment,
        Decrement,
        Or,
        And,
        Xor,
        Not,
        ForcePropertyTo,
        Add,
        Subtract,
        Multiply,
        Divide,
        Max,
        Min,
        Mod,
        /// <summary>
        /// Получить значение источника (операция связи)
        /// </summary>
        Get
    }
}
