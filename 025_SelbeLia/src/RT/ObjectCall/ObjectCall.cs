/*
 * Declares the contracts for object states and their runtime. IOcManager reads object sets and
 * their states by set id or by tree object. IOcRtManager finds the per-object
 * IOcOneObjectRtManager for a tree object or a pin. That per-object manager hands out an
 * IOcStateContextManager for a state id, and the context creates, connects and removes runtime
 * pins. The three runtime managers are IDisposable, and IPinManager exposes an owner with its
 * inbound and outbound link providers.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Hlp;
using System.Collections.ObjectModel;
// ReSharper disable InconsistentNaming

namespace SelbeLia.RT.ObjectCall
{
    public interface IOcManager
    {
        ObjectSet[] Sets { get; }
        /// <summary>
        /// A Dictionary indexer throws KeyNotFoundException for a missing id, so use TryGetValue or
        /// GetObjectSet where an id may be absent.
        /// </summary>
        Dictionary<long, ObjectSet> SetsById { get; }
        ObjectSet GetObjectSet(long id);
        /// <summary>
        /// Returns an ObservableCollection, so callers can subscribe to CollectionChanged, unlike
        /// the ICollection overload that takes a tree object.
        /// </summary>
        ObservableCollection<ObjectState> GetObjectStates(long setId);
        bool ObjectHasStates(ITreeObjectHlp treeObject);
        /// <summary>
        /// Same check as the overload above, plus an isRoot out value that C# requires to be
        /// assigned before a normal return.
        /// </summary>
        bool ObjectHasStates(ITreeObjectHlp treeObject, out bool isRoot);
        bool IsRootCallableObject(ITreeObjectHlp treeObject);
        ICollection<ObjectState> GetObjectStates(ITreeObjectHlp treeObject);
        string GetObjectStateName(ITreeObjectHlp treeObject, long stateId);
    }

    public interface IOcOneObjectRtManager : IDisposable
    {
        IOcStateContextManager GetStateContext(long stateId, bool useCache, bool start);
        ITreeItemHlp HostItem { get; }
        long CurrentStateId { get; }
        long SetId { get; }
        bool IsLocal { get; }
        string GetStateName(long stateId);
        long GetStateIdByName(string stateName);
        ObjectState[] GetStates();
        bool IsItemInObject(ITreeObjectHlp item);
        long GetPinArchiveCombineId(long archiveId, long stateId);
        /// <summary>
        /// Takes a combined id and gives archiveId and stateId through out parameters; check the
        /// bool result before using them.
        /// </summary>
        bool GetPinByArchiveCombineId(long combinedId, out long archiveId, out long stateId);
    }

    public interface IOcRtManager : IDisposable
    {
        event EventHandler StatesChanged;
        ObjectSet[] Sets { get; }
        SelbeLia.Interfaces.ICachedStoreManager CachedStoreManager { get; }
        IOcOneObjectRtManager FindObjectRtManager(ITreeObjectHlp treeObject);
        IOcOneObjectRtManager FindObjectRtManagerForItem(PinIDInItem pinID);
        IOcStateContextManager GetStateContext(ITreeObjectHlp hostItem, long stateId, bool useCache, bool start);
        /// <summary>
        /// Returns int rather than the long of the per-object version, and takes the pin by ref, so
        /// the callee may replace the caller's pin reference.
        /// </summary>
        int GetPinArchiveCombineId(ref ITreePinHlp pin, long stateId);
        long SelectObjectState(ITreeItemHlp treeItem);
        void OnStatesChanged();
        void ReadAllData();
    }

    /// <summary>
    /// ConnectPins passes dwCount alongside parallel arrays of target ids, pins and pin ids, and
    /// returns target definitions through an out array; DisconnectPins takes a count with the
    /// matching id arrays.
    /// </summary>
    public interface IOcStateContextManager : IDisposable
    {
        /// <summary>
        /// Менеджер прокси
        /// </summary>
        ProxyManagerHlp ProxyManager { get; set; }

        /// <summary>
        /// ID состояния
        /// </summary>
        long StateId { get; }

        /// <summary>
        /// Менеджер объекта
        /// </summary>
        IOcOneObjectRtManager ObjectManager { get; }

        /// <summary>
        /// Связь мнемосхемы
        /// </summary>
        IMnemoInfoHlp Info { get; set; }

        /// <summary>
        /// используемые(List) компоненты отдельного состояния(id компонентов)
        /// </summary>
        int[] UsedCompIndexes { get; }

        RTPinHlp CreateRTPin(PinIDInItem pinId, Type valueType, ITreePinHlp treePin);

        /// <summary>
        /// Запуск
        /// </summary>
        void Start();

        /// <summary>
        /// Удалить RTPin
        /// </summary>
        void RemoveRTPin(PinIDInItem pinId);

        /// <summary>
        /// Получить значение pin
        /// </summary>
        PinValue GetRTPinValue(ITreePinHlp treePin);

        /// <summary>
        /// Добаление внешних пинов
        /// </summary>
        void ConnectPins(int compIndex, uint dwCount, PinIDInItem[] targetPinIDs, object[] pPins, int[] pinIDs, out Interfaces.TARGET_PIN_DEF[] ppTargetDefs);

        /// <summary>
        /// Закрытие состояния
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Разрыв связи
        /// </summary>
        void DisconnectPins(int compIndex, uint dwCount, PinIDInItem[] pnTargetIDs, int[] pinIDs, int[] targetPinIDs);

        /// <summary>
        /// Соединение пинов
        /// </summary>
        void ConnectPinsEx(PinIDInItem[] targetIDs, RTPinHlp[] rtPins);

        /// <summary>
        /// Подключить внешние источники
        /// </summary>
        void ConnectForeignSources();
    }

    public interface IPinManager
    {
        object Owner { get; }
        IItemStoreProvider InLinkProvider { get; }
        IItemStoreProvider OutLinkProvider { get; }
    }
}
