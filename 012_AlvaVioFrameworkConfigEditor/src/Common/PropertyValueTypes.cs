/*
 * Lists the value kinds a property can take, with explicit numbers 0 to 6; LocalizedEnumConverter
 * supplies the names users see.
 */
namespace AlvaVio.Framework.ConfigEditor.Common
{
    using AlvaVio.Library;

    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<PropertyValueTypes>))]
    public enum PropertyValueTypes
    {
        Вещественный = 0,
        Целый = 1,

        [MyDisplayName("Беззнаковый Целый")]
        БеззнаковыйЦелый = 2,
        Логический = 3,
        Строковый = 4,
        Время = 5,
        Другой = 6
    }
}
