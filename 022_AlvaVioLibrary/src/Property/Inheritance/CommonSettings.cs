/*
 * Describes a settings object to property grids and binding through ICustomTypeDescriptor, listing
 * only the properties declared below CommonSettings in the runtime type and wrapping each one in
 * an inheritance-aware descriptor that is cached per descriptor. Edits can be gated by an optional
 * permission checker and are recorded through UndoRedoHelper against the assigned undo manager.
 * Change notification goes out through PropertyChanged and through a separate list of
 * dependency-property callbacks. ReadXml matches child elements to public properties by name and
 * recurses into reference-typed values already present. Dispose drops subscribers, undo records,
 * bindings and inheritance state in a set order.
 */
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Property.UndoRedo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AlvaVio.Library.Property.Inheritance
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid show a nested settings object as an
	/// expandable node, whose children come from GetProperties below.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CommonSettings : DependencyObject, IInheritable, ICustomTypeDescriptor, IDisposable, INotifyPropertyChanged
	{
		#region Параметры уровня доступа для групповых настроек

		Type _cachedType = null;

		[NonSerialized]
		[XmlIgnore]
		ICheckPermisiion _checkPermissionControl;
		/// <summary>
		/// Setting this runs the OnCheckPermissionControlChanged hook after the new checker is
		/// stored, so overrides already see the new value.
		/// </summary>
		[XmlIgnore]
		public ICheckPermisiion CheckPermissionControl
		{
			get
			{
				return this._checkPermissionControl;
			}
			set
			{
				this._checkPermissionControl = value;
				OnCheckPermissionControlChanged();
			}
		}
		protected virtual void OnCheckPermissionControlChanged() { }

		/// <summary>
		/// Проверяет, может ли текущий пользователь выполнить изменение параметров. 
		/// </summary>
		/// <param name="context">
		/// Контекст, используемый для проверки возможности
		/// </param>
		public bool CheckPermission(string context = null)
		{
			// With no checker assigned every change is allowed.
			if (this.CheckPermissionControl == null)
				return true;
			// ChangeSettings is passed with the caller's context so the checker knows which
			// operation is being asked about.
			return this.CheckPermissionControl.CheckPermission(context, ChangeSettings);
		}

		#endregion Параметры уровня доступа для групповых настроек

		[Browsable(false)]
		[XmlIgnore]
		public Type CachedType
		{
			get
			{
				// The runtime type is looked up once and reused by GetProperties and InheritWrap.
				if (this._cachedType == null)
					this._cachedType = GetType();
				return this._cachedType;
			}
		}
		#region ICustomTypeDescriptor Members

		public virtual AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public virtual string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public virtual string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public virtual TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public virtual EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public virtual PropertyDescriptor GetDefaultProperty()
		{
			// No default property, so a grid opens with no property preselected.
			return null;
		}

		public virtual object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public virtual EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		readonly Type thistype = typeof(CommonSettings);
		readonly Type BrowsableType = typeof(BrowsableAttribute);

		/// <summary>
		/// Takes the runtime type's properties and drops every one that CommonSettings itself
		/// describes, so only subclass properties show up. For example a subclass with a Width
		/// property yields Width, while CheckPermissionControl, UndoManager and CachedType are left
		/// out. Each kept property is wrapped in a LocalizablePropertyDescriptor and then in an
		/// inheritance descriptor.
		/// </summary>
		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			Type t = thistype;
			Type ct2 = CachedType;

			List<PropertyDescriptor> itemProperties = new List<PropertyDescriptor>();
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(t, attributes); // свойства типа, в котором мы живем сейчас

			PropertyDescriptorCollection pdct2 = TypeDescriptor.GetProperties(ct2, attributes);

			foreach (PropertyDescriptor pd in pdct2)
			{
				if (!pdc.Contains(pd))
				{
					itemProperties.Add(InheritWrap(new LocalizablePropertyDescriptor(pd, this), true));
				}
			}
			return new PropertyDescriptorCollection(itemProperties.ToArray());
		}

		public virtual PropertyDescriptorCollection GetProperties()
		{
			// Goes through the interface with an empty filter, so the override of the filtered
			// overload is what runs.
			return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
		}

		public virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Every descriptor reads and writes its value on this object.
			return this;
		}

		/// <summary>
		/// Inheritance wrappers are kept per source descriptor so repeated wrapping returns the
		/// same instance; DetachHandlers clears this map.
		/// </summary>
		protected readonly Dictionary<PropertyDescriptor, InheritPropertyDescriptor> InheritDict = new Dictionary<PropertyDescriptor, InheritPropertyDescriptor>();
		readonly Dictionary<PropertyDescriptor, HandlerClass> HandlerValues = new Dictionary<PropertyDescriptor, HandlerClass>();

		/// <summary>
		/// Видимость свойства, заданная для владельца; Undefined - не задана, решает флаг visible.
		/// </summary>
		protected virtual PropertyVisibility IsPropertyVisible(object owner, string typeName, string propertyName)
		{
			return PropertyVisibility.Undefined;
		}

		/// <summary>
		/// Decides whether pd is added and with what Browsable value. Visible adds it only when
		/// visible is true, forcing Browsable(true) if an attribute hid it, and adds nothing
		/// otherwise. Invisible always adds a hidden copy, Undefined lets visible choose, and any
		/// other value drops the property.
		/// </summary>
		protected void SetPropertyVisibility(object Owner, List<PropertyDescriptor> itemProperties, Type t, PropertyDescriptor pd, bool visible)
		{
			BrowsableAttribute browsable = pd.Attributes[BrowsableType] as BrowsableAttribute;
			switch (this.IsPropertyVisible(Owner, t.Name, pd.Name))
			{
				case PropertyVisibility.Visible:
					if (visible)
					{
						if (browsable != null && !browsable.Browsable)
						{
							itemProperties.Add(TypeDescriptor.CreateProperty(t, pd, new BrowsableAttribute(true)));
							return;
						}
						itemProperties.Add(pd);
					}
					return;
				case PropertyVisibility.Invisible:
					itemProperties.Add(TypeDescriptor.CreateProperty(t, pd, new BrowsableAttribute(false)));
					return;
				case PropertyVisibility.Undefined:
					if (visible)
					{
						itemProperties.Add(pd);
						return;
					}
					itemProperties.Add(TypeDescriptor.CreateProperty(t, pd, new BrowsableAttribute(false)));
					return;
				default:
					return;
			}
		}

		protected static void HidePropertyIfInvisible(List<PropertyDescriptor> itemProperties, Type t, PropertyDescriptor pd, bool visible)
		{
			if (visible)
			{
				itemProperties.Add(pd);
				return;
			}
			itemProperties.Add(TypeDescriptor.CreateProperty(t, pd, new BrowsableAttribute(false)));
		}

		/// <summary>
		/// Returns the cached wrapper when one exists; otherwise a hidden copy is made first if
		/// visible is false, and the wrapper is built and stored under that descriptor.
		/// </summary>
		protected virtual PropertyDescriptor InheritWrap(PropertyDescriptor pd, bool visible)
		{
			if (InheritDict.ContainsKey(pd)) return InheritDict[pd];
			if (!visible)
			{
				pd = TypeDescriptor.CreateProperty(this.CachedType, pd, new BrowsableAttribute(false));
			}
			bool addHandler = pd.Attributes[InheritAttribute.Type] != null || TypeDescriptor.GetAttributes(this)[InheritAttribute.Type] != null;
			addHandler = false;
			var newProperty = InheritPropertyDescriptor.FromProperty(pd, addHandler);
			InheritDict.Add(pd, newProperty);
			return newProperty;
		}
		#endregion

		public CommonSettings()
		{
			AddValueChangedNotifications();
		}

		[XmlIgnore]
		public IUndoManager UndoManager
		{
			get
			{
				return _undoManager;
			}
			set
			{
				_undoManager = value;
				OnUndoManagerChanged();
			}
		}

		const bool UseChangeNotifications = false;
		IUndoManager _undoManager;
		List<PropertyChangedCallback> PropertyChangedCallbackHandlers;

		private void AddValueChangedNotifications()
		{
		}

		protected virtual void OnUndoManagerChanged()
		{
		}

		/// <summary>
		/// The parameters arrive as new then old, while UndoRedoHelper takes old before new.
		/// </summary>
		public virtual void ValueIsChanged(object sender, PropertyDescriptor pd, object NewValue, object OldValue)
		{
			UndoRedoHelper.OnChange(this.UndoManager, sender, pd, OldValue, NewValue);
		}

		private void ClearInheritance()
		{
			InheritTreeHelper.ClearInheritance(this);
			InheritDict.Clear();
		}
		private void ClearCommon()
		{
			PropertyChanged = null;
			if (PropertyChangedCallbackHandlers != null)
				PropertyChangedCallbackHandlers.Clear();
			// Must run while UndoManager is still set, which is why Dispose clears it only at the
			// end.
			UndoRedoHelper.Clear(this.UndoManager, this);
		}

		public virtual void DetachHandlers()
		{
			this.ClearInheritance();
		}
		/// <summary>
		/// Subscribers and undo records are cleared first, then bindings, then inheritance state,
		/// and the undo manager is detached last.
		/// </summary>
		public virtual void Dispose()
		{
			ClearCommon();
			BindingOperations.ClearAllBindings(this);
			DetachHandlers();
			UndoManager = null;
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string info)
		{
			// With no subscribers raising is a no-op.
			if (PropertyChanged == null) return;

			PropertyChanged(this, new PropertyChangedEventArgs(info));
		}
		#endregion

		/// <summary>
		/// Handlers are kept in a list that is created on first use; removing also creates the list
		/// if it is missing.
		/// </summary>
		public event PropertyChangedCallback PropertyChangedCallbackEvent
		{
			add
			{
				if (this.PropertyChangedCallbackHandlers == null)
					this.PropertyChangedCallbackHandlers = new List<PropertyChangedCallback>();
				this.PropertyChangedCallbackHandlers.Add(value);
			}
			remove
			{
				if (this.PropertyChangedCallbackHandlers == null)
					this.PropertyChangedCallbackHandlers = new List<PropertyChangedCallback>();
				this.PropertyChangedCallbackHandlers.Remove(value);
			}
		}

		/// <summary>
		/// Each handler receives this settings object as sender with a fresh copy of the property,
		/// old and new values, in subscription order.
		/// </summary>
		protected void PropertyChangedCallback(DependencyPropertyChangedEventArgs e)
		{
			if (PropertyChangedCallbackHandlers != null)
			{
				var newargs = new DependencyPropertyChangedEventArgs(e.Property, e.OldValue, e.NewValue);
				foreach (var h in PropertyChangedCallbackHandlers)
				{
					h.Invoke(this, newargs);
				}
			}
		}
		public override string ToString()
		{
			// Only the exact culture en-US gets the English label; any other culture, en-GB
			// included, gets the Russian one.
			if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "en-US")
				return "Settings...";
			else return "Настройки...";
		}
		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			try
			{
				ProcessNode(this, reader);
			}
			catch (XmlException e)
			{
				// Any XML parse failure is rethrown with this message and the original as inner
				// exception.
				throw new XmlException("XmlDictionary.ReadXml(XmlReader) reader pointing to invalid element", e);
			}
		}

		private void ProcessNode(object obj, XmlReader reader)
		{
			// Read moves past the start tag, so emptiness must be captured before it; an empty
			// element has no children and no end tag to consume.
			bool isEmpty = reader.IsEmptyElement;
			reader.Read();
			if (isEmpty) return;
			Type t = obj.GetType();
			// The loop skips whitespace and stops at the first other node that is not an element,
			// such as the closing tag of the parent.
			while (reader.MoveToContent() == XmlNodeType.Element)
			{
				string name = reader.Name;
				// Child elements match public properties by exact name; an element with no
				// matching property is read past.
				var pinfo = t.GetProperty(name);
				if (pinfo != null)
				{
					// The kind of content read is chosen from the property's current value, so a
					// property holding null falls through to the general branch.
					var v = pinfo.GetValue(obj, null);
					if (v is bool)
						pinfo.SetValue(obj, reader.ReadElementContentAsBoolean(), null);
					else if (v is DateTime)
						pinfo.SetValue(obj, reader.ReadElementContentAsDateTime(), null);
					else if (v is decimal)
						pinfo.SetValue(obj, reader.ReadElementContentAsDecimal(), null);
					else if (v is double)
						pinfo.SetValue(obj, reader.ReadElementContentAsDouble(), null);
					else if (v is float)
						pinfo.SetValue(obj, reader.ReadElementContentAsFloat(), null);
					else if (v is int)
						pinfo.SetValue(obj, reader.ReadElementContentAsInt(), null);
					else if (v is long)
						pinfo.SetValue(obj, reader.ReadElementContentAsLong(), null);
					else if (v is string)
						pinfo.SetValue(obj, reader.ReadElementContentAsString(), null);
					else
					{
						// ReadOuterXml consumes the whole element, and its text is parsed twice:
						// once by an XmlSerializer whose root is named after the property, and
						// once by a separate reader for the branches below.
						string o = reader.ReadOuterXml();
						var xser = new XmlSerializer(pinfo.PropertyType, new XmlRootAttribute(name));
						object obj2 = xser.Deserialize(new StringReader(o));
						XmlReader sub = XmlReader.Create(new StringReader(o));
						sub.MoveToContent();
						if (!pinfo.PropertyType.IsValueType)
						{
							// An existing reference value is filled in place by recursion, so its
							// identity is kept; only when none exists is the freshly deserialized
							// object assigned.
							if (v != null)
								ProcessNode(v, sub);
							else
								pinfo.SetValue(obj, obj2, null);
						}
						else if (pinfo.PropertyType.IsEnum)
						{
							// Enum text is parsed by member name.
							var val = Enum.Parse(pinfo.PropertyType, sub.ReadElementContentAsString());
							pinfo.SetValue(obj, val, null);
						}
						else pinfo.SetValue(obj, sub.ReadElementContentAs(pinfo.PropertyType, null), null);
					}
				}
				else reader.ReadElementContentAsObject();       //Just skip it
			}
			// Consumes the parent's closing tag when the loop stopped on it.
			if (reader.NodeType == XmlNodeType.EndElement)
				reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			List<string> arr = new List<string>();

			XmlIgnoreAttribute xmlIgnoreAttribute = new XmlIgnoreAttribute();
			object obj;
			// Walks the same descriptor list a grid would see, so only subclass properties are
			// visited.
			foreach (PropertyDescriptor pd in this.GetProperties())
			{
				AttributeCollection atrs = pd.Attributes;
				// Properties marked XmlIgnore are passed over.
				if (atrs.Contains(xmlIgnoreAttribute))
					continue;
				// A property whose value cannot be read or serialized is passed over without
				// stopping the loop.
				try
				{
					obj = pd.GetValue(this);
					var str = XmlSerializerCache.SaveToString(pd.GetValue(this));
					arr.Add(str);
				}
				catch
				{
				}
			}
		}
		#endregion

		/// <summary>
		/// The identifier CheckPermission hands to the checker for a settings change.
		/// </summary>
		public static Guid ChangeSettings = new Guid("{5327ED7E-6045-4d5c-B60C-230EB09470EE}");
	}
}
