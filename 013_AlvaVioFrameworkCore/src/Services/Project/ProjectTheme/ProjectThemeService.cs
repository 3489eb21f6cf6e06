using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Project.ProjectTheme
{
    /// <summary>
    /// Тема проекта
    /// </summary>
    public class ProjectThemeService : ProjectService
    {
        /// <summary>
        /// Роль компонента темы - его подтип (SubTypeName)
        /// </summary>
        public static string GetSubTypeValue(ItemInstance themeComponent)
        {
            return themeComponent.GetPropertyValue<string>(CommonProperties.SubTypeName);
        }
    }
}
