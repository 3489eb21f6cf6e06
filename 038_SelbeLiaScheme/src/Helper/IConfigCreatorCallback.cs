using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using SelbeLia.Scheme.Services.CompileService.DeclarationServices.DeclarationContext;
using TranslatorST;
using TranslatorST.Parser;

namespace SelbeLia.Scheme.Helper
{
    /// <summary>
    /// Интерфейс для обработки  формирования беспрототипного описания
    /// </summary>
    public interface IConfigCreatorCallback
    {
        /// <summary>
        /// Вернуть описание переменной. 
        /// Для инициализации - при BuildCall, OnBlockDeclarationSectionEnter; при BuildManyCalls (Перед BuildVariables)
        /// Для описания даннных - при BuildVariables, OnBlockDefinitionSectionEnter
        /// </summary>
        /// <param name="inst">Контекст переменной</param>
        /// <param name="path">Имя элемента</param>
        /// <param name="dataType">Тип описания (Описание/Инициализация)</param>
        /// <returns></returns>
        ConfigItemDef GetItemDef(ItemInstance inst, string path, IType dataType, LinkDirection? direction = null, bool hasReferences = false);
    }
}
