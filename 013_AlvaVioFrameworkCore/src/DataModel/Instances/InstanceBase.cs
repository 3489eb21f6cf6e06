using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.DragDrop;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	/// <summary>
	/// Базовый класс экземпляра типового объекта (проекта, элемента, свойства, хранилища, визуального представления).
	/// Сервисы экземпляра создаются по описаниям сервисов его типа.
	/// </summary>
	public abstract class InstanceBase : IServiceProvider, IDisposable, INotifyPropertyChanged
	{
		protected TypeBase _typeBase;

		protected ServiceHolder _services;

		protected bool _disposed;

		/// <summary>
		/// Экземпляр освобожден
		/// </summary>
		public bool Disposed
		{
			get { return _disposed; }
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Тип экземпляра
		/// </summary>
		public virtual TypeBase TypeBase
		{
			get { return _typeBase; }
			set { _typeBase = value; }
		}

		/// <summary>
		/// Сервисы экземпляра
		/// </summary>
		public virtual ServiceHolder Services
		{
			get { return _services; }
		}

		/// <summary>
		/// Создание сервисов по описаниям типа. Сервис, загружаемый по требованию, создается при первом запросе.
		/// </summary>
		public virtual void LoadServices()
		{
			_services = new ServiceHolder { Owner = this };
			if (_typeBase == null)
				return;
			foreach (var def in _typeBase.ServiceDefs)
				LoadServiceDef(def);

			// A service is also found by its base classes (StoreService for the store's service ...),
			// unless a service is registered under that class itself; the first service wins.
			var registered = new HashSet<Type>(_typeBase.ServiceDefs.SelectMany(def => def.RegisterTypes));
			foreach (var def in _typeBase.ServiceDefs)
				for (var baseType = def.ServiceType.BaseType; baseType != null && baseType != typeof(ServiceBase) && baseType != typeof(object); baseType = baseType.BaseType)
					if (registered.Add(baseType))
						_services.AddTypeSubstitution(baseType, def.RegisterTypes[0]);
		}

		/// <summary>
		/// Создание сервиса по описанию и регистрация его под типами RegisterTypes
		/// </summary>
		protected void LoadServiceDef(TypeServiceDef serviceDef)
		{
			if ((serviceDef.LoadConditions & ServiceLoadConditions.OnDemand) != 0)
			{
				foreach (var registerType in serviceDef.RegisterTypes)
					_services.AddService(registerType, param => CreateService(serviceDef), null);
				return;
			}
			var service = CreateService(serviceDef);
			foreach (var registerType in serviceDef.RegisterTypes.Where(type => type != serviceDef.ServiceType))
				_services.AddService(registerType, service);
			_services.AddService(serviceDef.ServiceType, service);
		}

		private object CreateService(TypeServiceDef def)
		{
			var service = ObjectFactory.CreateInstance(def.ServiceType);
			var serviceBase = service as ServiceBase;
			if (serviceBase != null)
			{
				serviceBase.ServiceConfig = def.ServiceConfig as ServiceBaseConfig;
				serviceBase.Instance = this;
			}
			return service;
		}

		/// <summary>
		/// Регистрация экземпляра (в сервисе памяти и т.п.)
		/// </summary>
		public void Register()
		{
			RegisterMethod();
		}

		public void Unregister()
		{
			UnregisterMethod();
		}

		public abstract void RegisterMethod();

		public abstract void UnregisterMethod();

		/// <summary>
		/// Сервис приема перетаскиваемых объектов
		/// </summary>
		public DropTargetService DropTargetService
		{
			get { return GetService<DropTargetService>(); }
		}

		public T GetService<T>()
		{
			var services = Services;
			return services == null ? default(T) : services.GetService<T>();
		}

		public object GetService(Type serviceType)
		{
			var services = Services;
			return services == null ? null : services.GetService(serviceType);
		}

		/// <summary>
		/// Поиск сервиса у экземпляра (testThis) и у его владельцев
		/// </summary>
		public virtual T FindService<T>(bool testThis)
		{
			return testThis ? GetService<T>() : default(T);
		}

		/// <summary>
		/// Поиск сервиса у экземпляра и у его владельцев
		/// </summary>
		public T FindService<T>()
		{
			return FindService<T>(true);
		}

		public virtual object FindService(Type type, bool testThis)
		{
			return testThis ? GetService(type) : null;
		}

		/// <summary>
		/// Экземпляр, у которого найден сервис
		/// </summary>
		public virtual InstanceBase FindServiceElement<T>(bool testThis)
		{
			return testThis && GetService<T>() != null ? this : null;
		}

		/// <summary>
		/// Обращение к освобожденному экземпляру: исключение или (throwException = false) запись в лог
		/// </summary>
		protected void CheckNotDisposed(bool throwException = true)
		{
			if (!_disposed)
				return;
			if (throwException)
				throw new ObjectDisposedException(GetType().Name);
			AlvaVio.Library.TimedTrace.WriteTimedWithStack("Обращение к освобожденному экземпляру " + GetType().Name);
		}

		public virtual void Dispose()
		{
			if (_disposed)
				return;
			Unregister();
			// сервисы освобождаются, пока экземпляр еще доступен: их Dispose может обращаться к другим сервисам
			if (_services != null)
				_services.Dispose();
			_disposed = true;
		}
	}
}
