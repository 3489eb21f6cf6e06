/*
 * Statistics for an MSSQL data provider: the constructor casts the provider's settings to
 * DbDataProviderSettings, which throws if they are another type, and copies the size cap and
 * overflow-stop flag.
 */
using System.ComponentModel;
using SelbeLia.Archive.Data.Providers;

namespace SelbeLia.Archive.Data.Statistics
{
    [TypeConverter(typeof(AlvaVio.Library.PropDispNameTypeConverter))]
    public class MSSQLDataStatistics : DataProviderStatistics
    {
        public MSSQLDataStatistics(MSSQLDataProvider provider)
            : base(provider)
        {
            MaxUsedSpace = ((Persistence.DbDataProviderSettings)provider.Settings).MaxTotalSize;
            StopWriteOnOverflow = ((Persistence.DbDataProviderSettings)provider.Settings).StopWriteOnOverflow;
        }
    }
}
