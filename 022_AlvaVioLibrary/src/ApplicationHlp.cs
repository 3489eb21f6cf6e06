/*
 * Sets up process-wide services once: a working folder, handlers that log unhandled exceptions to
 * TimedTrace, an assembly resolver that searches a shared list of folders, the UI culture and a
 * size-limited trace log file. The Initialize overloads all lead into the three-argument one.
 * NUnitInitialize and InitializeASPNet are lighter variants that share the same initialized flag,
 * so whichever runs first wins and later calls do nothing. The log listener is kept in static
 * fields so RestartTrace, LogFolder, LimitedStream and LogEnabled can reach it later. The path
 * list is locked whenever it is edited or searched by the resolver or LoadFromFile.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Management;
using System.Threading;
using System.Globalization;
using System.Reflection;
using AlvaVio.Library.IO;
using AlvaVio.Library.IO.Limited;
using AlvaVio.Library.SelbeLia;
using Newtonsoft.Json;
using Thread = System.Threading.Thread;

#endregion

namespace AlvaVio.Library
{
    public class ApplicationHlp
    {
        /// <summary>
        /// Size cap passed to the log writer: 1024*1024*100 = 104857600 bytes.
        /// </summary>
        public const int MaxLogFileLength = 1024*1024*100;

        #region ProgramLog

        /// <summary>
        /// Listener that InitTrace adds to Trace; it is null while no file log is open, which
        /// LogEnabled and LimitedStream test.
        /// </summary>
        private static System.Diagnostics.TextWriterTraceListener s_listener;
        /// <summary>
        /// Path of the current log file, reused by RestartTrace to reopen the same file.
        /// </summary>
        private static string s_logFile;

        /// <summary>
        /// Set only by the three-argument Initialize; while it is null or empty, WorkingFolder
        /// falls back to DefaultWorkingFolder.
        /// </summary>
        private static string _workingFolder;
        public const ApplicationHlpOptions DefaultOptions = ApplicationHlpOptions.UseAssemblyResolver;

        /// <summary>
        /// Zero keeps the temp folder unnumbered; any other value adds a subfolder named after it
        /// in ProgramTempFolder.
        /// </summary>
        public static int InstanceNumber = 0;

        /// <summary>
        /// Running count for GetASCIITempFileName, changed only through Interlocked so concurrent
        /// callers get distinct numbers.
        /// </summary>
        private static int _counter;

        #endregion

        private ApplicationHlp()
        {
        }

        public static string WorkingFolder
        {
            get
            {
                // The fallback is recomputed on each read and never stored here.
                if (string.IsNullOrEmpty(_workingFolder))
                    return DefaultWorkingFolder;
                return _workingFolder;
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            var e = (Exception) args.ExceptionObject;
            // Logging is the whole handling; this event cannot keep the process from terminating.
            TimedTrace.WriteException(e);
        }

        private static void OnThreadException(object sender,
            ThreadExceptionEventArgs t)
        {
            // Handles exceptions raised on Windows Forms UI threads by logging them.
            TimedTrace.WriteException(t.Exception);
        }

        public static void AddAssemblyPath(string path)
        {
            lock (_list_AssemblyPathes)
            {
                // Duplicates are ignored, so each folder is searched once, in order of first
                // addition.
                if (!_list_AssemblyPathes.Contains(path))
                    _list_AssemblyPathes.Add(path);
            }
        }

        public static void RemoveAssemblyPath(string path)
        {
            lock (_list_AssemblyPathes)
            {
                if (_list_AssemblyPathes.Contains(path))
                    _list_AssemblyPathes.Remove(path);
            }
        }

        #region Fields

        /// <summary>
        /// Shared guard for every initialization entry point; it is set before any setup work, so a
        /// failure partway still blocks later calls.
        /// </summary>
        private static bool initialized = false;
        public static string ApplicationName = "SelbeLia";

        /// <summary>
        /// Folders probed for name.dll by the resolver, in insertion order; the list object is also
        /// the lock.
        /// </summary>
        private static List<string> _list_AssemblyPathes = new List<string>();

        #endregion

        private static string DefaultWorkingFolder
        {
            get
            {
                var result = "";
                try
                {
                    // An exception from the settings read is logged and treated as no value.
                    result = MSSettings.GetStringOption("MainPath");
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(e);
                }
                // Example: an empty MainPath setting makes the working folder the executable's
                // directory.
                if (Utils.IsEmpty(result))
                    result = PathUtils.ExecutableDirectory;
                return result;
            }
        }

        public static void Initialize()
        {
            if (!initialized)
                Initialize(DefaultWorkingFolder);
        }

        public static void Initialize(string homeDirectory)
        {
            // When the option check passes, the log is named after the executable (App.exe gives
            // App_net.log); otherwise no log file is opened, but handlers and the resolver are
            // still set up.
            if (MSSettings.IsOptionEnabled("EnableMSEH", true))
                Initialize(homeDirectory,
                    Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath) + "_net.log",
                    ApplicationHlpOptions.UseAssemblyResolver);
            else
                Initialize(homeDirectory, null, ApplicationHlpOptions.UseAssemblyResolver);
        }

        public static void Initialize(string homeDirectory, string logFile, ApplicationHlpOptions options)
        {
            if (initialized) return;
            initialized = true;

            _workingFolder = homeDirectory;

            // Handlers are attached only on the first successful pass, so they are never
            // registered twice.
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            System.Windows.Forms.Application.ThreadException += OnThreadException;

            if ((options & ApplicationHlpOptions.UseAssemblyResolver) != 0)
            {
                // BaseDirectory usually ends with a separator, so GetDirectoryName of C:\App\
                // yields C:\App, the base folder itself, which becomes the first search path.
                AddAssemblyPath(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            }

            try
            {
                // Whatever thread calls this becomes MainThread; the other initializers leave it
                // null.
                _mainThread = Thread.CurrentThread;
                CurrentUICulture = new CultureInfo("ru-RU");
                Thread.CurrentThread.CurrentUICulture = CurrentUICulture;
                Hacks.SetMessageLoopCounter();
            }
            catch (Exception ex)
            {
                // Culture setup failures are logged but do not stop the log setup below.
                TimedTrace.WriteException(ex);
            }
            if (!string.IsNullOrEmpty(logFile))
            {
                string dir;

                // Example: home C:\Data and log App_net.log give C:\Data\sys_log\App_net.log; a
                // null home uses the executable's folder instead.
                if (homeDirectory != null)
                    dir = Path.Combine(homeDirectory, "sys_log");
                else
                    dir = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "sys_log");

                var file = Path.Combine(dir, logFile);
                InitTrace(file);
            }
        }

        private static Assembly CurrentDomain_AssemblyResolve(object sender,
            ResolveEventArgs args)
        {
            string name = args.Name.Split(',')[0];
            // Returning null for serializer assemblies reports them as not found without probing
            // any folder.
            if (name.Contains("XmlSerializers"))
                return null;

            lock (_list_AssemblyPathes)
            {
                // An assembly already loaded under that simple name is returned first, whatever
                // its version, so no second copy is loaded.
                Assembly assembly = FindAssembly(name);
                if (assembly != null)
                    return assembly;

                foreach (var path in _list_AssemblyPathes)
                {
                    try
                    {
                        // Only name.dll is tried in each folder; exceptions for one folder are
                        // swallowed and the next folder is tried.
                        var filename = Path.Combine(path, name + ".dll");
                        if (File.Exists(filename))
                        {
                            var loadedAssembly = Assembly.LoadFrom(filename);
                            if (loadedAssembly != null)
                                return loadedAssembly;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }

        public static Assembly FindAssembly(string name)
        {
            // Compares simple names only, so version and culture are ignored; the first match in
            // GetAssemblies order wins.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (assembly.GetName().Name == name)
                    return assembly;
            return null;
        }

        public static Assembly LoadFromFile(string file)
        {
            lock (_list_AssemblyPathes)
            {
                // Example: C:\Plugins\Foo.dll is matched by the simple name Foo against loaded
                // assemblies before the file is loaded.
                var name = Path.GetFileNameWithoutExtension(file);
                var loadedAssembly = FindAssembly(name);
                if (loadedAssembly != null)
                    return loadedAssembly;
                return Assembly.LoadFrom(file);
            }
        }

        public static string GetFullAssemblyPathIfFind(string assemlbyName)
        {
            // Returns the first registered folder joined with the name as given, extension
            // included; with no match, the name comes back unchanged rather than null.
            foreach (var path in _list_AssemblyPathes)
            {
                try
                {
                    var filename = Path.Combine(path, assemlbyName);
                    if (File.Exists(filename))
                        return filename;
                }
                catch (Exception)
                {
                }
            }
            return assemlbyName;
        }

        /// <summary>
        /// Test variant: sets the neutral Russian culture and writes the trace to standard error
        /// only, with no exception handlers, resolver or MainThread.
        /// </summary>
        public static void NUnitInitialize()
        {
            if (initialized) return;
            initialized = true;

            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru");
                Hacks.SetMessageLoopCounter();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }

            var logFile =
                Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath),
                    Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath)) + ".net.log";

            InitConsoleTrace();
        }



        /// <summary>
        /// Server variant: opens only the file trace at the given path, without handlers, resolver,
        /// culture or MainThread.
        /// </summary>
        public static void InitializeASPNet(string logFile)
        {
            if (initialized) return;
            initialized = true;
            InitTrace(logFile);
        }

        /// <summary>
        /// Creates the folder and appends to any existing file through a LimitedStreamWriter capped
        /// at MaxLogFileLength, writing windows-1251 text with a 4096-byte buffer. AutoFlush writes
        /// each trace line at once. Any failure is swallowed silently.
        /// </summary>
        private static void InitTrace(string logFile)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                s_listener =
                    new System.Diagnostics.TextWriterTraceListener(new LimitedStreamWriter(logFile, true,
                   Encoding.GetEncoding("windows-1251"), 4096, MaxLogFileLength));
                s_logFile = logFile;
                System.Diagnostics.Trace.Listeners.Add(s_listener);
                System.Diagnostics.Trace.AutoFlush = true;
                TimedTrace.Restart();
            }
            catch (Exception)
            {
            }
        }

        public static LimitedFileStream LimitedStream
        {
            get
            {
                // Copying the field first means a concurrent RestartTrace that clears it cannot
                // cause a null dereference between the check and the use.
                var listener = s_listener;
                if (listener == null)
                    return null;

                var writer = listener.Writer;
                // The cast holds because InitTrace is the only place that creates s_listener, and
                // it always builds it over a LimitedStreamWriter.
                return ((LimitedStreamWriter) writer).LimitedStream;
            }
        }

        public static string SLogFile
        {
            get { return s_logFile; }
        }

        /// <summary>
        /// Перезапускает лог
        /// </summary>
        public static void RestartTrace()
        {
            // Locking on the type object keeps two restarts from interleaving; InitTrace itself
            // takes no lock.
            lock (typeof(ApplicationHlp))
            {
                if (s_listener == null) return;

                try
                {
                    System.Diagnostics.Trace.Listeners.Remove(s_listener);
                    s_listener.Close();
                    s_listener = null;
                    // Deleting the file makes the reopened log start empty; failures here are
                    // ignored and the log is reopened anyway.
                    File.Delete(SLogFile);
                }
                catch (Exception)
                {
                }
                
                InitTrace(SLogFile);
            }
        }

        private static void InitConsoleTrace()
        {
            try
            {
                // Sends every trace line to standard error, with AutoFlush on.
                System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener(Console.Error));
                System.Diagnostics.Trace.AutoFlush = true;
                TimedTrace.WriteTimed("Start application");
            }
            catch (Exception)
            {
            }
        }

        #region Path Utils

        public static string ProgramTempFolder
        {
            get
            {
                // Spaces become underscores. For example, InstanceNumber 2 gives
                // %TEMP%\SelbeLia\2, created on first read if missing.
                var result = Path.Combine(Path.GetTempPath(), ApplicationName.Replace(' ', '_'));
                if (InstanceNumber != 0)
                    result = Path.Combine(result, InstanceNumber.ToString());

                if (!Directory.Exists(result))
                    Directory.CreateDirectory(result);
                return result;
            }
        }

        public static string ProgramFolder
        {
            get { return PathUtils.GetAssemblyDirectory(typeof (ApplicationHlp)); }
        }
        
        public static Version AssemblyCurrentVersion
        {
            // GetExecutingAssembly is the assembly holding this class, not necessarily the host
            // executable.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Каталог протокола программы: каталог открытого лога, иначе sys_log рабочего каталога.
        /// </summary>
        public static string LogFolder
        {
            get
            {
                if (s_logFile != null)
                    return Path.GetDirectoryName(s_logFile);
                return Path.Combine(WorkingFolder, "sys_log");
            }
        }

        public static string AssemblyVersion
        {
            get
            {
                
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                Assembly asm = Assembly.GetExecutingAssembly();
                AssemblyInformationalVersionAttribute attribute = (AssemblyInformationalVersionAttribute)asm.GetCustomAttributes(typeof(
                  AssemblyInformationalVersionAttribute), true).FirstOrDefault();
                if (attribute != null)
                {
                    return string.Format("{0}({1})", version, attribute.InformationalVersion);
                }
                return version;
            }
        }


        #endregion        

       
        #region Misc        

        public static bool LogEnabled
        {
            // True only while a file listener from InitTrace is attached; the console trace of
            // NUnitInitialize does not count.
            get { return s_listener != null; }
        }

        private static Thread _mainThread;
        /// <summary>
        /// Set to ru-RU by the three-argument Initialize and applied to the calling thread; null
        /// until then.
        /// </summary>
        public static CultureInfo CurrentUICulture;

        public static Thread MainThread
        {
            get { return _mainThread; }
        }
        
        public static string GetASCIITempFileName()
        {
            var tempDir = ProgramTempFolder;
            // When StringUtils.IsASCII rejects the temp path, a Temp folder under common
            // application data, named after ApplicationName, is used instead.
            if (!StringUtils.IsASCII(tempDir))
            {
                var localAppData = EnvironmentHlp.GetStorage(EnvironmentStorages.CommonApplicationData);
                tempDir = Path.Combine(localAppData, ApplicationName.Replace(' ', '_') + "\\Temp");
            }
            if (!Directory.Exists(tempDir))
                Directory.CreateDirectory(tempDir);


            var counter = Interlocked.Add(ref _counter, 1);
            // Example: counter 7 yields 32 hex digits from a new GUID followed by _7; no extension
            // is added and the file is not created.
            var result = Guid.NewGuid().ToString().Replace("-", "") + "_" + counter;
            return Path.Combine(tempDir, result);
        }

        #endregion
    }
}
