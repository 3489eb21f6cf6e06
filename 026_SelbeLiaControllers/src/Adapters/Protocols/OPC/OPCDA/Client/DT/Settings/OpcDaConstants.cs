/*
 * Holds fixed settings for the OPC client as static read-only properties: timing values, batch
 * sizes, the OPC UA attribute ids to request, a default endpoint and session name, and limits for
 * reading archive data.
 */
namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings
{
    using System;
    using global::Opc.Ua;

    public class OpcDaConstants
    {
        public static int CheckTimeForSubscribe => 100;

        public static int WritePeriod => 1000;

        public static int ReadPeriod => 1000;

        public static int KeepAlive => 0;

        public static int UnsuccessfulAttempts => 0;

        public static int SubscribeAttributesPerQuery => 100;

        public static int MaxReferencesReturned => 100;

        public static TimeSpan Pause => TimeSpan.FromSeconds(1);

        /// <summary>
        /// These delays are TimeSpan values, unlike the plain integer periods above, whose units
        /// this class does not state.
        /// </summary>
        public static TimeSpan InitialDelay => TimeSpan.FromSeconds(1);

        public static TimeSpan MaxDelay => TimeSpan.FromSeconds(60);

        /// <summary>
        /// A new array is built on every access, so a caller that changes its copy does not affect
        /// later reads.
        /// </summary>
        public static uint[] AttributeIds => new uint[]
        {
            Attributes.DataType,
            Attributes.ValueRank,
            Attributes.AccessLevel,
            Attributes.Value,
            Attributes.Historizing
        };

        public static string DefaultEndPoint => "opc.tcp://127.0.0.1:55000";

        public static string SessionName => "Session 1";

        public static int AmountReturnedArhivalRecords => 10;

        public static int PeriodOfHistoricalData => 1000;

        public static int TimeForRequestArhiveData => 10;

        public static int DepthReadingArhiveAtStart => 1;
    }
}
