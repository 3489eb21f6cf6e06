/*
 * Represents one palette entry that either wraps a live ItemInstance or, without one, keeps stored
 * fallback values such as category, names, ref name and a base64 image. Most getters read from the
 * instance when it is set and use their stored fields otherwise. The Image string is turned into
 * an ImageSource only when first read, through GetBitmapString and the cached Stream. Setting
 * Image clears both caches. GetKey keys the entry by RefName, and Check matches that ref name
 * against a selected tree node and its parents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Annotations;
using JetBrains.Annotations;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.Library;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Project.ProjectCacheService
{
	public class PaletteCacheItem : INotifyPropertyChanged
	{
		#region Private and Internal Fields

		/// <summary>
		/// Holds the decoded bytes of _image so repeated decodes reuse one stream; the Image setter
		/// resets it to null.
		/// </summary>
		private MemoryStream Stream;
		private ItemInstance _instance;
		private string       _image;
		private string       _libraryPrefix;
		private string       _displayLibraryPrefix;
		private ImageSource  _imageSource;
		private string       _category;
		private string       _displayName;
		private string       _fullPath;
		private string       _fullName;
		private string       _refName;
		private bool         _isGroupItem;
		private bool         _isVisible;

		#endregion

		#region Public Properties

		public event PropertyChangedEventHandler PropertyChanged;

		[XmlIgnore]
		public ItemInstance Instance
		{
			get { return _instance; }
			// Category, DisplayName, FullName and RefName read from the instance when one is set,
			// so their change notifications are raised here together with the instance itself.
			set
			{
				_instance = value;
				OnPropertyChanged("Instance");
				OnPropertyChanged("ItemInstance");
				OnPropertyChanged("Category");
				OnPropertyChanged("DisplayName");
				OnPropertyChanged("FullName");
				OnPropertyChanged("RefName");
			}
		}

		[XmlIgnore]
		public ItemInstance ItemInstance
		{
			get { return _instance; }
		}

		[XmlIgnore]
		public ItemInstance Parent
		{
			get { return _instance?.Parent; }
		}

		public string Image
		{
			get { return _image; }
			set
			{
				// Clearing the cached image and stream makes the next ImageSource read decode the
				// new string instead of returning the old picture.
				_image               = value;
				_imageSource         = null;
				Stream               = null;
				OnPropertyChanged("Image");
				OnPropertyChanged("ImageSource");
			}
		}

		[XmlIgnore]
		public string LibraryPrefix
		{
			get
			{
				// Not cached: without a stored prefix it takes the second segment of FullRefName
				// split on '/' on each call, e.g. "a/b/c" gives "b".
				if (_libraryPrefix == null && Instance != null)
				{
					return Instance.FullRefName.Split('/')[1];
				}
				return _libraryPrefix;
			}
			set { _libraryPrefix = value; }
		}

		[XmlIgnore]
		public string DisplayLibraryPrefix
		{
			get
			{
				// Once found, the display prefix is cached; if no library ancestor is found it
				// stays null and the lookup repeats on the next read.
				if (_displayLibraryPrefix == null)
				{
					var library = Instance?.FindParent(CommonItems.ExternalOrProjectLibrary, false);
					if (library != null)
					{
						var service = library.GetService<ILibraryReferenceService>();
						if (service != null)
						{
							_displayLibraryPrefix = service.LibraryDisplayName;
						}
						else 
						{
							_displayLibraryPrefix = library.DisplayName;
						}
					}
				}

				// Without a library display name the internal prefix is shown instead.
				if (_displayLibraryPrefix == null)
				{
					return LibraryPrefix;
				}

				return _displayLibraryPrefix;
			}
		}

		public ImageSource ImageSource
		{
			get
			{
				// Decodes only when there is image text and no cached result, so an empty Image
				// yields null.
				if (_imageSource == null && !string.IsNullOrEmpty(_image))
				{
					_imageSource = GetBitmapString(_image);
				}
				return _imageSource;
			}
		}

		public string Category
		{
			get
			{
				if (Instance != null)
				{
					// A live instance always wins; the stored _category is used only for entries
					// without one.
					return GetItemCategory(Instance);
				}
				return _category;
			}
			set { _category = value; }
		}

		public string DisplayName
		{
			get
			{
				if (Instance != null)
				{
					return Instance.DisplayName;
				}
				return _displayName;
			}
			set { _displayName = value; }
		}

		public string FullPath
		{
			get
			{
				// Unlike the other names, a stored FullPath takes priority over the instance's
				// FullRefName.
				if (_fullPath != null)
				{
					return _fullPath;
				}
				if (Instance != null)
				{
					return Instance.FullRefName;
				}
				return _fullPath;
			}
			set { _fullPath = value; }
		}

		public string FullName
		{
			get
			{
				if (Instance != null)
				{
					return Instance.FullName;
				}
				// Builds a dotted name from the prefix and stored name, e.g. prefix "Lib" and name
				// "Pump" give "Библиотеки.Lib.Pump".
				return "Библиотеки." + LibraryPrefix + "." + _fullName;
			}
			set { _fullName = value; }
		}

		public string RefName
		{
			get
			{
				if (_instance != null)
				{
					return _instance.FullRefName;
				}
				// No separator is inserted between prefix and stored name, so prefix "Lib" with
				// "/Pump" gives "/LibraryRoot/Lib/Pump".
				return "/LibraryRoot/" + LibraryPrefix + _refName;
			}
			set { _refName = value; }
		}

		[XmlIgnore]
		public bool IsGroupItem
		{
			get { return _isGroupItem; }
			set { _isGroupItem = value; }
		}

		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// Entries with equal RefName produce the same key.
		/// </summary>
		public string GetKey()
		{
			return RefName;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The nearest GroupItem ancestor's display name takes priority over the item's own
		/// Category property; null when neither exists.
		/// </summary>
		private static string GetItemCategory(ItemInstance it)
		{
			string groupCategory = null;
			if (it == null)
			{
				return groupCategory;
			}
			ItemInstance groupInst = it.FindParent(CommonItems.GroupItem, false);
			if (groupInst != null)
			{
				groupCategory = groupInst.DisplayName;
			}
			else
			{
				groupCategory = it.GetPropertyValue<string>(CommonProperties.Category);
			}
			return groupCategory;
		}

		/// <summary>
		/// Проверяет, есть ли у элемента категория и виден ли он
		/// </summary>
		/// <returns> true, если категории нет и он виден</returns>
		public bool IsNullCategoryAndVisible()
		{
			if (Instance == null)
			{
				return false;
			}

			// Items without an instance are never reported, whatever their stored visibility.
			return GetItemCategory(Instance) == null && IsVisible;
		}

		public bool IsVisible
		{
			get
			{
				// The stored flag applies only without an instance; a disposed instance counts as
				// hidden.
				if (Instance == null)
					return _isVisible;

				if (Instance.Disposed)
					return false;

				return Instance.GetPropertyValue<bool>(CommonProperties.VisibleInPalette);
			}
			set { _isVisible = value; }
		}

		#endregion

		#region Constructors and Destructors

		public PaletteCacheItem()
		{ }

		public PaletteCacheItem(ItemInstance inst)
		{
			Instance = inst;
		}

		#endregion

		#region Protected Methods[NotifyPropertyChangedInvocator]

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads an image from a URI with the given cache option; the result is not frozen, and
		/// ImageSource does not use this method.
		/// </summary>
		public BitmapImage GetBitmapImage(Uri imageAbsolutePath, BitmapCacheOption bitmapCacheOption = BitmapCacheOption.Default)
		{
			var bitmapImage = new BitmapImage();

			// опции оптимизации кеширования для устройств с ограниченными ресурсами
			// Default: default caching policy for the image.
			// OnDemand: caches on demand, optimal for applications such as as webbrowsers
			// OnLoad: loads entire image into memory at loadtime, optimal for discarding the stream, optimizing the memory size
			bitmapImage.BeginInit();
			bitmapImage.CacheOption = bitmapCacheOption;
			bitmapImage.UriSource   = imageAbsolutePath;
			bitmapImage.EndInit();
			return bitmapImage;
		}

		public ImageSource GetBitmapString(string val)
		{
			if (string.IsNullOrEmpty(val))
			{
				return null;
			}
			if (Stream == null)
			{
				// Invalid base64 makes Convert.FromBase64String throw here.
				Stream = new MemoryStream(Convert.FromBase64String(val));
			}

			var bitmapImage = new BitmapImage();
			bitmapImage.BeginInit();
			bitmapImage.StreamSource = Stream;
			bitmapImage.CacheOption  = BitmapCacheOption.Default;
			bitmapImage.EndInit();
			// Freezing makes the image read-only so it can be shared across threads.
			bitmapImage.Freeze();
			return bitmapImage;
		}

		/// <summary>
		/// Этим методом определяется, является ли данный элемент текущей библиотекой
		/// Выбранная в дереве библиотека может быть сопоставлена напрямую, исходееееееееееееее из того, что элемент дерева(например папка) является частью библиотеки
		/// В этом случае в списке должны отображаться все элементы библиотеки, которые в дереве объекта библиотеки не имеют
		/// </summary>
		/// <param name="parentRefName">Ссылка на текущий элемент, который хотим сопоставить</param>
		/// <param name="parentFullRefName">Список ссылок на элементы родителей выбранного элемента</param>
		/// <returns>true - если элениент является частью выбранного или является библиотекой проекта</returns>
		public bool Check(string parentRefName, List<string> parentFullRefName)
		{
			try
			{
				// Substring test, so a parent ref that is a prefix of another name also passes
				// this check.
				if (RefName.Contains(parentRefName))
				{
					// Cuts the item's ref name at the last '/', e.g.
					// "/LibraryRoot/Lib/Folder/Pump" becomes "/LibraryRoot/Lib/Folder".
					int    lastElement = RefName.LastIndexOf('/');
					string tempPath    = RefName.Substring(0, lastElement);

					// When any selected ancestor belongs to the project library, every item whose
					// path is also in it matches, even without a tree node of its own.
					if (parentFullRefName.Any(c => c.Contains("ProjectLibrary")))
					{
						if (tempPath.Contains("ProjectLibrary"))
						{
							return true;
						}
					}

					// Otherwise the item's parent path must equal one of the listed ancestor refs
					// exactly.
					if (parentFullRefName.Contains(tempPath))
					{
						return true;
					}
				}
				return false;
			}
			catch (Exception e)
			{
				// Any exception, such as a null argument or a ref name without '/', is logged and
				// treated as no match.
				TimedTrace.WriteException(false, e);
			}
			return false;
		}

		#endregion
	}
}
