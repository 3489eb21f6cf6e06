using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Описание редактора значения
	/// </summary>
	public class EditorDef
	{
		/// <summary>
		/// Базовый тип редактора (UITypeEditor и т.п.)
		/// </summary>
		public Type BaseType;

		public Type Type;
	}

	/// <summary>
	/// Именованный конвертер типов с редакторами; описывается в XML типов (TypeConverter)
	/// </summary>
	public class TypeConverterDef
	{
		public string Name;

		public Type ConverterType;

		public List<EditorDef> EditorDefs;

		private object _instance;

		/// <summary>
		/// Экземпляр конвертера, создается при первом обращении
		/// </summary>
		public T GetInstance<T>() where T : class
		{
			if (_instance == null && ConverterType != null)
				_instance = Activator.CreateInstance(ConverterType);
			return _instance as T;
		}

		public TypeConverter Converter
		{
			get { return GetInstance<TypeConverter>(); }
		}
	}
}
