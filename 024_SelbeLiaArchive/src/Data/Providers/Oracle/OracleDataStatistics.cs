/*
 * Oracle data provider statistics that copy the total size limit and the stop-on-overflow flag
 * from the provider's DbDataProviderSettings at construction. OracleDataProvider.UpdateStatistics
 * compares UsedSpace with that MaxUsedSpace.
 */
using System.ComponentModel;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Statistics;
using AlvaVio.Library;

namespace SelbeLia.Archive.Data.Providers.Oracle
{
    /// <summary>
    /// Статистика поставщика данных Oracle.
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class OracleDataStatistics : DataProviderStatistics
    {
        public OracleDataStatistics(OracleDataProvider provider)
            : base(provider)
        {
            MaxUsedSpace = ((DbDataProviderSettings) provider.Settings).MaxTotalSize;
            StopWriteOnOverflow = ((DbDataProviderSettings) provider.Settings).StopWriteOnOverflow;
        }
    }
}
