using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Базовый класс сервисов экземпляра хранилища
    /// </summary>
    public class StoreServiceBase : ServiceBase
    {
        public StoreInstance StoreInstance
        {
            get { return (StoreInstance)Instance; }
        }

        public ProjectInstance ProjectInstance
        {
            get { return StoreInstance == null ? null : StoreInstance.ProjectInstance; }
        }

        /// <summary>
        /// Основной сервис хранилища
        /// </summary>
        public StoreService StoreService
        {
            get { return StoreInstance == null ? null : StoreInstance.StoreService; }
        }
    }
}
