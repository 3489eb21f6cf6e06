using System.Collections.Generic;
using SelbeLia.Hlp;
using SelbeLia.Archive.Data.Aggregates;



namespace SelbeLia.Archive.Aggregates

{

    /// <summary>
    /// Делегат наследников ParameterWorkUpBase. В него передают оба времени, что происходит при интегрировании
    /// </summary>
    /// <param name="values">Список значений для обработки</param>
    /// <param name="workUpParameter">Необходимые параметры по аггрегату</param>
    /// <param name="start">Начальное время, но учетом начала запроса (subgrid)</param>
    /// <param name="stop">Конечное время, но учетом конца запроса (subgrid)</param>
    /// <param name="settings">Настройки обработки</param>
    /// <returns>Возвращает результат обработки</returns>
    public delegate object ParameterWorkUpHandler(List<PinValue> values, ref System.DateTime start, ref System.DateTime stop,
        object workUpParameter, ProcessingSettings settings);

}
