/*
 * Defines enums for language and connection state, and a redundancy proxy interface with mode
 * requests, status flags, messages and access to services by string key.
 */
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;


namespace SelbeLia.RT
{
    /// <summary>
    /// Перечисление с типом языка
    /// liRussian - русский 
    /// liEnglish - английский
    /// </summary>
    public enum LanguageIndex
    {
        /// <summary>
        /// The values are implicit, so liRussian is 0 and liEnglish is 1; reordering the members
        /// changes these values.
        /// </summary>
        liRussian,
        liEnglish
    }

    public enum ConnectionState
    {
        /// <summary>Нет связи</summary>
        [MyDisplayNameAttribute("Нет связи")] NotConnected = 0,
        /// <summary>Связь с основным</summary>
        [MyDisplayNameAttribute("Связь с основным")] ConnectedToMaster = 1,
        /// <summary>Связь с резервным</summary>
        [MyDisplayNameAttribute("Связь с резервным")] ConnectedToSlave = 2,
        /// <summary>Подключение</summary>
        [MyDisplayNameAttribute("Подключение")] Connecting = 3,
    }


    public interface IRedundancyProxy
    {
        void RequestChangeToMasterMode();

        void RequestUpdateVersions();

        bool ReceivingArchives { get; }

        void ShowMsg(string message);

        bool Fault { get; set; }

        bool CanChangedToMaster { get;}

        /// <summary>
        /// Both take a service name as a string. Process also takes a request string and returns a
        /// string.
        /// </summary>
        object GetService(string bstrService);
        string Process(string bstrService, string bstrRequest);

    }
}
