using AlvaVio.Library;
using SelbeLia.Hlp;



namespace SelbeLia.Archive.Data.Requests

{

    /// <summary>
    /// Описание делегата для процедур обработки данных
    /// </summary>
    /// <param name="values">Обрабатываемые данные</param>
    /// <param name="args">Аргументы процедуры</param>
    public delegate PinValue[] ProcessingDelegate(PinValue[] values, object[] args);

}
