// Stand-in for Stimulsoft's SQL data adapter (Stimulsoft.Report.DataAdapterService), not served: the
// adapter of SQL sources; no SQL server is reached here.
using System;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report.DataAdapterService
{
    public class StiSqlAdapterService : StiDataAdapterService
    {
        public override Type GetDataSourceType()
        {
            return typeof(StiSqlSource);
        }
    }
}
