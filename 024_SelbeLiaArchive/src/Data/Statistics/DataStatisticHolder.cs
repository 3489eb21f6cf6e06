/*
 * Exposes the data server's Statistics object to the RT statistic system under the name
 * DataArchive, with a 30-minute writing timeout and with property expansion off.
 */
using System;
using SelbeLia.RT.Statistic;

namespace SelbeLia.Archive.Data.Statistics
{
    class DataStatisticHolder : IStatisticHolder
    {
        private readonly DataServer _server;

        public DataStatisticHolder(DataServer server)
        {
            _server = server;
        }

        #region Implementation of IStatisticHolder

        public TimeSpan WritingTimeout
        {
            get { return TimeSpan.FromMinutes(30); }
        }

        public string StatisticName
        {
            get { return "DataArchive"; }
        }

        public object StatisticInfo
        {
            get { return _server.Statistics; }
        }

        public bool ExpandProperties
        {
            get { return false; }
        }

        #endregion
}
}
