/*
 * Base of the provider settings types: holds a provider ID and name and, for per-object instances,
 * the tree item they apply to. CreateObjectSettings is a factory method in which a subclass
 * supplies the concrete type and the base copies ID and name and binds the object.
 */
using System;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Events.Settings
{
	[Serializable]
	public abstract partial class ProviderSettings
	{
		private int _id;

		private string _name;

		/// <summary>
		/// Not serialized, so a deserialized instance has it false and excludes sub-archives until
		/// it is set again.
		/// </summary>
		[NonSerialized]
		private bool _includeSubItems;

		/// <summary>
		/// Also not serialized, so a deserialized instance has no object until ObjectItem is set.
		/// </summary>
		[NonSerialized]
		private ITreeItemHlp _objectItem;

		protected void Init(int id, string name)
		{
			_id = id;
			_name = name;
		}

		protected ProviderSettings()
		{
		}

		public override string ToString()
		{
			return Name;
		}

		///<summary>ID/тип архива</summary>
		[System.ComponentModel.Browsable(false)]
		public int ID
		{
			get { return _id; }
		}

		///<summary>Наименование архива</summary>
		[System.ComponentModel.Browsable(false)]
		public string Name
		{
			get { return _name; }
		}

		///<summary>Включить подчиненные архивы</summary>
		[System.ComponentModel.Browsable(false)]
		public bool IncludeSubItems
		{
			get { return _includeSubItems; }
			set { _includeSubItems = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public ITreeItemHlp ObjectItem
		{
			get { return _objectItem; }
			set { _objectItem = value; }
		}

		/// <summary>
		/// Функция создания указанных настроек для заданного объекта
		/// </summary>
		/// <returns>Настройки объекта соответствующего типа</returns>
		protected virtual ProviderSettings CreateNewObjectSettings(ITreeItemHlp objectItem)
		{
			// Used by subclasses that do not override; the result still receives ID, name and
			// object from CreateObjectSettings.
			return new EmptyProviderObjectSettings();
		}

		public ProviderSettings CreateObjectSettings(ITreeItemHlp objectItem)
		{
			var result = CreateNewObjectSettings(objectItem);
			// Copies this template's ID and name; IncludeSubItems is not copied, so the new
			// instance starts with false.
			result.Init(_id, Name);
			result.ObjectItem = objectItem;
			return result;
		}
	}
}
