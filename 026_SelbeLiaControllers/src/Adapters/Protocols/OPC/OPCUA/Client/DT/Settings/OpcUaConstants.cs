/*
 * Holds default settings for the OPC UA client: polling and retry timing, batch sizes, lists of
 * attribute ids to read, and the default endpoint, session name and security choices. Most members
 * are read-only properties; the two security fields are mutable statics shared by every caller.
 */
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication;
using System;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings
{
    [Serializable]
    public class OpcUaConstants
    {
        public static int CheckTimeForSubscribe => 100;
        public static int WritePeriod => 1000;

        public static int ReadPeriod => 1000;

        public static int KeepAlive => 10;

        public static int ReadTimeout => 10_000;

        public static int UnsuccessfulAttempts => 0;

        public static int SubscribeAttributesPerQuery => 100;

        public static TimeSpan Pause => TimeSpan.FromSeconds(1);

        public static TimeSpan InitialDelay => TimeSpan.FromSeconds(1d);
        public static TimeSpan MaxDelay => TimeSpan.FromSeconds(60d);

        /// <summary>
        /// Значения параметров  OPC UA для подгрузки информации об узле
        /// </summary>
        public static uint[] AttributeIds => new uint[]
        {
            5u,
            14u,
            15u,
            17u
        };
        /// <summary>
        /// This list adds attribute 20, Historizing, to the same description, data type, value rank
        /// and access level ids. Each read returns a new array, so a caller may change it without
        /// affecting others.
        /// </summary>
        public static uint[] AttributeIdsWithHistory => new uint[]
        {
            5u,
            14u,
            15u,
            17u,
            20u
        };

        public static int MaxReferencesReturned => 100;

        /// <summary>
        /// These are writable static fields, not properties, so a change here is seen by every user
        /// of the class.
        /// </summary>
        public static OpcUaMessageSecurityMode MessageSecurityMode = OpcUaMessageSecurityMode.None;
        public static OpcUaSecutityPolicy SecutityPolicy = OpcUaSecutityPolicy.None;
        public static string DefaultEndPoint => "opc.tcp://127.0.0.1:55000";
        public static string SessionName => "Session 1";

        public static int AmountReturnedArhivalRecords => 10;

        public static int PeriodOfHistoricalData => 1000;

        public static int TimeForRequestArhiveData => 10;

        public static int DepthReadingArhiveAtStart => 1;
    }
}
