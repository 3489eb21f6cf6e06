/*
 * Defines the data source for current SCADA variable values. It adds no settings of its own and
 * changes only the runtime JSON. When its table is the variable table, that JSON also gets the
 * internal column of every archive connect parameter in the dictionary's archive sources, linked
 * back to this source and to its archive source. The converter rebuilds an instance from
 * name-in-source, name and table name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Extensions.Simple;
using SelbeLia.Report.Common.Adapters;
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Parameters;
using Stimulsoft.Base;
using Stimulsoft.Base.Json.Linq;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Common.Sources
{
    [TypeConverter(typeof(ScadaVariableSourceConverter))]
    public class ScadaVariableSource : ScadaSourceBase
    {
        public ScadaVariableSource()
        {
            
        }
        
        public ScadaVariableSource(string nameInSource, string name, string tableName) :
            base(nameInSource, name, tableName)
        {
            
        }

        public override JObject SaveToJsonRt(StiJsonSaveMode mode)
        {
            var jObject = base.SaveToJsonRt(mode);
            jObject.AddPropertyString("Ident", "ScadaDataSource");

            // Sources for any other table get only the Ident field.
            if (TableName == VariableSourceName)
            {
                JObject j;
                bool needAdd;

                // Reuses a Columns object already present in the base output, so archive columns
                // follow the regular ones. Otherwise a new object is created and added at the end.
                if (jObject["Columns"] is JObject jC)
                {
                    j = jC;
                    needAdd = false;
                }
                else
                {
                    j = new JObject();
                    needAdd = true;
                }

                foreach (var source in Dictionary.DataSources.OfType<ScadaArchiveSource>())
                {
                    foreach (var parameter in source.Parameters.OfType<ScadaArchiveConnectParameter>())
                    {
                        if (parameter.ColumnInternal != null)
                        {
                            // Sets DataSource and ArchiveSource on the parameter's column before
                            // saving, so writing this JSON changes state on the archive
                            // parameters.
                            parameter.ColumnInternal.DataSource = this;
                            parameter.ColumnInternal.ArchiveSource = source;
                            // The key is the object's current property count as a string; with two
                            // entries present, the next key is "2".
                            j.AddPropertyJObject(j.Count.ToString(), parameter.ColumnInternal.SaveToJsonRt(mode));
                        }
                    }
                }

                if (needAdd)
                {
                    jObject.AddPropertyJObject("Columns", j);
                }
            }
            return jObject;
        }

        public override StiDataSource CreateNew() => new ScadaVariableSource();

        /// <summary>
        /// Parameters for this source cannot be added through the base API.
        /// </summary>
        public override StiDataParameter AddParameter()
        {
            throw new NotSupportedException();
        }
        
        protected override Type GetDataAdapterType() => typeof(ScadaVariableAdapter);
    }
    
    public class ScadaVariableSourceConverter : TypeConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value, attributes);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor) && value.NotNull())
            {
                var types = new []
                {
                    typeof(string), 
                    typeof(string), 
                    typeof(string)
                };
                var constructor = typeof(ScadaVariableSource).GetConstructor(types);
                if (constructor != null)
                {
                    var source = (ScadaVariableSource) value;
                    // Values follow the three-string constructor's order. Columns and parameters
                    // are not carried into the descriptor.
                    var values = new object[] {source.NameInSource, source.Name, source.TableName};
                    return new InstanceDescriptor(constructor, values);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
