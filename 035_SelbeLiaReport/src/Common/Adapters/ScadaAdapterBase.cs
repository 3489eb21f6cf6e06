/*
 * Base adapter for the Scada data sources. It reports ScadaSourceBase as its source type and
 * creates sources without asking the base class to add them to the dictionary.
 */
using SelbeLia.Report.Common.Sources;
using Stimulsoft.Report.DataAdapterService;
using Stimulsoft.Report.Dictionary;
using System;


namespace SelbeLia.Report.Common.Adapters
{
    public abstract class ScadaAdapterBase : StiSqlAdapterService
    {
        public override Type GetDataSourceType()
        {
            return typeof(ScadaSourceBase);
        }

        public override StiDataSource Create(StiDictionary dictionary, bool addToDictionary)
        {
            // The caller's addToDictionary is ignored, and base.Create always receives false.
            return base.Create(dictionary, false);
        }
    }
}
