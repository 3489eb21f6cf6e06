using System.ComponentModel;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Item.Theme
{
    /// <summary>
    /// Сервис темы элемента: значения параметров элемента из темы, выбранной свойством
    /// ThemePropertyItemProperty элемента ThemePropertyItemPath (номер элемента темы).
    /// </summary>
    [Browsable(false)]
    [ServiceDefinition(typeof(ElementThemeServiceConfig))]
    public class ElementThemeService : ItemService
    {
        /// <summary>
        /// Вес значения из темы: ниже значения, заданного в элементе.
        /// </summary>
        private const int ThemeValueWeight = 90;

        public ElementThemeServiceConfig Config => (ElementThemeServiceConfig)ServiceConfig;

        /// <summary>
        /// Тема элемента, или null.
        /// </summary>
        public ThemeService Theme
        {
            get
            {
                var holder = Config.ThemePropertyItemPath == null ? ItemInstance : Config.ThemePropertyItemPath.FindOne(ItemInstance);
                if (holder == null || Config.ThemePropertyItemProperty == null)
                    return null;
                var themeId = holder.GetPropertyValue<long>(Config.ThemePropertyItemProperty);
                var themeItem = themeId == 0 ? null : ProjectInstance.ItemById(themeId, RequestMode.WaitRequest, false);
                return themeItem?.GetService<ThemeService>();
            }
        }

        /// <summary>
        /// Отвечает на запрос значения параметра paramName значением темы: личным параметром роли
        /// элемента (его ThemeTypeName), иначе общим параметром темы.
        /// </summary>
        public void OnPropertyRequested(PropertyRequestedEventArgs args, string paramName)
        {
            var theme = Theme;
            if (theme == null)
                return;
            ItemInstance source = null;
            var role = ItemInstance.GetPropertyValue<string>(CommonProperties.ThemeTypeName);
            var value = role == null ? null : theme.FindValueByElement(role, paramName, ref source);
            if (value == null)
                value = theme.FindCommonValue(paramName, ref source);
            if (value != null && args.ValueWeight < ThemeValueWeight)
                args.SetValue(value, ThemeValueWeight, source);
        }
    }
}
