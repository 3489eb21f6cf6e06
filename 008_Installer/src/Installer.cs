/*
 * Prepares a Windows machine to host ASP.NET under IIS by setting a COM AppID registry value,
 * enabling ASP.NET, optionally adding a userName to machine.config, and restarting the IIS
 * services; it also deletes a TempImage folder. Each step is a separate public method with no
 * shared instance state, so callers choose which steps run and in what order. The framework
 * directory is derived from the location of mscorlib. Failures while enabling features are logged
 * to the console and the Application event log instead of being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Principal;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Security;
using System.Reflection;
using System.Xml;
using System.ServiceProcess;
using System.Threading;




namespace Installer
{
	public class Installer
	{
		public Installer()
		{
		}

		public void RemovingFolder(string path)
		{
			DirectoryInfo folderInfo = new DirectoryInfo(Path.Combine(path, "TempImage"));

			if (folderInfo.Exists)
				folderInfo.Delete(true);
		}

		// путь к .Net 
		private string DotNetFrameworkDir
		{
			get
			{
				// Loading mscorlib yields the running runtime's directory, which holds
				// aspnet_regiis.exe and the CONFIG folder.
				return Path.GetDirectoryName(Assembly.Load("mscorlib.dll").Location);
			}
		}

		// путь к machine.config
		private string PathToFile
		{
			get
			{
				return Path.Combine(DotNetFrameworkDir, "CONFIG\\machine.config");
			}
		}

		// запись пользователя в machine.config
		public void ChangeMachineConfig()
		{

			XmlDocument doc = new XmlDocument();
			doc.Load(PathToFile);

			XmlNode processModel = doc.SelectSingleNode("/configuration/system.web/processModel");

			// An existing userName is left untouched, and the file is saved only when the
			// attribute is actually added.
			if(processModel != null && processModel.Attributes.GetNamedItem("userName") == null)
			{
				XmlAttribute attribute = doc.CreateAttribute("userName");
				attribute.Value = "SYSTEM";
				processModel.Attributes.Append(attribute);

				doc.Save(PathToFile);
			}
		}

		public void IISAdminServiceRestart()
		{
			ServiceController iisAdmin = new ServiceController("IISADMIN");
			ServiceController w3Svc = new ServiceController("W3SVC");
			ServiceController was = new ServiceController("WAS");
			bool hasIisAdmin = ServiceExists("IISADMIN");

			// Reading CanStop on a controller for a service that isn't installed throws, so
			// IISADMIN is first checked against the installed services; WAS and W3SVC are assumed
			// to exist.
			if(hasIisAdmin && iisAdmin.CanStop)
				iisAdmin.Stop();	
			if(was.CanStop)
				was.Stop();			

			if(w3Svc.CanStop)
				w3Svc.Stop();

			// задержиа, чтобы службы успели остановиться!
			Thread.Sleep(10000);
			// After the fixed pause, a service is waited on only if it is still StopPending; only
			// IISADMIN and W3SVC are started again.
			if (hasIisAdmin)
				WaitWhileStopping(iisAdmin);
			WaitWhileStopping(was);
			WaitWhileStopping(w3Svc);
			if (hasIisAdmin)
				iisAdmin.Start();
			w3Svc.Start();			
		}

		private static bool ServiceExists(string name)
		{
			return ServiceController.GetServices().Any(s => string.Equals(s.ServiceName, name, StringComparison.OrdinalIgnoreCase));
		}

		private static void WaitWhileStopping(ServiceController service)
		{
			service.Refresh();
			// Refresh is required because Status is cached; WaitForStatus has no timeout here, so
			// it blocks until the service stops.
			if (service.Status == ServiceControllerStatus.StopPending)
				service.WaitForStatus(ServiceControllerStatus.Stopped);
		}

		// изменение записи в реестре
		public void EditRegistry()
		{
			// The key is opened writable and created when absent, so RunAs is set in both cases.
			RegistryKey SubKey = Registry.ClassesRoot.OpenSubKey("AppID\\{E4993183-D1A2-11D2-95B8-000000000000}", true);

			if (SubKey == null)
				SubKey = Registry.ClassesRoot.CreateSubKey("AppID\\{E4993183-D1A2-11D2-95B8-000000000000}");
			
			SubKey.SetValue("RunAs", "Interactive User");
		}

		// установка aspnet_regiis.exe
		public void AspNetRegistry()
		{
			// для Windows 8 и выше
			OperatingSystem os = Environment.OSVersion;
			// Version 6.2 is Windows 8, so 6.1 (Windows 7) takes the aspnet_regiis branch while
			// 6.2 or 10.0 enables the features.
			if (os.Version.Major > 6 || (os.Version.Major == 6 && os.Version.Minor >= 2))
			{
				AddFeauture("IIS-ISAPIExtensions");
				AddFeauture("IIS-ISAPIFilter");
				AddFeauture("IIS-NetFxExtensibility45");				
				AddFeauture("IIS-ASPNET45");
			}
			// для более ранних версий
			else
			{
				// Process.Start returns without waiting, so the service restart that follows can
				// overlap the registration.
				Process.Start(Path.Combine(DotNetFrameworkDir, "aspnet_regiis.exe"), "-i");
			}

		}

		// установка ASPNET 4.5
		private void AddFeauture(string name)
		{
			Process process = null;
			ProcessStartInfo processInfo = null;
			try
			{
				// команда
				string command = string.Format("Enable-WindowsOptionalFeature -FeatureName {0} -Online", name);

				// подробности обработки
				processInfo = new ProcessStartInfo();
				processInfo.FileName = "powershell.exe";
				processInfo.Arguments = command;
				processInfo.WindowStyle = ProcessWindowStyle.Minimized;
				processInfo.UseShellExecute = false;
				processInfo.RedirectStandardOutput = true;
				processInfo.RedirectStandardError = true;
				// Code page 866 is used so that Cyrillic console text from PowerShell is captured
				// readably.
				processInfo.StandardOutputEncoding = Encoding.GetEncoding(866);
				processInfo.StandardErrorEncoding = Encoding.GetEncoding(866);

				StringBuilder output = new StringBuilder();
				StringBuilder outputErr = new StringBuilder();
				
				// установка
				process = new Process();
				process.StartInfo = processInfo;
				process.OutputDataReceived += (sender, args) => 
				{
					if(!String.IsNullOrEmpty(args.Data)) 
						output.AppendLine(args.Data);
				};
				process.ErrorDataReceived += (sender, args) =>
				{
					if (!String.IsNullOrEmpty(args.Data)) 
						outputErr.AppendLine(args.Data);
				};
				process.Start();
				// Both streams are drained asynchronously into the builders, so a full pipe cannot
				// stall the child while WaitForExit waits.
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
				process.WaitForExit();

				// A non-zero exit code is only logged, so later features are still attempted.
				if (process.ExitCode != 0)
				{
					string sLogMsg = "Ошибка установки сервися ASP.NET 4.5 : " + process.ExitCode + "\n" + output + "\n" + outputErr;
					WriteLog(sLogMsg);
				}
			}
			catch (Exception ex)
			{
				string LogMsg = "Ошибка установки сервися ASP.NET 4.5 : " + ex;
				WriteLog(LogMsg);
			}
			finally
			{
				if (process != null)
					process.Close();
			}

		}


		// запись ошибок
		private void WriteLog(string sLogMsg)
		{
			Console.WriteLine(sLogMsg);

			string appname = "SelbeLia iClient";
			string eventlog = "Application";

			// The event source is registered once under the Application log, which needs
			// administrator rights; every message is then written as a Warning with event id 234.
			if (!EventLog.SourceExists(appname))
				EventLog.CreateEventSource(appname, eventlog);

			EventLog.WriteEntry(appname, sLogMsg, EventLogEntryType.Warning, 234);
		}

	}
}
