/*
 * Collects static setup helpers: recursive folder copy, size and masked delete, mapping installer
 * action names to Russian captions, and checks of the runtime, OS, MSI version,
 * registry-registered products and a driver file. The checks read Environment, file versions or
 * the registry and reduce the answer to a bool. The registry product checks turn any error into
 * false, while IsMsi45orHigher throws instead. DirectoryCopy calls DeleteFilesByMask after copying
 * when a filter is given, and several checks branch on x86() and WinVerCorrect. The remaining
 * helpers stop processes by name, edit the per-user Run registry key, rename files and substitute
 * product placeholders in strings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WixSetupLibrary.WixCommon
{
	internal static class WixHlpCommon
	{
		public static bool RusInstaller = true;

		public enum SCADAVersion : int
		{
			DT, RT, RTClient
		}

		/// <summary>
		/// Ordered oldest to newest; WinVerCorrect treats each member as a minimum OS level.
		/// </summary>
		public enum WinVersion : int
		{
			XP,
			Vista,
			Win7,
			WinSp1,
			Win8,
			Win10
		}
		/// <summary>
		/// Копирует файлы из одного каталога в другой, поддерживает рекурсию, не перезаписывает существующие файлы.
		/// </summary>
		/// <param name="sourceDirName">Имя папки-источника.</param>
		/// <param name="destDirName">Имя папки назначения.</param>
		/// <param name="copySubDirs">Копировать подпапки.</param>
		/// <param name="filter">Фильтр файлов для которых нужно отфильтровать папку после копирования.</param>
		/// <param name="debugVersion">Дебажная версия.</param>
		/// <exception cref="DirectoryNotFoundException"></exception>
		public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, string filter = null, bool debugVersion = true)
		{
			var dir = new DirectoryInfo(sourceDirName);
			if (!dir.Exists)
			{
				throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
						+ sourceDirName);
			}

			var dirs = dir.GetDirectories();
			// If the destination directory doesn't exist, create it.
			if (!Directory.Exists(destDirName))
			{
				Directory.CreateDirectory(destDirName);
			}

			// Get the files in the directory and copy them to the new location.
			foreach (var file in dir.GetFiles())
			{
				var temppath = Path.Combine(destDirName, file.Name);
				// Existing destination files are left untouched, so a rerun only adds files
				// missing from the target.
				if (!File.Exists(temppath))
				{
					file.CopyTo(temppath, false);
				}
			}

            
            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
			{
				foreach (var subdir in dirs)
				{
					var temppath = Path.Combine(destDirName, subdir.Name);
					DirectoryCopy(subdir.FullName, temppath, true, filter, debugVersion);
				}
			}

			// Each recursion level applies the filter to its own destination subtree after
			// copying. The top-level call therefore also deletes matching files that were already
			// in the destination before the copy.
			if (filter != null)
			{
				DeleteFilesByMask(destDirName, filter, debugVersion);
			}
		}

		/// <summary>
		/// Adds file lengths at this level, then recurses into every subfolder; a missing folder
		/// makes GetFiles throw instead of returning zero.
		/// </summary>
		private static long DirSize(DirectoryInfo dir)
		{
			long size = 0;
			foreach (var file in dir.GetFiles())
			{
				size += file.Length;
			}
			foreach (var dirInfo in dir.GetDirectories())
			{
				size += DirSize(dirInfo);
			}
			return size;
		}

		/// <summary>
		/// Возвращает размер каталога в байтах.
		/// </summary>
		/// <param name="path">Путь к каталогу.</param>
		/// <returns>Размер каталога в байтах.</returns>
		public static long SizeInByte(string path)
		{
			var dir = new DirectoryInfo(path);
			return DirSize(dir);
		}

		public static void DeleteFile(string fullName)
		{
			// Resetting attributes to Normal lets read-only or hidden files be deleted; any
			// failure, including a missing file, is swallowed and the call simply returns.
			try
			{
				var fileinfo = new FileInfo(fullName);
				File.SetAttributes(fileinfo.FullName, FileAttributes.Normal);
				File.Delete(fileinfo.FullName);
			}
			catch (Exception)
			{
				// ignored
			}
		}

		/// <summary>
		/// Удаляет все файлы из фойдера, удоволетворяющие маске.
		/// </summary>
		/// <param name="path">Путь к папке.</param>
		/// <param name="filter">Маска.</param>
		/// <param name="debugVersion"></param>
		public static void DeleteFilesByMask(string path, string filter, bool debugVersion = true)
		{
			var dir = new DirectoryInfo(path);
			// Subfolders are listed before any deletion and visited only after every mask has run
			// on this level.
			var subdirs = dir.GetDirectories();
			// Comma-separated masks, e.g. "*.pdb,*.xml", are each applied to this folder only;
			// depth comes from the recursion below.
			var filters = filter.Split(',');

			foreach (var mask in filters)
			{
				var files = dir.GetFiles(mask, SearchOption.TopDirectoryOnly);

				foreach (var file in files)
				{
					// Unlike DeleteFile, errors here propagate to the caller; clearing attributes
					// first lets read-only files be deleted.
					File.SetAttributes(file.FullName, FileAttributes.Normal);
                    
					// debugVersion only controls logging of each deleted path; files are deleted
					// either way.
					if (debugVersion)
					{
						BuildLog.AddLine("Удаляем файл = " + file.FullName);
					}
					File.Delete(file.FullName);
				}
			}
			
			foreach (var subdir in subdirs)
			{
				var temppath = Path.Combine(path, subdir.Name);
				DeleteFilesByMask(temppath, filter, debugVersion);
			}
		}

		public static void IsDirectoryExist(string path)
		{
			// Despite returning nothing, this ensures the folder exists, creating it with any
			// missing parents when absent.
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
		}

		/// <summary>
		/// Заменяет в имени <> на ""
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string ReplaceName(string name)
		{
			// E.g. "<Name>" becomes "Name"; characters are removed wherever they occur, not only
			// at the ends.
			return name.Replace("<", "").Replace(">", "");
		}

		/// <summary>
		/// Заменяет в имени [] на ""
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static string ReplaceNameS(string name)
		{
			return name.Replace("[", "").Replace("]", "");
		}
        

		public static string ReplaceInputName(string inputString)
		{
			// Matching is exact and case-sensitive; any action name not listed yields an empty
			// string.
			switch (inputString)
			{
				case "INSTALL":
					return "Начало установки";
				case "WixSharp_InitRuntime_Action":
					return "События перед установкой";
				case "InstallValidate":
					return "Проверка установки";
				case "InstallInitialize":
					return "Инициализация установки";
				case "GenerateScript":
					return "Генерация скриптов";
				case "WixSharp_BeforeInstall_Action":
					return "Действия перед установкой";
				case "InstallFiles":
					return "Установка файлов";
				case "ProcessComponents":
					return "Проверка компонентов";
				case "RegisterProduct":
					return "Регистрация продуктов";
				case "PublishProduct":
					return "Публикация сведений о продукте";
				case "RollbackCleanup":
					return "Удаление временных файлов";
				case "WriteRegistryValues":
					return "Регистрация значений в реестре";
				case "AppSearch":
					return "Поиск установленных приложений";
				case "ValidateProductID":
					return "Проверка ID продукта";
				case "CostInitialize":
					return "Начало проверки требуемого места";
				case "FileCost":
					return "Вычисление требуемого места";
				case "CostFinalize":
					return "Завершение вычисления требуемого места";
				case "UnpublishFeatures":
					return "Разрегистрация компонентов";
				case "RemoveRegistryValues":
					return "Удаление значений из реестра";
				case "RemoveFiles":
					return "Удаление файлов";
				case "RemoveShortcuts":
					return "Удаление ярлыков";
				case "Set_ARPNOMODIFY":
					return "Установить отсутсвие модификаций";
				case "CreateShortcuts":
					return "Создание ярлыков";
				case "RegisterUser":
					return "Регистрация пользователя";
				case "PublishFeatures":
					return "Публикация компонентов";
				case "InstallFinalize":
					return "Завершение установки";
				default: return string.Empty;
			}
		}

		public static bool IsNet45()
		{
			if (Environment.Version.Major < 4)
			{
				return false;
			}
            
			// Requires at least four version parts, then compares the fourth. E.g. 4.0.30319.42000
			// passes since 42000 >= 2034, while 4.0.30319.1 fails.
			var ver = Environment.Version.ToString().Split('.');
			if (ver.Length < 4)
			{
				return false;
			}

			if (Convert.ToInt32(ver[3]) < 2034)
			{
				return false;
			}
			return true;
		}

		public static bool IsLocalNet45Exist(string curDir)
		{
			return File.Exists(Path.Combine(curDir, "dotnetfx45_full_x86_x64.exe"));
		}

		/// <summary>
		/// Compares Environment.OSVersion major.minor: XP needs 5 or above, Vista 6 or above, Win7
		/// 6.1 or above, and Win8 and Win10 both need 6.2 or above.
		/// </summary>
		public static bool WinVerCorrect(WinVersion version)
		{
			switch (version)
			{
				case WinVersion.XP:
					if (Environment.OSVersion.Version.Major >= 5)
					{
						return true;
					}
					return false;
				case WinVersion.Vista:
					if (Environment.OSVersion.Version.Major >= 6)
					{
						return true;
					}
					return false;
				case WinVersion.Win7:
					if (Environment.OSVersion.Version.Major > 6)
					{
						return true;
					}
					if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1)
					{
						return true;
					}
					return false;
				case WinVersion.WinSp1:
					if (Environment.OSVersion.Version.Major > 6)
					{
						return true;
					}
					if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 1)
					{
						//Версия win7 неопределима, считаем sp1, он есть у всех позже, кроме 7600
						if (Environment.OSVersion.Version.Minor >= 2)
							return true;
						// On 6.1 only a service pack string containing "Service Pack" passes, so a
						// 6.1 system without one returns false.
						if (Environment.OSVersion.ServicePack.Contains("Service Pack"))
							return true;
						return false;
					}
					else
					{
						return false;
					}
				case WinVersion.Win8:
					if (Environment.OSVersion.Version.Major > 6)
					{
						return true;
					}
					if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2)
					{
						return true;
					}
					return false;
				case WinVersion.Win10:
					if (Environment.OSVersion.Version.Major > 6)
						return true;
					if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2)
						return true;
					return false;
				default:
					return false;
			}
		}

		public static int XP_2003()
		{
			// 5.1 - XP
			// 5.2 - 2003 server
			if (Environment.OSVersion.Version.Major == 5)
			{
				if (Environment.OSVersion.Version.Minor == 1)
				{
					return 0;
				}
				else if (Environment.OSVersion.Version.Minor == 2)
				{
					return 1;
				}
			}

			// -1 covers every other version, including 5.0 and anything 6.0 or later.
			return -1;
		}

		public static void Exit()
		{
			// Inside a running WinForms message loop, Application.Exit lets forms close and Run
			// return; otherwise the process ends at once with exit code 1.
			if (Application.MessageLoop)
			{
				Application.Exit();
			}
			else
			{
				Environment.Exit(1);
			}
		}

		public static bool IsOPC_105Installed()
		{
			// Installed means the "Version" value under either the machine-wide or the per-user
			// installer product key reaches this threshold; a missing key is skipped.
			long opcNeedVersion = 50342149;
			bool foundInLocalMachine = false;
			bool foundInCurrentUser = false;
			try
			{
				var uninstall = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Products\\A0A6560440B47D34F886235BB5A251D6");

				if (uninstall != null)
				{
					// A missing Version value comes back null, and Convert.ToInt64 turns it into
					// 0, which fails the threshold.
					long version = Convert.ToInt64(uninstall.GetValue("Version"));
					if (version >= opcNeedVersion)
						foundInLocalMachine = true;
				}

				var uninstallU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Installer\\Products\\A0A6560440B47D34F886235BB5A251D6");
				if (uninstallU != null)
				{
					long version = Convert.ToInt64(uninstallU.GetValue("Version"));
					if (version >= opcNeedVersion)
						foundInCurrentUser = true;
				}

				if (foundInLocalMachine | foundInCurrentUser)
					return true;
				return false;
			}
			catch (Exception)
			{
				// Any registry or conversion error, such as a non-numeric Version, is reported as
				// not installed.
				return false;
			}
		}

		public static bool IsOPC_106Installed()
		{
			long opcNeedVersion = 50342248;
			bool foundInLocalMachine = false;
			bool foundInCurrentUser = false;
			try
			{
				RegistryKey uninstallU;
				// A 32-bit OS checks the same product key as IsOPC_106x86Installed, and a 64-bit
				// OS the same key as IsOPC_106x64Installed, with the same threshold and error
				// rules.
				if (x86())
				{
					// Проверка версии OPC 
					var uninstall = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Products\\9F7A4D15EB7CABC429B1ED24AB5E0B87");

					if (uninstall != null)
					{
						long version = Convert.ToInt64(uninstall.GetValue("Version"));
						if (version >= opcNeedVersion)
							foundInLocalMachine = true;
					}

					uninstallU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Installer\\Products\\9F7A4D15EB7CABC429B1ED24AB5E0B87");
					if (uninstallU != null)
					{
						long version = Convert.ToInt64(uninstallU.GetValue("Version"));
						if (version >= opcNeedVersion)
							foundInCurrentUser = true;
					}

					if (foundInLocalMachine | foundInCurrentUser)
						return true;
					return false;
				}
				else
				{
					var uninstall = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Products\\BBF65479E41FA234C8152F06BB8E5FF2");

					if (uninstall != null)
					{
						long version = Convert.ToInt64(uninstall.GetValue("Version"));
						if (version >= opcNeedVersion)
							foundInLocalMachine = true;
					}

					uninstallU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Installer\\Products\\BBF65479E41FA234C8152F06BB8E5FF2");
					if (uninstallU != null)
					{
						long version = Convert.ToInt64(uninstallU.GetValue("Version"));
						if (version >= opcNeedVersion)
							foundInCurrentUser = true;
					}

					if (foundInLocalMachine | foundInCurrentUser)
						return true;
					return false;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Checks only the key that IsOPC_106Installed uses on a 32-bit OS, whatever the OS
		/// bitness.
		/// </summary>
		public static bool IsOPC_106x86Installed()
		{
			long opcNeedVersion = 50342248;
			bool foundInLocalMachine = false;
			bool foundInCurrentUser = false;
			try
			{
				
				// Проверка версии OPC 
				var uninstall = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Products\\9F7A4D15EB7CABC429B1ED24AB5E0B87");

				if (uninstall != null)
				{
					long version = Convert.ToInt64(uninstall.GetValue("Version"));
					if (version >= opcNeedVersion)
						foundInLocalMachine = true;
				}

				var uninstallU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Installer\\Products\\9F7A4D15EB7CABC429B1ED24AB5E0B87");
				if (uninstallU != null)
				{
					long version = Convert.ToInt64(uninstallU.GetValue("Version"));
					if (version >= opcNeedVersion)
						foundInCurrentUser = true;
				}

				if (foundInLocalMachine | foundInCurrentUser)
					return true;
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Checks only the key that IsOPC_106Installed uses on a 64-bit OS, whatever the OS
		/// bitness.
		/// </summary>
		public static bool IsOPC_106x64Installed()
		{
			long opcNeedVersion = 50342248;
			bool foundInLocalMachine = false;
			bool foundInCurrentUser = false;

			try
			{
				// Проверка версии OPC 
				var uninstall = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Installer\\Products\\BBF65479E41FA234C8152F06BB8E5FF2");

				if (uninstall != null)
				{
					long version = Convert.ToInt64(uninstall.GetValue("Version"));
					if (version >= opcNeedVersion)
						foundInLocalMachine = true;
				}

				var uninstallU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Installer\\Products\\BBF65479E41FA234C8152F06BB8E5FF2");
				if (uninstallU != null)
				{
					long version = Convert.ToInt64(uninstallU.GetValue("Version"));
					if (version >= opcNeedVersion)
						foundInCurrentUser = true;
				}

				if (foundInLocalMachine | foundInCurrentUser)
					return true;
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool IsGuardantDriverInstalled()
		{
			if (x86())
			{
				// On a 32-bit OS the system folder is not redirected, so the driver file is looked
				// up directly under its DRIVERS subfolder.
				return System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\DRIVERS\\grdkey.sys");
			}
			if (WinVerCorrect(WinVersion.Vista))
			{
				// Sysnative lets a 32-bit process reach the real System32 on 64-bit Windows
				// instead of the redirected 32-bit folder; windir is read from the machine-level
				// environment.
				return System.IO.File.Exists(Environment.GetEnvironmentVariable("windir", EnvironmentVariableTarget.Machine) + @"\Sysnative\DRIVERS\grdkey.sys");
			}
			// A 64-bit OS older than Vista falls back to the plain system folder.
			return System.IO.File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\DRIVERS\\grdkey.sys");
		}

		public static bool IsMsi45orHigher()
		{
			try
			{
				// Only the first two parts of MSI.dll's file version are used. E.g.
				// "5.0.7601.17514" gives true, "4.5.x" true, "4.0.x" false and "3.1.x" false.
				var versionArray = System.Diagnostics.FileVersionInfo.GetVersionInfo(Environment.SystemDirectory + "\\MSI.dll").FileVersion.Split('.');
				var ver_high = Convert.ToInt32(versionArray[0]);
				var ver_max = Convert.ToInt32(versionArray[1]);
				if (ver_high < 4)
				{
					return false;
				}
				else if (ver_high == 4)
				{
					if (ver_max == 5)
					{
						return true;
					}
					return false;
				}
				else if (ver_high >= 5)
				{
					return true;
				}
                
				return false;
			}
			catch (Exception)
			{
				// Any lookup or parse failure becomes a generic Exception with a Russian message
				// and without the original exception, so callers get an exception rather than
				// false.
				throw new Exception("Не смог определеить версию msi, продолжение установки невозможно");
			}
		}

		public static bool x86()
		{
			// Reports the OS bitness, not the process's: a 32-bit process on 64-bit Windows still
			// gets false.
			return !Environment.Is64BitOperatingSystem;
		}

		public static string removeEmpty(this string str)
		{
			// Removes only space characters; tabs and other whitespace stay.
			return str.Replace(" ", string.Empty);
		}

		public static string GoodName(string fullPath, string suffix)
		{
			// E.g. "C:\out\My Setup_x.msi" with suffix "_x" gives "MySetup.msi": spaces go first,
			// then every occurrence of the suffix in the name.
			var filename = WixHlpCommon.removeEmpty(Path.GetFileName(fullPath)).Replace(suffix, string.Empty);
			var newFullPath = fullPath.Replace(Path.GetFileName(fullPath), filename);
			if (File.Exists(newFullPath))
			{
				// An existing file at the new path is deleted first, so File.Move does not fail on
				// a taken name.
				WixHlpCommon.DeleteFile(newFullPath);
			}
			try
			{
				File.Move(fullPath, newFullPath);
			}
			catch (Exception)
			{
				// A failed move is dropped, and the new path is returned in both cases.
				return newFullPath;
			}
			return newFullPath;
		}

		/// <summary>
		/// Принудительно завершает процессы mplc
		/// </summary>
		public static void StopMPLC()
		{
			// Each process name has its own try block, so a failure in one group does not stop the
			// later ones; within a group, the first Kill that throws skips the rest of that group.
			try
			{
				Process[] masterPlcProcessServiceArray = Process.GetProcessesByName("mplc_service");
				foreach (Process p in masterPlcProcessServiceArray)
				{
					p.Kill();
				}
			}
			catch (Exception)
			{
			}

			try
			{
				Process[] masterPlcProcessMonitorArray = Process.GetProcessesByName("SolreVel");
				foreach (Process p in masterPlcProcessMonitorArray)
				{
					p.Kill();
				}
			}
			catch (Exception)
			{
			}

			try
			{
				Process[] masterPlcNginx = Process.GetProcessesByName("nginx");
				foreach (Process p in masterPlcNginx)
				{
					p.Kill();
				}
				// Prints how many nginx processes were found, not how many were killed.
				Console.WriteLine(masterPlcNginx.Length);
			}
			catch (Exception)
			{
			}

			try
			{
				Process[] masterPlcProcessArray = Process.GetProcessesByName("mplc");
				foreach (Process p in masterPlcProcessArray)
				{
					p.Kill();
				}
			}
			catch (Exception)
			{
			}
		}

		public static void DelRegValueFromAutorun()
		{
			try
			{
				using (RegistryKey reg = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run",
					true))
				{
					if (reg != null)
					{
						// throwOnMissingValue is true, so an absent value throws and the catch
						// swallows it. Only this fixed name is removed, whatever keyName
						// SetRegValueToAutorun was given.
						reg.DeleteValue("MSRT", true);
						reg.Close();
					}
				}
			}

			catch (Exception)
			{

			}
		}
        

		public static void SetRegValueToAutorun(string pathToFile, string keyName = "MSRT")
		{
			try
			{
				// Writes to the current user's Run key; a missing key or any write error is
				// silently ignored.
				using (RegistryKey reg = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run",
					true))
				{
					if (reg != null)
					{
						// The path is wrapped in double quotes so that a path containing spaces is
						// read as one command.
						reg.SetValue(keyName, "\"" + pathToFile + "\"");
						reg.Close();
						reg.Dispose();
					}
				}
			}

			catch (Exception)
			{

			}
		}

		public static void ReplaceFiles(string x86Folder, string x64Folder)
		{
			// Only on a 32-bit OS are the top-level files of the x86 folder copied into the x64
			// folder, overwriting same-named files. The x64 folder must already exist. On a 64-bit
			// OS nothing happens, and subfolders are never copied.
			if (WixHlpCommon.x86())
			{
				DirectoryInfo dir = new DirectoryInfo(x86Folder);
				var files = dir.GetFiles();
				foreach (var file in files)
				{
					var path = Path.Combine(x64Folder, file.Name);
					file.CopyTo(path, true);
				}
			}
		}

		public static string ResolveProps(ref BuildClass.BuildConfig config, string ProductSuffix, string value)
		{
			// Replaces each bracketed token with its value, e.g. "[ProductName] [ProductSuffix]"
			// with suffix "x64" becomes the product name, a space and "x64"; config is passed by
			// ref but only read.
			var folder = new System.Collections.Generic.Dictionary<string, string>();
			folder.Add("[ProductSuffix]", ProductSuffix);
			folder.Add("[ProductName]", config.ProductName);
			folder.Add("[ShortProductName]", config.ShortProductName);

			foreach (var pair in folder)
			{
				// string.Replace with a null replacement removes the token, so a null product name
				// leaves nothing in its place.
				value = value.Replace(pair.Key, pair.Value);
			}
            
			return value;
		}
	}
}
