using System;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.Services.Item;

namespace AlvaVio.Framework.Core.Services.Base.PropertiesPresenter
{
    /// <summary>
    /// Представление свойств элемента (для окна свойств): свойства всех сервисов элемента,
    /// которые их предоставляют (IPropertiesObjectProvider)
    /// </summary>
    [ServiceDefinition(typeof(ItemServiceConfig))]
    public class PropertiesPresenterService : ItemService, INotifyPropertyChanged
    {
        /// <summary>
        /// Свойство элемента изменилось: привязки к индексатору (Properties[тип]) перечитывают значение
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            if (Instance != null)
                Instance.PropertyChanged += (s, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
        }

        private PropertiesPresenterObject _presenterObject;

        /// <summary>
        /// Свойства изменили состав или доступность
        /// </summary>
        public event EventHandler PropertiesRefreshed;

        public PropertiesPresenterObject PropertiesPresenterObject
        {
            get { return _presenterObject ?? (_presenterObject = new PropertiesPresenterObject(this)); }
        }

        /// <summary>
        /// Поставщики свойств элемента
        /// </summary>
        public IPropertiesObjectProvider[] Providers
        {
            get { return ItemInstance.Services.OfType<IPropertiesObjectProvider>().ToArray(); }
        }

        /// <summary>
        /// Объект свойств для окна свойств
        /// </summary>
        public object GetPropertiesObject()
        {
            return PropertiesPresenterObject;
        }

        /// <summary>
        /// Значение свойства элемента по имени типа свойства
        /// </summary>
        public object this[string propertyTypeName]
        {
            get { return ItemInstance.GetPropertyValue(propertyTypeName); }
        }

        public void RefreshProperties()
        {
            PropertiesRefreshed?.Invoke(this, EventArgs.Empty);
        }
    }
}
