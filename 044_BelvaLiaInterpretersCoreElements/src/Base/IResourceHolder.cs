using System;
using System.Collections.Generic;
using System.Windows;

namespace BelvaLia.Interpreters.Core.Elements.Base
{
    /// <summary>
    /// Интерфейс, определяющий объект, содержащий в себе ресурсы для рендеринга
    /// </summary>
    internal interface IResourceHolder
    {
        /// <summary>
        /// Возвращает словарь ресуров, где ключ - Идентификатор ресурса, 
        /// значение - Кортеж, содержащий путь и размер ресурса
        /// </summary>
        IDictionary<string, Tuple<string, Size>> Resources { get; set; }
    }
}
