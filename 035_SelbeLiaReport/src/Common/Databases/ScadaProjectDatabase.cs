/*
 * Defines a Stimulsoft report database type for the current SelbeLia project, which the designer
 * shows with its own icon and type converter. Most of its behaviour comes from ScadaDatabaseBase.
 * It shows a localized service name, writes an Ident entry when saved to JSON, and gives
 * ScadaArchiveAdapter as its data adapter type.
 */
using SelbeLia.Report.Common.Adapters;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Localization;
using Stimulsoft.Report.Dictionary;
using System;
using System.ComponentModel;

namespace SelbeLia.Report.Common.Databases
{
    /// <summary>
    /// База данных SelbeLia (проект)
    /// </summary>
    [StiDesignerIcon(typeof(ScadaProjectDatabase), "SelbeLia.Report.Resources.ScadaProjectDatabase.png")]
	[TypeConverter(typeof(ScadaProjectDatabaseConverter))]
    public class ScadaProjectDatabase : ScadaDatabaseBase
	{
        #region Constructors
        public ScadaProjectDatabase() 
            : base()
		{ }
		
		public ScadaProjectDatabase(string name) 
            : base(name)
		{ }
		
		public ScadaProjectDatabase(string name, string alias) 
            : base(name, alias)
		{ }
		#endregion

        #region Properties
        /// <summary>
        /// When localization returns null, the display name falls back to the Russian text "Текущий
        /// проект".
        /// </summary>
        public override string ServiceName => StiLocalization.Get("Database", "ScadaProjectDatabase", false) ?? "Текущий проект";

        #endregion

        #region Methods
        public override JObject SaveToJsonRt(StiJsonSaveMode mode)
        {
            var jObj = base.SaveToJsonRt(mode);
			jObj.AddPropertyString("Ident", "ScadaDatabase");
            return jObj;
        }

        public override StiDatabase CreateNew()
        {
            // The new instance has no name or alias, because it uses the parameterless
            // constructor.
            return new ScadaProjectDatabase();
        }

        protected override Type GetDataAdapterType() => typeof(ScadaArchiveAdapter);
        #endregion
    }
}
