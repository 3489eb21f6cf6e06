namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Делегат, описывающий обработчик события изменения значений свойств
    /// экземпляра объекта визуализации.
    /// Возбуждается в <see cref="InstanceBase.OnItemChanged"/> или одном из её перегружаемых в
    /// наследниках методов, если изменено значение свойств объекта визуализации.
    /// Это событие подобно <see cref="VisualInstance.VisualItemChanged"/> - возбуждается таже,
    /// но при изменении свойств объекта визуализации, а не проекта, и его сигнатура отличается,
    /// чтобы количество свойств было минимальным.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void NotifyVisualItemChangedEventHandler(VisualInstance sender,
        NotifyVisualItemChangedEventEventArgs e);
}
