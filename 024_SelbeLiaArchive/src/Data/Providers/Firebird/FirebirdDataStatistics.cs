/*
 * Statistics for the Firebird provider that copy the space limit and overflow behaviour from the
 * provider's database settings when constructed.
 */
using System.ComponentModel;

using AlvaVio.Library;

using FirebirdSql.Data.FirebirdClient;

using SelbeLia.Hlp;

using SelbeLia.Archive.Common.Firebird;
using SelbeLia.Archive.Data.Cache;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Statistics;

namespace SelbeLia.Archive.Data.Providers.Firebird
{
    /// <summary> Статистика работы провайдера Firebird
    /// </summary>
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class FirebirdDataStatistics : DataProviderStatistics
    {
        /// <summary>
        /// provider.Settings must be a DbDataProviderSettings, otherwise either cast throws and the
        /// provider constructor that creates this object fails.
        /// </summary>
        public FirebirdDataStatistics(FirebirdDataProvider provider)
            : base(provider)
        {
            // Устанавливаем максимальные данные
            MaxUsedSpace = ((DbDataProviderSettings)provider.Settings).MaxTotalSize;
            StopWriteOnOverflow = ((DbDataProviderSettings)provider.Settings).StopWriteOnOverflow;
        }
    }
}
