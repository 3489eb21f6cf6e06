/*
 * Loads WPF theme assemblies into application or main-window resources and serves cached lookups
 * of their resources. Themes lists the theme dlls found under the theme folder. LoadTheme builds a
 * dll path from a theme and color name, then either merges that dll's generic.xaml or copies its
 * colors into the dictionary already merged, and then shifts selected colors by the gamma setting.
 * Static fields record the last theme, color and gamma so that a repeated call returns early.
 * LoadOnAppLevel decides where GetResources points and whether lookups search the application
 * before the main window.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using AlvaVio.Library.Windows;

namespace AlvaVio.Framework.UI.Helpers
{
	/// <summary>Загрузка тем на ресурсник.
	/// </summary>
	public static class ThemeHelper
	{
		/// <summary>
		/// Имя темы, загружаемой по умолчанию.
		/// </summary>
		public const string DefaultTheme = "Default";

		/// <summary>
		/// Имя гаммы, загружаемой по умолчанию.
		/// </summary>
		public const string DefaultColor = "Dark";

		private static StringCollection _themes;

		/// <summary>
		/// Built once; on an exception the error is logged and the names collected so far are kept,
		/// so the scan is not retried.
		/// </summary>
		public static StringCollection Themes
		{
			get
			{
				try
				{
					if (_themes != null)
					{
						return _themes;
					}

					_themes = new StringCollection();

					var themesPath = TypesManager.ResolvePath(AppStatic.Instance.Settings.ThemePath);
					if (Directory.Exists(themesPath))
					{
						var localThemes = Directory.GetDirectories(themesPath);

						foreach (var localThem in localThemes)
						{
							var preThemeName = localThem.Split(Path.DirectorySeparatorChar).Last();
							var themeFiles = new List<string>();

							var myTheme = TypesManager.ResolvePath(AppStatic.Instance.Settings.ThemePath) + "\\" + preThemeName;

							if (Directory.Exists(myTheme))
							{
								themeFiles.AddRange(Directory.GetFiles(myTheme, "*.dll"));
							}

							if (themeFiles.Count <= 0)
							{
								continue;
							}
							foreach (var themeFile in themeFiles)
							{
								var theme = Path.GetFileNameWithoutExtension(themeFile);
								if (theme != null)
								{
									// The theme prefix is stripped from each dll name, so folder
									// Default containing Theme.Default.Dark.dll adds Dark;
									// duplicates from different folders are all added.
									var shortTheme = theme.Replace("Theme." + preThemeName + ".", "");
									_themes.Add(shortTheme);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					TimedTrace.Write("getThemes");
					TimedTrace.WriteException(false, ex);
				}

				return _themes;
			}
		}

		/// <summary>
		/// Rebuilt on every read in the order of Themes, with Dark and Metallic replaced by their
		/// resource strings.
		/// </summary>
		public static StringCollection LocalizedThemes
		{
			get
			{
				var themes = Themes;
				StringCollection localizedThemes = new StringCollection();
				foreach (var theme in themes)
				{
					if (theme == DefaultColor)
					{
						localizedThemes.Add(Resources.DarkTheme);
					}
					else if (theme == "Metallic")
					{
						localizedThemes.Add(Resources.MetallicTheme);
					}
					else
					{
						localizedThemes.Add(theme);
					}
				}
				return localizedThemes;
			}
		}

		/// <summary>
		/// Путь, где в проекте (.pprj) находятся темы. Дефолтный путь взвять из AppStatic
		/// </summary>
		private static string _themePath;

		public static string ThemePath
		{
			get
			{
				if (_themePath != null)
				{
					return _themePath;
				}

				// Cached after the first read; a missing settings object or an empty setting falls
				// back to the default relative folder.
				_themePath = AppStatic.Instance.Settings?.ThemePath;

				if (string.IsNullOrEmpty(_themePath))
				{
					_themePath = @".\Config\Themes\";
				}

				return _themePath;
			}
		}

		/// <summary>
		/// -10000 marks gamma as not yet applied, so any real setting differs from it and triggers
		/// ApplyGamma.
		/// </summary>
		private static double _currentGammaCorrection = -10000;

		private static readonly List<ResourceDictionary> MergedDicitionaries = new List<ResourceDictionary>();

		/// <summary>
		/// Maps resource names to the values found, null included, and is shared by FindBrush and
		/// FindResource.
		/// </summary>
		private static readonly Dictionary<string, object> ResourcesCache = new Dictionary<string, object>();
		private static readonly Dictionary<string, Geometry> GeometryCache = new Dictionary<string, Geometry>();

		/// <summary>
		/// Returns null when resources target the main window and there is no application or window
		/// yet; LoadTheme then does nothing.
		/// </summary>
		public static ResourceDictionary GetResources()
		{
			if (LoadOnAppLevel == true)
			{
				return Application.Current.Resources;
			}

			return Application.Current?.MainWindow?.Resources;
		}

		/// <summary>
		/// Загрузить тему в ресурсы приложения (application - текущее приложение)
		/// </summary>
		public static void LoadTheme(Application application, string themeName, string colorName)
		{
			LoadOnAppLevel = true;
			LoadTheme(themeName, colorName);
		}

		/// <summary>
		/// Загрузить тему в Application или Window
		/// </summary>
		/// <param name="themeName"></param>
		/// <param name="colorName"></param>
		/// <param name="path"> если задан, тема ищется в каталоге тем относительно каталога сборки</param>
		public static void LoadTheme(string themeName, string colorName, string path = null)
		{
			try
			{
				var resources = GetResources();
				if (resources is null)
				{
					return;
				}

				if (string.IsNullOrEmpty(themeName) || string.IsNullOrEmpty(colorName))
				{
					return;
				}

				// The two localized color names map to the names used in the dll file names.
				if (colorName == "Темная")
				{
					colorName = DefaultColor;
				}
				if (colorName == "Светлая")
				{
					colorName = "Metallic";
				}

				if (themeName == _currentLoadedTheme && colorName == _currentLoadedColor && _currentGammaCorrection == ProjectEditorSettings.instance.GammaCorrection)
				{
					return;
				}

				var needFirstLoad = false;
				// A new theme or color resets the gamma marker and the stored base colors, so the
				// new palette becomes the base and gamma is applied to it again.
				if (themeName != _currentLoadedTheme || colorName != _currentLoadedColor)
				{
					_currentGammaCorrection = -10000;
					BaseColors.Clear();
					needFirstLoad = true;
				}

				_currentLoadedTheme = themeName;
				_currentLoadedColor = colorName;

				string themedir;
				if (string.IsNullOrEmpty(path))
				{
					// Without a path the file is ThemePath\theme\Theme.theme.color.dll, for
					// example Theme.Default.Dark.dll.
					themedir = TypesManager.ResolvePath(ThemePath) + "\\" + themeName;
					path = themedir + "\\Theme." + themeName + "." + colorName + ".dll";
				}
				else
				{
					string executingPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
					// Dropping two leading characters and one trailing one turns .\Config\Themes\
					// into Config\Themes, resolved next to this assembly; ThemePath must keep that
					// shape.
					themedir = executingPath + "\\" + ThemePath.Substring(2, ThemePath.Length - 3) + "\\" + themeName;
					path = themedir + "\\Theme." + themeName + "." + colorName + ".dll";
				}

				ResourceDictionary colorDictionary = null;

				// The load counts as clean when nothing is merged yet or the last merged
				// dictionary has no Colors.xaml child; otherwise that child is the one to recolor.
				var isclear = resources.MergedDictionaries.Count == 0;

				if (!isclear)
				{
					var last = resources.MergedDictionaries.Last();
					colorDictionary = last.MergedDictionaries.FirstOrDefault(c => c.Source != null && c.Source.ToString().Contains("Colors.xaml"));
					if (colorDictionary == null)
					{
						isclear = true;
					}
				}

				if (needFirstLoad)
				{
					// When loading fails, the recorded names are cleared, so the next call with
					// the same names tries again instead of returning early.
					var loaded = LoadAssemblyTheme(path);
					if (loaded == null)
					{
						_currentLoadedTheme = null;
						_currentLoadedColor = null;
						return;
					}
					// With a theme already merged, only the new Colors.xaml values are copied key
					// by key into the existing color dictionary; the rest of the assembly's
					// dictionaries are not merged.
					if (isclear == false)
					{
						var vv = loaded.MergedDictionaries.FirstOrDefault(c => c.Source.ToString().Contains("Colors.xaml"));
						if (vv != null)
						{
							foreach (var d in vv.Keys)
							{
								colorDictionary[d] = vv[d];
							}
						}
					}

					// On a clean load the whole dictionary is merged and recorded, its Colors.xaml
					// child becomes the gamma target, and the window style is read from it.
					if (isclear)
					{
						MergedDicitionaries.Add(loaded);
						resources.MergedDictionaries.Add(loaded);
						colorDictionary = loaded.MergedDictionaries.FirstOrDefault(c => c.Source.ToString().Contains("Colors.xaml"));

						CustomWindow.CommonStyle = FindResource<Style>("CustomWindowStyle");
					}
				}

				// This also runs when only gamma changed; colorDictionary then comes from the
				// merged resources, and if none was found ApplyGamma does nothing.
				if (ProjectEditorSettings.instance != null && _currentGammaCorrection != ProjectEditorSettings.instance.GammaCorrection)
				{
					_currentGammaCorrection = ProjectEditorSettings.instance.GammaCorrection;
					ApplyGamma(ProjectEditorSettings.instance.GammaCorrection, colorDictionary);
				}
			}
			catch (Exception ex)
			{
				TimedTrace.Write("LoadTheme");
				TimedTrace.WriteException(false, ex);
			}
		}

		/// <summary>
		/// Отгрузить тему
		/// </summary>
		private static void UnloadTheme(ResourceDictionary resources)
		{
			try
			{
				BaseColors.Clear();

				foreach (var rd in MergedDicitionaries)
				{
					try
					{
						resources.MergedDictionaries.Remove(rd);
					}
					catch (Exception ex)
					{
						TimedTrace.Write("UnloadTheme2");
						TimedTrace.WriteException(ex);
					}
				}

				MergedDicitionaries.Clear();
				CustomWindow.CommonStyle = null;
			}
			catch (Exception ex)
			{
				TimedTrace.Write("UnloadTheme");
				TimedTrace.WriteException(ex);
			}
		}

		/// <summary>
		/// Holds the original value of each corrected color, so a correction starts from the base
		/// instead of stacking on earlier ones.
		/// </summary>
		private static readonly Dictionary<string, Color> BaseColors = new Dictionary<string, Color>();

		private static void CorrectColor(ResourceDictionary dict, string name, double newval)
		{
			var color = dict[name];
			if (color != null)
			{
				if (!BaseColors.ContainsKey(name))
				{
					BaseColors.Add(name, (Color)color);
				}

				var col = BaseColors[name];
				// Starting from the current value keeps its alpha; R, G and B become base plus
				// offset clamped to 0..255, so base R 40 gives 60 with offset 20 and 0 with offset
				// -50.
				Color c = (Color)color;
				c.R = (byte)Math.Max(0, Math.Min(255, col.R + newval));
				c.G = (byte)Math.Max(0, Math.Min(255, col.G + newval));
				c.B = (byte)Math.Max(0, Math.Min(255, col.B + newval));

				dict[name] = c;
			}
		}

		/// <summary>
		/// A key missing from the dictionary yields null and is skipped; an exception is logged and
		/// the remaining keys are left unchanged.
		/// </summary>
		public static void ApplyGamma(double newval, ResourceDictionary colorDictionary)
		{
			try
			{
				var b = colorDictionary;
				if (b != null)
				{
					CorrectColor(b, "Main_background_color_S", newval);
					CorrectColor(b, "Active_window_color_Ab", newval);
					CorrectColor(b, "Inactive_window_color_InAb", newval);
					CorrectColor(b, "Shadow_line_Dl", newval);
					CorrectColor(b, "Litning_line_Ll", newval);
					CorrectColor(b, "Active_window_in_Mouse_over_Ag", newval);
					CorrectColor(b, "Inactive_window_in_Mose_over_InAg", newval);
					CorrectColor(b, "Inactive_text_InAt", newval);
					CorrectColor(b, "System_text_St", newval);
					CorrectColor(b, "Active_text_At", newval);
					CorrectColor(b, "Inactive_Cursor_CursInA", newval);
					CorrectColor(b, "Active_cursor_CursA", newval);
					CorrectColor(b, "Inactve_cursor_in_Mouse_over_CursInAg", newval);
					CorrectColor(b, "Active_cursor_in_Mouse_over_CursAg", newval);
					CorrectColor(b, "Active_cursor_text_CursAt", newval);
					CorrectColor(b, "System_item", newval);
					CorrectColor(b, "System_item_MO", newval);
				}
			}
			catch (Exception ex)
			{
				TimedTrace.Write("ApplyGamma");
				TimedTrace.WriteException(false, ex);
			}
		}

		/// <summary>
		/// Найти кисть в загруженных ресурсах
		/// </summary>
		/// <param name="brushName"></param>
		/// <returns></returns>
		public static Brush FindBrush(string brushName)
		{
			// A miss is cached as null too, so later calls for that name return null without
			// searching again.
			Brush result = null;
			if (ResourcesCache.TryGetValue(brushName, out var _res))
			{
				result = _res as Brush;
				return result;
			}

			if (LoadOnAppLevel)
			{
				result = Application.Current.TryFindResource(brushName) as Brush;
			}

			result = result ?? Application.Current.MainWindow?.TryFindResource(brushName) as Brush;
			ResourcesCache.Add(brushName, result);
			return result;
		}

		/// <summary>
		/// Найти кисть в загруженных ресурсах
		/// </summary>
		/// <param name="brushName"></param>
		/// <returns></returns>
		public static T FindResource<T>(string brushName)
		{
			T result = default(T);
			// Null cache entries, such as misses stored by FindBrush, are skipped here and the
			// resources are searched again.
			if (ResourcesCache.TryGetValue(brushName, out var _res) && _res != null)
			{
				if (_res is T t)
				{
					result = t;
				}else if (typeof(T) == typeof(Geometry) && _res != null && !(_res is Geometry))
				{
					// When T is Geometry, a cached value of another type is parsed as geometry
					// text and kept in GeometryCache under that text, so each text is parsed once.
					var c = _res.ToString();
					if (!GeometryCache.TryGetValue(c, out var cc))
					{
						cc = Geometry.Parse(c);
						GeometryCache.Add(c, cc);
					}
					return (T)(object)cc;
				}

				return result;
			}

			if (LoadOnAppLevel)
			{
				_res = Application.Current.TryFindResource(brushName);
			}

			_res = _res ?? Application.Current.MainWindow?.TryFindResource(brushName);
			if (_res == null)
			{
				return result;
			}

			// Only values of type T are cached under the name; a value of another type gives
			// default unless T is Geometry.
			if (_res is T tt)
			{
				result = tt;
				if (!ResourcesCache.ContainsKey(brushName))
				{
					ResourcesCache.Add(brushName, result);
				}
				else
				{
					ResourcesCache[brushName] = result;
				}

				return result;
			}

			if (typeof(T) == typeof(Geometry) && _res != null && !(_res is Geometry))
			{
				var c = _res.ToString();
				if (!ResourcesCache.ContainsKey(brushName))
				{
					ResourcesCache.Add(brushName, result);
				}
				else
				{
					ResourcesCache[brushName] = result;
				}
				var geom = Geometry.Parse(c);
				if (!GeometryCache.ContainsKey(c))
				{
					GeometryCache.Add(c, geom);
				}

				return (T)(object)geom;
			}

			return result;
		}

		/// <summary>
		/// Загрузить тему
		/// </summary>
		/// <param name="themepath"></param>
		/// <returns></returns>
		private static ResourceDictionary LoadAssemblyTheme(string themepath)
		{
			try
			{
				if (!File.Exists(themepath))
				{
					return null;
				}

				Assembly.LoadFrom(themepath);
				var filename = Path.GetFileNameWithoutExtension(themepath);
				// generic.xaml is addressed by the file name without its extension, so the dll's
				// assembly name must equal its file name.
				if (!(Application.LoadComponent(new Uri("/" + filename + ";component/generic.xaml", UriKind.Relative)) is
					ResourceDictionary resources))
				{
					return null;
				}

				return resources;
			}
			catch (Exception ex1)
			{
				try
				{
					TimedTrace.Write("LoadAssemblyTheme");
					TimedTrace.WriteException(ex1);
				}
				catch
				{
					// ignored
				}
			}

			return null;
		}

		private static string _currentLoadedTheme;
		private static string _currentLoadedColor;
		/// <summary>
		/// LoadTheme with an Application argument sets this flag to true.
		/// </summary>
		public static bool LoadOnAppLevel;
	}
}
