using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLia.RT;


namespace SelbeLia.Network
{
    /// <summary>
    /// Интерфейс сервиса связи с сервером OPC UA
    /// </summary>
    public interface IUaNetClientService
    {
        /// <summary>
        /// Получение значения пина с указанного компонента связи через подключенные узлы удаленных концов
        /// по полному импорту, когда коллекция аттрибутов ремоут концов выбрана пустой.
        /// </summary>
        /// <param name="nTargetCompIndex">Целевой компонент связи</param>
        /// <param name="targetPinIdStates">DEF пинов ремоут концов</param>
        /// <param name="proxyPins">Прокси пины, созданные на КЛИЕНТСКОМ сервере для пинов ремоут концов</param>
        Pair<int, PinValue>[] ConnectForeignSourcesToCycle(int nTargetCompIndex, TARGET_PIN_ID[] targetPinIdStates, out RTPinHlp[] proxyPins);

        /// <summary>
        /// Получение значения с указанного компонента связи через подключенные узлы удаленных концов
        /// при указании всех удаленных концов без учета коллекции аттрибутов
        /// </summary>
        /// <param name="nTargetCompIndex">Целевой компонент связи</param>
        /// <param name="targetPinIdStates">DEF пинов ремоут концов</param>
        /// <param name="proxyPins">Прокси пины, созданные на КЛИЕНТСКОМ сервере для пинов ремоут концов</param>
        Pair<int, PinValue>[] ConnectForeignSourcesToCycleState(int nTargetCompIndex, TARGET_PIN_ID_STATE[] targetPinIdStates, out RTPinHlp[] proxyPins);

        /// <summary>
        /// Получение признака использования узлов подключения удаленных концов-сервера
        /// </summary>
        /// <param name="compIndex">Индекс компонента связи</param>        
        bool GetUseNetConnections(int compIndex);

        /// <summary>
        /// Получение сетевого компонента связи
        /// </summary>
        /// <param name="compIndex">Индекс компонента связи</param>        
        IUaNetClientComp GetNetComp(int compIndex);

        /// <summary>
        /// Blocks the caller until the OPC UA subscription described by param is ready.
        /// </summary>
        void WaitOPCUASubscription(string param);
    }

}
