namespace SelbeLia.Services.ConditionsService
{
    /// <summary>
    /// Перечиcления для описания функционального типа доп.свойств (Условий)
    /// </summary>
    public enum ConditionType
    {
        System,
        Fb,
        Variable
    }

    /// <summary>
    /// Перечисление функциональных групп доп.свойств (Условий)
    /// </summary>
    public enum ConditionGroup
    {
        /// <summary>
        /// -1 marks conditions that belong to no group; the values after it count up from 0.
        /// </summary>
        None = -1,
        Opc,
        RangeControl,
        SpeedControl
    }
}
