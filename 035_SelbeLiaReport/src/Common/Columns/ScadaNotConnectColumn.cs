/*
 * Base for columns not bound to an item. It carries an extra NameInternal, which the runtime JSON
 * writes under the NameInSource key in place of the designer-facing name.
 */
using System;
using System.ComponentModel;
using Stimulsoft.Base.Json.Linq;
using SelbeLia.Report.Interfaces;
using Stimulsoft.Base.Serializing;

namespace SelbeLia.Report.Common.Columns
{
    public abstract class ScadaNotConnectColumn : ScadaColumnBase
    {
        /// <summary>
        /// A shared column name, "time", for columns of this kind.
        /// </summary>
        public const string TimeColumnName = "time";

        protected ScadaNotConnectColumn() { }

        protected ScadaNotConnectColumn(string nameInSource, string name, string alias, Type type, string nameInternal)
            : base(nameInSource, name, alias, type)
        {
            NameInternal = nameInternal;
        }

        [Browsable(false)]
        [StiSerializable]
        public string NameInternal { get; set; }

        public override JObject SaveToJsonRt(Stimulsoft.Base.StiJsonSaveMode mode)
        {
            var jObject = base.SaveToJsonRt(mode);
            // The runtime JSON gets NameInternal, not the NameInSource property, under the
            // "NameInSource" key.
            jObject.AddPropertyString(nameof(NameInSource), NameInternal);
            return jObject;
        }
    }
}
