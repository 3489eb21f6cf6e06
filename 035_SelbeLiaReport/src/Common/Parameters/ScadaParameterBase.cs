/*
 * Defines an abstract Stimulsoft data parameter that carries an internal name and a CLR type
 * alongside its visible name. It also hides the inherited Size and Type from the property grid and
 * from serialization. Saving to JSON has two virtual paths, and ReportHlp.IsJsonRt picks one. A
 * subclass can therefore override only the runtime format while the other path keeps the base
 * output.
 */
using System;
using System.ComponentModel;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Base.Serializing;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Common.Parameters
{
    public abstract class ScadaParameterBase : StiDataParameter
    {
        /// <summary>
        /// Internal parameter names. ScadaArchiveSource.InitParameters passes the same strings as
        /// literals rather than these constants, so a rename must be made in both places.
        /// </summary>
        public const string StartTimeParamName = "startTime";
        public const string EndTimeParamName = "endTime";
        public const string ResampleIntervalParamName = "resampleInterval";
        
        [Browsable(false)]
        [DefaultValue("Parameter")]
        [StiSerializable]
        public new string Name { get => base.Name; set => base.Name = value; }
        
        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public override int Size { get => base.Size; set => base.Size = value; }
        
        [Browsable(false)]
        [StiSerializable(StiSerializationVisibility.None)]
        public override int Type { get => base.Type; set => base.Type = value; }
        
        [Browsable(false)]
        [Description("Имя параметра")]
        [StiSerializable]
        public string NameInternal { get; set; }
        
        [Browsable(false)]
        [Description("Тип параметра")]
        [StiSerializable]
        public Type TypeInternal { get; set; }

        protected ScadaParameterBase()
        {
            
        }

        /// <summary>
        /// Name goes through the new property, which writes base.Name, so the hidden and visible
        /// names always hold the same value.
        /// </summary>
        protected ScadaParameterBase(string name, string nameInternal, Type type)
        {
            Name = name;
            NameInternal = nameInternal;
            TypeInternal = type;
        }

        public override JObject SaveToJsonObject(StiJsonSaveMode mode)
        {
            // Both virtual paths fall back to the base serializer, so until a subclass overrides
            // one of them the two modes produce identical JSON.
            return !ReportHlp.IsJsonRt ? SaveToJson(mode) : SaveToJsonRt(mode);
        }

        public virtual JObject SaveToJson(StiJsonSaveMode mode)
        {
            return base.SaveToJsonObject(mode);
        }
        
        public virtual JObject SaveToJsonRt(StiJsonSaveMode mode)
        {
            return base.SaveToJsonObject(mode);
        }
    }
}
