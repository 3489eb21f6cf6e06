using System;
using System.Collections.Generic;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl
{
    /// <summary>
    /// Сессия работы с проектом (таблица SESSIONS) в истории версий; ее транзакции читаются при первом обращении
    /// </summary>
    public class SessionInfo
    {
        public readonly DbStoreVersionControlService Service;
        public readonly int SessionId;
        public readonly string HostName;
        public readonly DateTime StartTime;
        public readonly DateTime? EndTime;
        public readonly string UserName;

        private List<TransactionInfo> _transactions;

        public SessionInfo(DbStoreVersionControlService service, int sessionId, string hostName, DateTime startTime, DateTime? endTime, string userName)
        {
            Service = service;
            SessionId = sessionId;
            HostName = hostName;
            StartTime = startTime;
            EndTime = endTime;
            UserName = userName;
        }

        /// <summary>
        /// Транзакции сессии в порядке их записи
        /// </summary>
        public List<TransactionInfo> Transactions
        {
            get { return _transactions ?? (_transactions = Service.ReadTransactions(SessionId)); }
        }

        public void ResetTransactions()
        {
            _transactions = null;
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} ({3})", SessionId, UserName, HostName, StartTime.ToLocalTime());
        }
    }
}
