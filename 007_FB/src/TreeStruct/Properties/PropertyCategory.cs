using System;

namespace FB.TreeStruct.Properties
{

    /// <summary>
    /// Уровень параметра
    /// </summary>
    public enum PropertyCategory
    {
        /// <summary>
        /// Параметр не сохраняется в конфигурации
        /// </summary>
        NotStoreInConfig = -1,
        /// <summary>
        /// Параметр
        /// </summary>
        Default = 0,
        /// <summary>
        /// Default through Default5 are consecutive values 0 to 4; reordering them changes stored
        /// numbers.
        /// </summary>
        Default2 = 1,
        Default3 = 2,
        Default4 = 3,
        Default5 = 4,
        /// <summary>
        /// Начало группы выводимых в Property
        /// </summary>
        FirstParamInGroup = 100,
        /// <summary>
        /// Количество параметров, выводимых в одной группе
        /// </summary>
        ParamCountInGroup = 101,

        /// <summary>
        /// Служебные параметры
        /// </summary>
        SysProperties = 102

    }

    

    /// <summary>
    /// Scope (level) of property
    /// </summary>
    [Flags]
    public enum PropertyScope
    {
        /// <summary>
        /// Property of UO
        /// </summary>
        Default = 1,
        /// <summary>
        /// Property of UO
        /// </summary>
        Module = 1,
        /// <summary>
        /// Property of UE
        /// </summary>
        Pin = 2,
        /// <summary>
        /// Property of PIN of UO
        /// </summary>
        PinModule = Pin | Module,
        /// <summary>
        /// Property of template of object
        /// </summary>
        Template = 4,
    }

}
