using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace Installer
{
	class Program
	{
		/// <summary>
		/// Точка входа в приложение. Ключ -u с путем - удаление временной папки,
		/// иначе - настройка реестра, ASP.NET и перезапуск служб IIS.
		/// </summary>
		/// <param name="args"></param>       
		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				bool isUninstall = false;
				if (args != null && args.Length != 0)
				{
					// Only the first argument selects uninstall, case-insensitively; any other
					// first argument, or none, runs the install steps.
					isUninstall = args[0].ToLower() == "-u";
				}

				Installer installer = new Installer();

				if (isUninstall)
				{
					// папка симуляции
					if(args.Length > 1)
					{
						string path = args[1];
						// Without a second argument, uninstall does nothing.
						installer.RemovingFolder(path);
					}

				}
				// установка
				else
				{
					// привилегии в реестре
					installer.EditRegistry();

					// настройка IIS - Feature ASP.NET
					installer.AspNetRegistry();

					// перезапуск
					installer.IISAdminServiceRestart();
				}
			}
			catch (Exception ex)
			{
				// Failures are only printed, so the program still ends normally.
				Console.Write(ex.ToString());               
			}

		}
	}
}
