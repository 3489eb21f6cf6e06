/*
 * Wraps OcSystemSettings for a property grid. It offers the project's DB connectors flagged for
 * call-object lists and, separately, those flagged for stored pins, and the user picks each store
 * by connector name or by the built-in entry at index 0. ChangedSettings rebuilds a settings
 * object from those picks; the built-in entry and any name that matches no connector both map to
 * ID 0. The ICustomTypeDescriptor members forward to TypeDescriptor, except GetProperties, which
 * goes through AttributeHlp.FilterProperties. ReadOnlyProperty and BrowsableProperty take the
 * names of other properties of this class as their arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Library.Attributes;
using AlvaVio.Library.Gui;
using AlvaVio.Library.GUI;
using AlvaVio.Library.MVVM.ViewModels;
using SelbeLia.Attributes;
using SelbeLia.DB;
using SelbeLia.Hlp;
using SelbeLia.RT.ObjectCall.Persist;
using SelbeLiaLib;

namespace SelbeLia.RT.ObjectCall
{
	public class OcSystemSettingsViewModel : BaseViewModel, ICustomTypeDescriptor
	{
		readonly List<DBConnectorHlp> _setsDbConnectors;
		readonly List<DBConnectorHlp> _dataDbConnectors;

		string _setsConnectorName;
		string _dataConnectorName;
		DbServerType _setsServerType;
		DbServerType _dataServerType;

		public OcSystemSettingsViewModel(OcSystemSettings settings)
		{
			NotChangedSettings = settings;

			// The filtered connector list is kept so that ChangedSettings can turn a chosen name
			// back into its ID.
			_setsDbConnectors = settings.SystemRoot.Project.SystemTreeRootItem.
				FilterChilds(treeObject => treeObject is DBConnectorHlp && ((DBConnectorHlp) treeObject).Settings.UseForCallObjects,
					TreeItemMask.TreeItem, false).Cast<DBConnectorHlp>().ToList();
			if (_setsDbConnectors.Count > 0)
			{
				var setsNames = new List<string> {"База экземпляров проекта"};
				setsNames.AddRange(_setsDbConnectors.Select(x => x.Name));
				SetsConnectorNames = setsNames;
				// A saved external provider ID that matches no listed connector falls back to the
				// built-in entry. For example, SetsProviderID 7 with connectors 3 and 5 shows
				// index 0.
				_setsConnectorName = !NotChangedSettings.IsInternalSetsProviderID
					? _setsDbConnectors.FirstOrDefault(x => x.ID == NotChangedSettings.SetsProviderID)?.Name ??
					  setsNames[0]
					: setsNames[0];
			}
			else
			{
				// With no eligible connectors the built-in entry is the only choice, and
				// ChangedSettings then always yields SetsProviderID 0, because any other name
				// finds nothing in the empty list.
				SetsConnectorNames = new List<string> {"База экземпляров проекта"};
				_setsConnectorName = SetsConnectorNames[0];
			}

			// Same selection as for lists, but filtered on UseToStorePins and with its own
			// built-in entry.
			_dataDbConnectors = settings.SystemRoot.Project.SystemTreeRootItem.
				FilterChilds(treeObject => treeObject is DBConnectorHlp && ((DBConnectorHlp) treeObject).Settings.UseToStorePins,
					TreeItemMask.TreeItem, false).Cast<DBConnectorHlp>().ToList();
			if (_dataDbConnectors.Count > 0)
			{
				var dataNames = new List<string> {"База хранимых параметров проекта"};
				dataNames.AddRange(_dataDbConnectors.Select(x => x.Name));
				DataConnectorNames = dataNames;
				_dataConnectorName = !NotChangedSettings.IsInternalDataProviderID
					? _dataDbConnectors.FirstOrDefault(x => x.ID == NotChangedSettings.DataProviderID)?.Name ??
					  dataNames[0]
					: dataNames[0];
			}
			else
			{
				DataConnectorNames = new List<string> {"База хранимых параметров проекта"};
				_dataConnectorName = DataConnectorNames[0];
			}

			_setsServerType = settings.SetsServerType;
			_dataServerType = settings.DataServerType;
		}

		#region Properties

		[Browsable(false)]
		public OcSystemSettings NotChangedSettings { get; }

		[Browsable(false)]
		public OcSystemSettings ChangedSettings
		{
			get
			{
				// A new object is built on every read, so NotChangedSettings is never changed.
				// Names are compared by string equality; if two connectors share a name,
				// FirstOrDefault takes the ID of the first one.
				var newSet = new OcSystemSettings(NotChangedSettings.SystemRoot)
				{
					SetsProviderID =
						_setsConnectorName == "База экземпляров проекта"
							? 0
							: _setsDbConnectors.FirstOrDefault(x => x.Name == _setsConnectorName)?.ID ?? 0,
					DataProviderID =
						_dataConnectorName == "База хранимых параметров проекта"
							? 0
							: _dataDbConnectors.FirstOrDefault(x => x.Name == _dataConnectorName)?.ID ?? 0,
					SetsServerType = _setsServerType,
					DataServerType = _dataServerType
				};
				return newSet;
			}
		}

		/// <summary>
		/// True whenever an RTManager instance exists. The editable properties pass its name to
		/// ReadOnlyProperty.
		/// </summary>
		[Browsable(false)]
		public bool InRuntime => RTManager.HasInstance;

		[ReadOnlyProperty("InRuntime")]
		[Editor(typeof(SelectFromArrayEditor), typeof(UITypeEditor))]
		[ValuesCollection("SetsConnectorNames")]
		[Order(1)]
		[RefreshProperties(RefreshProperties.All)]
		[LDisplayName("Место хранения списков")]
		[LSortedCategory("Списки экземпляров", 1, SortedCategoryGroup.OcManager)]
		public string SetsConnectorName
		{
			get => _setsConnectorName;
			set
			{
				// An equal value returns early, so assigning the same name raises no change
				// notification.
				if (_setsConnectorName == value) return;
				_setsConnectorName = value;
				NotifyPropertyChanged();
			}
		}

		[Browsable(false)] public List<string> SetsConnectorNames { get; }

		/// <summary>
		/// Derived from SetsConnectorName. RefreshProperties.All on that property asks the grid to
		/// query all properties again, so this flag is re-read after each change.
		/// </summary>
		[Browsable(false)]
		public bool ShowSetsDbServerType => SetsConnectorName == "База экземпляров проекта";

		[ReadOnlyProperty("InRuntime")]
		[BrowsableProperty("ShowSetsDbServerType")]
		[Order(2)]
		[LDisplayName("Тип сервера для хранения списков")]
		[LSortedCategory("Списки экземпляров", 1, SortedCategoryGroup.OcManager)]
		public DbServerType SetsServerType
		{
			get => _setsServerType;
			set
			{
				if (_setsServerType == value) return;
				_setsServerType = value;
				NotifyPropertyChanged();
			}
		}

		[ReadOnlyProperty("InRuntime")]
		[Editor(typeof(SelectFromArrayEditor), typeof(UITypeEditor))]
		[ValuesCollection("DataConnectorNames")]
		[Order(3)]
		[RefreshProperties(RefreshProperties.All)]
		[LDisplayName("Место хранения данных")]
		[LSortedCategory("Данные экземпляров", 2, SortedCategoryGroup.OcManager)]
		public string DataConnectorName
		{
			get => _dataConnectorName;
			set
			{
				if (_dataConnectorName == value) return;
				_dataConnectorName = value;
				NotifyPropertyChanged();
			}
		}

		[Browsable(false)] public List<string> DataConnectorNames { get; }

		/// <summary>
		/// Derived from DataConnectorName in the same way the sets flag follows SetsConnectorName.
		/// </summary>
		[Browsable(false)]
		public bool ShowDataDbServerType => DataConnectorName == "База хранимых параметров проекта";

		[ReadOnlyProperty("InRuntime")]
		[BrowsableProperty("ShowDataDbServerType")]
		[Order(4)]
		[LDisplayName("Тип сервера для хранения данных")]
		[LSortedCategory("Данные экземпляров", 2, SortedCategoryGroup.OcManager)]
		public DbServerType DataServerType
		{
			get => _dataServerType;
			set
			{
				if (_dataServerType == value) return;
				_dataServerType = value;
				NotifyPropertyChanged();
			}
		}

		#endregion

		#region ICustomTypeDescriptor implementation

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public PropertyDescriptorCollection GetProperties()
		{
			// Null means FilterProperties gets no attribute filter.
			return GetProperties(null);
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return AttributeHlp.FilterProperties(this, attributes);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Every property is declared on this object, so it owns each descriptor.
			return this;
		}

		#endregion
	}
}
