using System;
using AlvaVio.Framework.Core.Services;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Описание сервиса типа: класс сервиса, типы, под которыми он регистрируется, и его конфигурация из XML
	/// </summary>
	public class TypeServiceDef
	{
		public int LoadOrder;

		public Type ServiceType;

		public Type[] RegisterTypes;

		public ServiceLoadConditions LoadConditions;

		public object ServiceConfig;

		public override string ToString()
		{
			return ServiceType != null ? ServiceType.Name : base.ToString();
		}
	}
}
