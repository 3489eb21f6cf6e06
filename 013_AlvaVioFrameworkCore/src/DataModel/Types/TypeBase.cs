using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Базовый класс описания типа (проекта, элемента, связи, свойства, хранилища, визуального представления)
	/// </summary>
	public abstract class TypeBase
	{
		/// <summary>
		/// Вид типа
		/// </summary>
		public abstract TypeKind TypeKind { get; }

		/// <summary>
		/// Имя типа
		/// </summary>
		public string TypeName { get; set; }

		/// <summary>
		/// Отображаемое (локализованное) имя типа
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Отображаемое имя типа на нейтральном языке
		/// </summary>
		public string NeutralDisplayName { get; set; }

		public string Description { get; set; }

		public bool Browsable { get; set; } = true;

		/// <summary>
		/// Имя типа с отображаемым именем
		/// </summary>
		public string NameWithDisplayName
		{
			get { return string.Format("{0} ({1})", TypeName, DisplayName); }
		}

		/// <summary>
		/// Базовый тип
		/// </summary>
		public TypeBase BaseType { get; set; }

		/// <summary>
		/// Описания сервисов типа, отсортированные по LoadOrder
		/// </summary>
		public readonly List<TypeServiceDef> ServiceDefs = new List<TypeServiceDef>();

		/// <summary>
		/// Является ли тип данным типом или его наследником
		/// </summary>
		public bool Is(TypeBase type)
		{
			for (var current = this; current != null; current = current.BaseType)
				if (current == type)
					return true;
			return false;
		}

		/// <summary>
		/// Ближайший общий базовый тип двух типов (каждый тип считается базовым для себя), или null
		/// </summary>
		public static TypeBase GetCommonParent(TypeBase type1, TypeBase type2)
		{
			if (type1 == null || type2 == null)
				return null;
			for (var current = type1; current != null; current = current.BaseType)
				if (type2.Is(current))
					return current;
			return null;
		}

		/// <summary>
		/// Является ли тип типом с именем typeName или его наследником
		/// </summary>
		public bool Is(string typeName)
		{
			for (var current = this; current != null; current = current.BaseType)
				if (current.TypeName == typeName)
					return true;
			return false;
		}

		/// <summary>
		/// Описание сервиса, класс которого совпадает с serviceType или наследует его
		/// </summary>
		public TypeServiceDef GetServiceDef(Type serviceType)
		{
			return ServiceDefs.FirstOrDefault(def => def.ServiceType == serviceType)
				?? ServiceDefs.FirstOrDefault(def => serviceType.IsAssignableFrom(def.ServiceType));
		}

		public T GetServiceConfig<T>(Type serviceType) where T : class
		{
			var def = GetServiceDef(serviceType);
			return def == null ? null : def.ServiceConfig as T;
		}

		/// <summary>
		/// Новый объект первого сервиса типа, класс которого наследует baseType (конвертер, редактор ...), с конфигурацией,
		/// описанной у типа; null, если такого нет
		/// </summary>
		public object CreateService(Type baseType)
		{
			var def = ServiceDefs.FirstOrDefault(d => baseType.IsAssignableFrom(d.ServiceType));
			if (def == null)
				return null;
			var service = Activator.CreateInstance(def.ServiceType);
			var serviceBase = service as ServiceBase;
			if (serviceBase != null)
				serviceBase.ServiceConfig = def.ServiceConfig as ServiceBaseConfig;
			return service;
		}

		public T CreateService<T>() where T : class
		{
			return CreateService(typeof(T)) as T;
		}

		/// <summary>
		/// Создание экземпляра типа
		/// </summary>
		public virtual InstanceBase CreateInstance()
		{
			var instance = CreateInstanceImpl();
			// CreateInstanceImpl only creates the object; the type and its services are attached here.
			if (instance.TypeBase == null)
			{
				instance.TypeBase = this;
				instance.LoadServices();
			}
			return instance;
		}

		protected virtual InstanceBase CreateInstanceImpl()
		{
			throw new NotSupportedException(string.Format("Тип {0} не создает экземпляров", TypeName));
		}

		public override string ToString()
		{
			return TypeName;
		}
	}
}
