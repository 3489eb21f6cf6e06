/*
 * Provides WPF binding converters that turn resource names into resource items or images, plus
 * helpers that list resource files from the project and program Res folders.
 * FindImageSourceConverter first asks FindResourceConverter.InternalConvert for a resource item
 * and uses its ResourceService image, then falls back to files on disk. HasResourceConverter reads
 * the results of that lookup, treating null and Binding.DoNothing as no resource. Failures are
 * logged through TimedTrace and end in null or an empty array rather than an exception.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using SelbeLia.View.Services;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SelbeLia.View.Services
{
	public class ViewBindDynamicConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DynamizationHelper.InternalConvert(value, targetType, parameter as DynamicStructure, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var ds = parameter as DynamicStructure;
			// Without a DynamicStructure carrying an original converter, the value goes back
			// unchanged.
			if (ds != null && ds.OriginalConverter != null)
			{
				return ds.OriginalConverter.ConvertBack(value, targetType, ds.OriginalParameter, culture);
			}

			return value;
		}
	}

	/// <summary>
	/// Resource files of the project (its Res folder). Apart from the WPF converters, so that code generation
	/// reaches them where WPF is missing (a class implementing IValueConverter does not load there).
	/// </summary>
	public static class ProjectResourceFiles
	{
		public static string GetProjectFilesResourcesDir(ProjectInstance projInst)
		{
			if (projInst != null)
			{
				var dir = projInst.StoreProjectService.Location;
				// Example: a project stored in D:\Proj gives D:\Proj\Res; the separator is always
				// a backslash.
				var result = dir + "\\" + FindImageSourceConverter.ResourceDir;
				return result;
			}

			return null;
		}

		public static string[] GetProjectFilesResources(ProjectInstance projInst)
		{
			if (projInst != null)
			{
				try
				{
					var srcDir = GetProjectFilesResourcesDir(projInst);
					// A missing folder, or any exception while reading it, gives an empty array,
					// so callers can iterate without a null check.
					if (!String.IsNullOrEmpty(srcDir) && Directory.Exists(srcDir))
					{
						return Directory.GetFiles(srcDir);
					}
				}
				catch (Exception ex)
				{
					TimedTrace.WriteException(false, ex);
				}
			}

			return new string[0];
		}
	}

	public class FindImageSourceConverter : IValueConverter
	{
        public const string ResourceDir = "Res";
		public static string GetProgramFilesResourcesDir()
		{
			// The program Res folder is reached from the entry assembly's folder: for an entry
			// assembly in ...\bin the result is ...\bin\..\Res, left unnormalised.
			string result = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			result += "\\..\\" + ResourceDir;
			return result;
		}

		public static string[] GetProgramFilesResources()
		{
			string srcDir = GetProgramFilesResourcesDir();
			if (Directory.Exists(srcDir))
			{
				return Directory.GetFiles(srcDir);
			}
			else
			{
				return new string[0];
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				var tuple = value as Tuple<string, ItemInstance>;
				if (tuple == null)
				{
					return null;
				}

				// A Binding.DoNothing or null from the lookup is not an ItemInstance, so it falls
				// through to the file search.
				var img = FindResourceConverter.InternalConvert(new object[]{tuple.Item1, tuple.Item2}, targetType, parameter, culture);
				var iiImg = img as ItemInstance;
				if (iiImg != null)
				{
					var resSrv = iiImg.GetService<AlvaVio.Framework.UI.Services.Visual.ItemAppearance.ResourceService>();
					if (resSrv != null)
					{
						return resSrv.ImageSource;
					}
				}

				var imageName = tuple.Item1;
				var imageOwner = tuple.Item2;

				var files = ProjectResourceFiles.GetProjectFilesResources(imageOwner.ProjectInstance);
				// File names are compared with ==, so the match is exact and case-sensitive;
				// project files are searched before program files, and the first hit wins.
				foreach (var f in files)
				{
					if (Path.GetFileName(f) == imageName)
					{
						return new BitmapImage(new Uri(f));
					}
				}

				var progResources = GetProgramFilesResources();
				foreach (var r in progResources)
				{
					if (Path.GetFileName(r) == imageName)
					{
						return new BitmapImage(new Uri(r));
					}
				}
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(false, ex);
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class FindResourceConverter : IMultiValueConverter, IValueConverter
	{
		/// <summary>
		/// <see cref="System.Windows.Data.IMultiValueConverter">Window.Data.IMultiValueConverter</see>
		/// Required for designer for compiltence to common UIParameter architecture
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var tuple = value as Tuple<string, ItemInstance>;
			if (tuple == null)
			{
				return null;
			}

			return Convert(new object[] {tuple.Item1, tuple.Item2}, targetType, parameter, culture);
		}

		/// <summary>
		/// <see cref="System.Windows.Data.IMultiValueConverter">Window.Data.IMultiValueConverter</see>
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			return InternalConvert(values, targetType, parameter, culture);
		}

		public static object InternalConvert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Binding.DoNothing marks input the lookup cannot use (too few values or an owner
				// that is not an ItemInstance), while null marks a missing path or a resource that
				// was not found.
				if (values.Length < 2)
				{
					return Binding.DoNothing;
				}

				var path = values[0];
				if (path == null)
				{
					return null;
				}

				var owner = values[1] as ItemInstance;
				if (owner == null)
				{
					return Binding.DoNothing;
				}

				String resourcePath = path.ToString();

				ItemInstance result = DynamizationHelper.FindResource(owner, resourcePath);
				if (result != null)
				{
					return result;
				}
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(false, ex);
			}

			return null;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class HasResourceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Both null and Binding.DoNothing, the two no-result values of FindResourceConverter,
			// count as no resource; anything else is true.
			if (value == null)
			{
				return false;
			}

			if (value == Binding.DoNothing)
			{
				return false;
			}

			return true;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
