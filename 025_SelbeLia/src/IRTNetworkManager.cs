using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using AlvaVio.Library;
using SelbeLia.ChannelChanger;
using SelbeLia.Hlp;
using SelbeLia.Interfaces;
using SelbeLia.Services;
using SelbeLia.Common;


namespace SelbeLia
{
    /// <summary>
    /// Работа с сетью.
    /// </summary>
    public interface IRTNetworkManager
    {
        /// <summary>
        /// Получить RemoteObject.
        /// </summary>
        /// <param name="bstrSvrName">Имя сервера(компьютера).</param>
        /// <param name="bstrRObjName">Имя удаленного объекта.</param>
        /// <param name="bstrRObjParam">Параметры удаленного объекта.</param>
        /// <returns>Возвращает удаленный объект.</returns>
        object GetRunningObj(string bstrSvrName, string bstrRObjName, string bstrRObjParam);

        /// <summary>
        /// The bool? argument has the same three states as IRedProxyState.IsConnected.
        /// </summary>
        event Action<string, bool?> ReserveConnactionChangeState;

        /// <summary>
        /// bWeakConnection is an int flag in COM style, like the 1/0 flags passed elsewhere.
        /// </summary>
        void AddRunningObj(string bstrRObjName, string bstrRObjParam, object pUnkObj, int bWeakConnection);
        void AddRunningObj(RemoteObject obj, string param);
        void AddRunningObj(RemoteObject obj);

        /// <summary>
        /// Имя локального хоста.
        /// </summary>
        string LocalHostName { get; }

        /// <summary>
        /// Передать запрос серверу.
        /// </summary>
        /// <param name="compName"> Имя сервера, к которому обратился клиент.</param>
        /// <param name="service">Имя сервиса.</param>
        /// <param name="request">Запрос.</param>
        /// <returns>Ответ сервера о необходимой информации.</returns>
        string ProcessRequest(string compName, string service, string request);

        IPairNetProxyManager GetRedundancyProxy(string name);

        IRtNetworkManagerProxy GetCachedRemoteProxy(string bstrSvrName);

        /// <summary>
        /// Сервис работы с безопасностью
        /// </summary>
        ISecurityService SecurityService { get; }

        INetComputer[] NetComputers { get; }
        void AddNetComputer(SelbeLia.Hlp.ComputerHlp computer, INetComputerProxy proxy, string uniqueName);

        void RemoveNetComputer(string uniqueName);

        /// <summary>
        /// This overload also takes the object, in addition to the unique name.
        /// </summary>
        void RemoveNetComputer(string uniqueName, object uniqueObject);

        /// <summary>
        /// The result is the return value; message is returned with it as an out string.
        /// CheckCurrentUser and CheckRemoveUser follow the same pattern.
        /// </summary>
        bool CheckLogin(ComputerHlp server, SelbeLia.Hlp.OperatorsHlp.OperatorHlp user, IPostSecuritySettings postSettings, out string message);

        bool CheckCurrentUser(ComputerHlp server, out string message);

        bool CheckRemoveUser(ComputerHlp server, SelbeLia.Hlp.OperatorsHlp.OperatorHlp user, IPostSecuritySettings postSettings, out string message);

        void Relogin();
        void Logoff();
    }
}
