using System.Xml.Serialization;

namespace SelbeLia.Scheme.Services.CompileService.Import
{
    /// <summary>
    /// Remarks:
    /// 2012.03.14 Created.
    /// 2014.06.16 Дополнен элемент InstanceDescription тип компонента для блока.
    /// </summary>
    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {

        /// <remarks/>
        comment,

        /// <remarks/>
        instanceElementDesc,

        /// <remarks/>
        value,
    }
}
