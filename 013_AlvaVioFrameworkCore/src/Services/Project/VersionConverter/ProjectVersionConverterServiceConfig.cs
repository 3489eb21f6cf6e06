using System;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.VersionConverter.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Project.VersionConverter
{
    /// <summary>
    /// Версия проектов конфигурации: текущая и минимальная, которую должна поддерживать программа, открывающая проект
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistProjectVersionConverterServiceConfig))]
    public class ProjectVersionConverterServiceConfig : ServiceBaseConfig
    {
        public Version CurrentVersion = new Version(0, 0);

        public Version RequiredVersion = new Version(0, 0);

        /// <summary>
        /// Записывает версии в корень проекта
        /// </summary>
        public void SetVersionInProject(ItemInstance rootItem)
        {
            rootItem.SetProperty(CommonProperties.ProjectVersion, CurrentVersion.ToString());
            rootItem.SetProperty(CommonProperties.RequiredProjectVersion, RequiredVersion.ToString());
        }

        /// <summary>
        /// Проект версии version приведен к текущей версии
        /// </summary>
        public virtual void ApplyChange(Version version, ProjectVersionConverterService service)
        {
            SetVersionInProject(service.ProjectInstance.RootItem);
        }
    }
}
