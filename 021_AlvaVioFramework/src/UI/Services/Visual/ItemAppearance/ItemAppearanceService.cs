/*
 * Resolves the icon shown for a project item, and lets a user replace or remove it. Picture bytes
 * stored in an item property come first, then an icon file, and only when neither gives a picture
 * does a vector or control-template resource from the theme take over. To pick that resource, a
 * chain of resource keys is tried, built from the item type, its property values, its names and
 * its parents. The instance properties cache their results until a relevant item property changes,
 * then raise PropertyChanged so bound views reload. The static helpers read, write and export the
 * stored bytes, which are kept as PNG or GIF so format detection works.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Designer;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Library;
using Microsoft.Win32;

namespace AlvaVio.Framework.UI.Services.Visual.ItemAppearance
{
	[DisplayName("Сервис внешнего вида элемента"), Description("Позволяет переопределять и удалять иконку элемента")]
	[ServiceDefinition(typeof (ItemAppearanceServiceConfig))]
	public class ItemAppearanceService : ServiceBase, INotifyPropertyChanged, IDisposable
	{
		private const bool UseSimpleTreeIcons = false;
		private static readonly ImageSourceConverter SourceConverter = new ImageSourceConverter();

		/// <summary>
		/// Maps item type names to comma-separated property names, with no spaces. Their values
		/// select a per-value icon key, and a change to any of them invalidates the cached images.
		/// </summary>
		private static readonly Dictionary<string, string> Properties = new Dictionary<string, string>()
		{
			{"SelbeLia.Program.Param", "SelbeLia.Var.AccessType"},
			{"SelbeLia.Program.UsageParam", "SelbeLia.Var.AccessType"},
			{"SelbeLia.Program.DeclarationParam", "SelbeLia.Var.AccessType"},
			{"SelbeLia.Program.POUTypeDeclaration", "SelbeLia.Var.AccessType"},
			{"SelbeLia.View.Param", "SelbeLia.Var.AccessType"},
			{"SelbeLia.View.UsageParam", "SelbeLia.Var.AccessType"},
			{"SelbeLia.Alarm.Var", "SelbeLia.Var.AccessType"},
			{"SelbeLia.Scale.Var", "SelbeLia.Var.AccessType"},
			{"SelbeLia.Attribute", "SelbeLia.Var.RWAccessType"},
			{"SelbeLia.System.IOModuleType", "Vendor"},
			{"SelbeLia.System.IOModule", "Vendor"},
			{"SelbeLia.System.Controller", "Tag,SubTypeName"}
		};

		public ItemAppearanceServiceConfig Config => (ItemAppearanceServiceConfig) ServiceConfig;

		private ImageSource _img;

		private string _iconFile;

		private bool _iconsearched;
		private Geometry _imageTemplate;

		public PropertyType IconProperty => CommonProperties.Icon;

		/// <summary>
		/// Works whether the service is attached to a visual wrapper or directly to an item; any
		/// other instance gives null.
		/// </summary>
		public ItemInstance Inst
		{
			get
			{
				var vi = Instance as VisualInstance;
				if (vi != null) return vi.ItemInstance;
				return Instance as ItemInstance;
			}
		}

		public string IconFile
		{
			get
			{
				// When Inst is null, "" is returned without setting the flag, so a later call
				// still searches. Once searched, even a null result stays cached.
				if (!_iconsearched)
				{
					if (Inst == null) return "";
					_iconFile = IconHelper.GetIconFileForItem(Inst);
					_iconsearched = true;
				}
				return _iconFile;
			}
		}

		public ImageSource ImageSource
		{
			get
			{
				// Only a non-null bitmap is cached, so a missing icon is looked up again on every
				// read until ItemInstance_ItemPropertyChanged or a command clears _img.
				if (_img == null && Inst != null && !Inst.Disposed)
				{
					_img = GetIcon(Inst, IconFile, IconProperty);
				}
				return _img;
			}
		}

		public Geometry ImageTemplate
		{
			get
			{
				// The vector template is only offered when there is no bitmap; the two are
				// alternatives for the same view.
				if (ImageSource == null)
				{
					if (_imageTemplate == null)
					{
						try
						{
							// Lookup failures are swallowed and leave null, which is retried on
							// the next read because only a non-null result is kept.
							_imageTemplate = GetItemControlTemplate<Geometry>(Inst);
						}
						catch
						{
						}
					}
					return _imageTemplate;
				}
				return null;
			}
		}
		
		public ControlTemplate Template
		{
			get
			{
				if (ImageSource == null)
				{
					// Unlike ImageTemplate this is neither cached nor guarded, so it is recomputed
					// on each read.
					var template = GetItemControlTemplate<ControlTemplate>(Inst);
					return template;
				}
				return null;
			}
		}

		public string Format => GetFormat(Instance, IconProperty);

		public void Dispose()
		{
			if (Inst != null)
			{
				// Removing first and then going through the helper (which removes and re-adds)
				// followed by one more removal leaves the handler detached.
				Inst.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
				VisualInstance_ItemInstanceChanged(null, null);

				if (Inst != null)
					Inst.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
			}
		}

		protected override void OnInstanceAttached()
		{
			if (Inst == null) return;
			VisualInstance_ItemInstanceChanged(null, null);
		}

		private void VisualInstance_ItemInstanceChanged(object sender, NotifyItemInstanceChangedEventArgs e)
		{
			// Removing before adding keeps at most one subscription when this runs repeatedly.
			Inst.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
			Inst.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
		}

		private void ItemInstance_ItemPropertyChanged(object sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			if (Inst == null) return;
			if (sender != Inst) return;
			// Example: for "SelbeLia.System.Controller" the list becomes ["Tag", "SubTypeName"],
			// so a change to Tag clears the caches, while an unrelated property is ignored.
			ICollection<string> properties = new string[0];
			var itname = Inst.ItemType.TypeName;
			if (Properties.ContainsKey(itname))
				properties = Properties[itname].Split(',');

			// A null PropertyType is treated as a change of unknown scope and always refreshes.
			if (e.PropertyType == null ||
				e.PropertyType.TypeName == CommonProperties.Icon.TypeName ||
				properties.Contains(e.PropertyType.TypeName))
			{
				_img = null;
				_imageTemplate = null;
				NotifyPropertyChanged("ImageSource");
				NotifyPropertyChanged("ImageTemplate");
				NotifyPropertyChanged("Template");
				// Template has no cache of its own; notifying it makes bindings recompute it.
				NotifyPropertyChanged("Format");
			}
		}

		public static T GetItemControlTemplate<T>(ItemInstance inst)
		{
			string strres;
			return GetItemControlTemplate<T>(inst, out strres);
		}
		/// <summary>
		/// 	Получить иконку для компонента
		/// </summary>
		public static T GetPaletteItemControlTemplate<T>(ItemInstance inst, out string strres)
		{
			// Library_component is the default key; it is also what comes back when inst is null,
			// through the out parameter.
			strres = "Library_component";

			if (inst == null)
				return default(T);

			foreach (ItemInstance ii in inst.ParentsList)
			{
				if (inst.ItemType.Is(CommonItems.GroupItem))
				{
					strres = "tree_folder";
					break;
				}
			}

			return FindTypeIcon<T>(strres);
		}
		/// <summary>
		/// 	Получить иконку для элемента
		/// </summary>
		public static T GetItemControlTemplate<T>(ItemInstance inst, out string strres)
		{
			// strres stays null when a specific icon is found; it is set only when a generic
			// category key is chosen.
			strres = null;
			var result = default(T);
			var tProgramRes = TypesManager.Instance.GetItemType("SelbeLia.Program.CodeType");
			var tViewRes = TypesManager.Instance.GetItemType("SelbeLia.View.ExecMnemoType");

			var itname = inst.ItemType.TypeName;
			// For a type listed in Properties, only the first property with a non-null value is
			// tried, giving a key such as "SelbeLia.System.Controller:Tag:X"; if that key has
			// no resource, SubTypeName is not tried and lookup moves to the name-based keys below.
			if (Properties.ContainsKey(itname))
			{
				var properties = Properties[itname].Split(',');
				foreach (var property in properties)
				{
					var s1 = inst.GetBoxedPropertyValue(property, true);
					if (s1 != null)
					{
						result = FindTypeIcon<T>(string.Format("{0}:{1}:{2}", itname, property, s1));
						break;
					}
				}
			}

			// Example: an item of type "T" named "Motor1" tries "T.Motor1". The next two keys use
			// the parent's RefName and SubTypeName, giving "T~" and "T?" when there is no parent.
			if (result == null) result = FindTypeIcon<T>(string.Format("{0}.{1}", itname, inst.RefName));

            if (result == null) result = FindTypeIcon<T>($"{itname}~{inst.Parent?.RefName}");

            if (result == null) result = FindTypeIcon<T>($"{itname}?{inst.Parent?.SubTypeName}");
            
			// Falls back to resources keyed by the type name or any base type name.
			if (result == null) result = FindRes<T>(inst.ItemType);

			if (result == null)
			{
				if (inst.ItemType.Is(CommonItems.GroupItem))
				{
					strres = "tree_folder";
				}
				else
				{
					// For a non-group item, a category icon is chosen only when it has no
					// non-group child, and no non-group child definition could be created under
					// it.
					var cidDef = inst.ManagementService?.GetAvailableChildDefs(true, true)?.FirstOrDefault();

					var child = inst.Childs.FirstOrDefault();
					if (child == null || child.ItemType == CommonItems.GroupItem)
					{
						if (cidDef == null || cidDef.ItemType == CommonItems.GroupItem)
						{
							// Walks from the item itself up through its ancestors; the first
							// program type, view type or named root found sets the category.
							var insts = inst.ParentsListWithSelf.ToArray();
							foreach (var ii in insts)
							{
								var itype = ii.ItemType;
								var refName = ii.RefName;
								if (itype.Is(tProgramRes))
								{
									strres = "Programm_component";
									break;
								}
								if (itype.Is(tViewRes))
								{
									strres = "Window_component";
									break;
								}
								if (refName == "ObjectRoot")
								{
									strres = "Object_component";
									break;
								}
								if (refName == "SystemRoot")
								{
									strres = "System_component";
									break;
								}
								if (refName == "LibraryRoot")
								{
									strres = "Library_component";
									break;
								}
							}
						}
					}
				}

				// No category matched, or the item is a group or has children, so the folder icon
				// is used.
				if (string.IsNullOrEmpty(strres))
				{
					strres = "tree_folder";
				}
				result = FindTypeIcon<T>(strres);

				// If the category resource is missing from the theme, the folder icon is the last
				// fallback.
				if (result == null)
					result = FindTypeIcon<T>("tree_folder");
			}
			return result;
		}

		/// <summary>
		/// The inner call already climbs BaseType; this recursion only continues while the base is
		/// an ItemType.
		/// </summary>
		private static T FindRes<T>(ItemType itemType)
		{
			var result = FindTypeIcon<T>(itemType);
			if (result != null) return result;

			if (itemType.BaseType is ItemType baseType) return FindRes<T>(baseType);

			return default(T);
		}

		/// <summary>
		/// Tries the type's own name, then each BaseType name in turn, returning default when the
		/// chain ends.
		/// </summary>
		private static T FindTypeIcon<T>(TypeBase type)
		{
			T result = FindTypeIcon<T>(type.TypeName);
			if (result != null) return result;

			if (type.BaseType != null) return FindTypeIcon<T>(type.BaseType);

			return default(T);
		}

		/// <summary>
		/// Every resource key built in this class is looked up through this single theme call.
		/// </summary>
		public static T FindTypeIcon<T>(string name)
		{
			var result = ThemeHelper.FindResource<T>(name);
			return result;
		}

		/// <summary>
		/// Requires at least four bytes; a shorter array raises IndexOutOfRangeException.
		/// </summary>
		public static bool IsPng(byte[] bytes)
		{
			return bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47;
		}

		public static bool IsGif(byte[] bytes)
		{
			// Requires at least three bytes.
			return bytes[0] == 0x47 && bytes[1] == 0x49 && bytes[2] == 0x46;
		}

		public static string GetFormat(InstanceBase instance, PropertyType propertyType)
		{
			ItemInstance ii = null;
			var itemInstance = instance as ItemInstance;
			if (itemInstance != null) ii = itemInstance;
			var visualInstance = instance as VisualInstance;
			if (visualInstance != null) ii = visualInstance.ItemInstance;

			// Returns "" when there is no item, no stored bytes or an unrecognised signature; GIF
			// is checked before PNG.
			var b = ii?.GetPropertyValue<byte[]>(propertyType);
			if (b == null) return "";
			if (IsGif(b))
			{
				return "GIF";
			}
			if (IsPng(b))
			{
				return "PNG";
			}
			return "";
		}

		public static ImageSource GetIcon(ItemInstance instance, string iconFile, PropertyType propertyType)
		{
			try
			{
				// Stored bytes take precedence over iconFile. If bytes exist but are neither PNG
				// nor GIF, or decode to no frames, null is returned without trying the file.
				var content = instance.GetPropertyValue<byte[]>(propertyType);
				if (content != null)
				{
					var format = GetFormat(instance, propertyType);
					switch (format)
					{
						case "PNG":
							using (var ms = new MemoryStream(content))
							{
								// OnLoad decodes immediately, so the frame stays valid after the
								// stream is disposed. Freezing makes it immutable and usable from
								// other threads.
								var pe = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
								if (pe.Frames.Count > 0)
								{
									var b = pe.Frames[0];
									b.Freeze();
									return b;
								}
							}
							break;
						case "GIF":
							using (var ms = new MemoryStream(content))
							{
								var pe = new GifBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
								if (pe.Frames.Count > 0)
								{
									var b = pe.Frames[0];
									b.Freeze();
									return b;
								}
							}
							break;
					}
					return null;
				}
				if (!string.IsNullOrEmpty(iconFile))
				{
					var convertFromString = SourceConverter.ConvertFrom(iconFile);
					return convertFromString as ImageSource;
				}
			}
			catch (Exception e)
			{
				// Any decode or conversion error is traced and yields null rather than
				// propagating.
				TimedTrace.WriteException(e);
			}
			return null;
		}

		public static void SetIcon(string fileName, ItemInstance instance, PropertyType propertyType)
		{
			try
			{
				Size size = new Size(0, 0);
				// case null matches only a null fileName; a path without an extension yields ""
				// and takes the default branch.
				switch (Path.GetExtension(fileName)?.ToUpper())
				{
					case null:
						break;
					case ".GIF":
						{
							// GIF files are stored byte for byte, keeping their format. The frame
							// is decoded only to record its pixel size, which stays 0×0 if there
							// are no frames.
							var bytes = File.ReadAllBytes(fileName);
							using (var ms = new MemoryStream(bytes))
							{
								var gif = new GifBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
								if (gif.Frames.Count > 0)
								{
									var b = gif.Frames[0];
									size = new Size(b.PixelWidth, b.PixelHeight);
								}
							}
							instance.SetProperty(propertyType, bytes);
							instance.SetProperty(CommonProperties.ResourceWidth, size.Width);
							instance.SetProperty(CommonProperties.ResourceHeight, size.Height);
						}
						break;
					default:

						try
						{
							// Other formats are loaded through the converter and re-encoded as
							// interlaced PNG, so stored bytes are always PNG or GIF, which
							// GetFormat and GetIcon can read.
							var convertFromString = SourceConverter.ConvertFrom(fileName);
							var imageSource = convertFromString as ImageSource;
							if (imageSource == null) return;
							var pe = new PngBitmapEncoder();
							pe.Interlace = PngInterlaceOption.On;
							// A converted source that is not a BitmapFrame throws here and is
							// reported through the dialog below.
							var decoder = ((BitmapFrame) imageSource).Decoder;
							if (decoder != null)
							{
								var b = decoder.Frames[0];
								size = new Size(b.PixelWidth, b.PixelHeight);
								pe.Frames.Add(b);
							}
							byte[] bt;
							using (var ms = new MemoryStream())
							{
								pe.Save(ms);
								bt = ms.ToArray();
							}
							instance.SetProperty(propertyType, bt);
							instance.SetProperty(CommonProperties.ResourceWidth, size.Width);
							instance.SetProperty(CommonProperties.ResourceHeight, size.Height);
						}
						catch (Exception ex)
						{
							TimedTrace.WriteException(false, ex);
							SystemServices.Instance.GetService<IUIService>().Show("Ошибка", "Неверный формат ресурса", null);
						}
						break;
				}
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(e);
			}
		}

		public static void SaveIcon(string fileName, ItemInstance instance, PropertyType propertyType)
		{
			try
			{
				// Nothing is written when the property has no bytes or fileName is null.
				var val = instance.FindPropertyValue(propertyType) as byte[];
				if (val != null && fileName != null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(fileName));

					ImageSource img = null;
					using (var ms = new MemoryStream(val))
					{
						// The stored bytes are decoded as PNG and re-encoded as interlaced PNG;
						// FileMode.Create overwrites an existing file.
						var pe = new PngBitmapDecoder(ms, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
						if (pe.Frames.Count > 0)
						{
							img = pe.Frames[0];
						}
					}

					using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite)) //create or overwrite file
					{
						var encoder = new PngBitmapEncoder() {Interlace = PngInterlaceOption.On};
						var image = (BitmapFrame) img;
						if (image?.Decoder != null)
							encoder.Frames.Add(image.Decoder.Frames[0]);

						encoder.Save(stream);
					}
				}
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(e);
			}
		}

		public void DeleteIcon(PropertyType propertyType)
		{
			try
			{
				if (Inst == null) return;
				// Resetting the property lets GetIcon fall back to the icon file or theme
				// resources on the next ImageSource read.
				Inst.ResetProperty(propertyType);
				_img = null;
				NotifyPropertyChanged("ImageSource");
				NotifyPropertyChanged("ImageTemplate");
				NotifyPropertyChanged("Format");
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(e);
			}
		}

		public static string ChooseIcon(ItemInstance inst, PropertyType propertyType, string filter = null, int filterIndex = -1)
		{
			filter = filter ?? AlvaVio.Framework.UI.Properties.Resources.DialogFilter1;
			// A filterIndex of -1 means "not given" and selects entry 8 of the filter; the
			// dialog's FilterIndex is 1-based.
			filterIndex = filterIndex == -1 ? 8 : filterIndex;
			var ofd = new OpenFileDialog()
			{
				Filter = filter,
				FilterIndex = filterIndex
			};
			string fn;
			// Cancelling returns null and leaves the item unchanged.
			if (ofd.ShowDialog(ProjectHelper.GetOwnerWindow(null)).Value)
			{
				fn = ofd.FileName;
			}
			else
			{
				return null;
			}
			SetIcon(fn, inst, propertyType);
			return fn;
		}

		public static void ChooseVideo(ItemInstance inst, PropertyType propertyType)
		{
		}

		public override bool CanExecuteCommand(string command, object commandParameter)
		{
			try
			{
				if (Inst == null) return false;
				var prop = IconProperty;
				// A PropertyType passed as the parameter replaces the default icon property for
				// both commands.
				var propCmd = commandParameter as PropertyType;
				if (propCmd != null) prop = propCmd;
				switch (command)
				{
					case "DeleteIcon":
						{
							// DeleteIcon is enabled only when the item holds a value for the
							// property.
							if ((Inst?.FindProperty(prop)) == null) return false;
						}
						break;
					case "SetIcon":
						{
							var service = Inst?.GetService<ItemPropertiesSetService>();
							// SetIcon is enabled only when the item's property set defines the
							// property.
							if (service?.CombinedProperties.Find(def => def.PropertyType == prop) == null)
								return false;
						}
						break;
				}
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(false, e);
			}
			// Commands not rejected above, and any exception, fall through to the base decision.
			return base.CanExecuteCommand(command, commandParameter);
		}

		public override object ExecuteCommand(string command, object commandParameter)
		{
			try
			{
				var prop = IconProperty;
				var propCmd = commandParameter as PropertyType;
				if (propCmd != null) prop = propCmd;
				switch (command)
				{
					case "SetIcon":
						// The file dialog opens only when no parameter is given; with a
						// PropertyType parameter the branch just refreshes the bindings.
						if (commandParameter == null)
						{
							ChooseIcon(Inst, prop);
						}
						_img = null;
						NotifyPropertyChanged("ImageSource");
						NotifyPropertyChanged("ImageTemplate");
						NotifyPropertyChanged("Format");
						break;
					case "SetVideo":
						ChooseVideo(Inst, prop);
						_img = null;
						NotifyPropertyChanged("ImageSource");
						NotifyPropertyChanged("ImageTemplate");
						NotifyPropertyChanged("Format");
						break;
					case "DeleteIcon":
						{
							DeleteIcon(prop);
						}
						break;
				}
				
			}
			catch (Exception e)
			{
				TimedTrace.WriteException(e);
			}
			// The base result is returned for every command, including those handled here.
			return base.ExecuteCommand(command, commandParameter);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
