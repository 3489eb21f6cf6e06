using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading;

namespace AlvaVio.Library
{
    /// <summary>
    /// Запуск и остановка внешних процессов, стеки потоков.
    /// </summary>
    public class ProcessHlp
    {
        /// <summary>
        /// Запущенный процесс; Dispose освобождает его описатель, не завершая процесс.
        /// </summary>
        public class ProcessHlpInfo : IDisposable
        {
            private readonly Process _process;

            public ProcessHlpInfo(Process process)
            {
                _process = process;
            }

            public Process Process
            {
                get { return _process; }
            }

            public bool HasExited
            {
                get { return _process.HasExited; }
            }

            public void Kill()
            {
                _process.Kill();
            }

            public bool WaitForExit(int milliseconds)
            {
                return _process.WaitForExit(milliseconds);
            }

            public void WaitProcessClosed()
            {
                ProcessHlp.WaitProcessClosed(_process);
            }

            public void Dispose()
            {
                _process.Dispose();
            }
        }

        /// <summary>
        /// Запускает программу; hide - без окна, logOutput - ее вывод пишется в протокол.
        /// </summary>
        public static ProcessHlpInfo StartProcess(string fileName, string arguments, string workingDirectory,
            bool hide = false, bool logOutput = false)
        {
            var process = new Process();
            process.StartInfo.FileName = fileName;
            process.StartInfo.Arguments = arguments;
            process.StartInfo.WorkingDirectory = workingDirectory;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = hide;
            if (hide)
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            if (logOutput)
            {
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.OutputDataReceived += (sender, e) => { if (e.Data != null) TimedTrace.WriteTimed(e.Data); };
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) TimedTrace.WriteTimed(e.Data); };
            }
            process.Start();
            if (logOutput)
            {
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }
            return new ProcessHlpInfo(process);
        }

        /// <summary>
        /// Выполняет программу без окна до конца, возвращая ее стандартный вывод и вывод ошибок.
        /// </summary>
        public static void StartProcessWithoutOutput(ProcessStartInfo startInfo, out string output, out string error)
        {
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (var process = Process.Start(startInfo))
            {
                var errorTask = process.StandardError.ReadToEndAsync();
                output = process.StandardOutput.ReadToEnd();
                error = errorTask.Result;
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Ждет завершения процесса (без ограничения времени).
        /// </summary>
        public static void WaitProcessClosed(Process process)
        {
            if (process != null)
                process.WaitForExit();
        }

        /// <summary>
        /// Закрывает главное окно процесса, а если он не завершился за 5 секунд - завершает его.
        /// </summary>
        public static void CloseProcessViaWindow(Process process)
        {
            try
            {
                if (process.HasExited)
                    return;
                if (!process.CloseMainWindow() || !process.WaitForExit(5000))
                    process.Kill();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(false, e, process);
            }
        }

        /// <summary>
        /// Завершает все процессы с этим именем (без расширения).
        /// </summary>
        public static void KillByName(string processName)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception e)
                {
                    TimedTrace.WriteException(false, e, processName);
                }
                finally
                {
                    process.Dispose();
                }
            }
        }

        /// <summary>
        /// Процессы системы из WMI (Win32_Process: Name, CommandLine, ProcessId ...).
        /// </summary>
        public static ManagementBaseObject[] GetRunningProcesses()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Process"))
                return searcher.Get().Cast<ManagementBaseObject>().ToArray();
        }

        /// <summary>
        /// Стек другого потока (поток на время чтения приостанавливается); при ошибке - ее текст.
        /// </summary>
        public static string GetThreadStack(Thread thread)
        {
            if (thread == Thread.CurrentThread)
                return new StackTrace(true).ToString();
            var suspended = false;
            try
            {
#pragma warning disable 612, 618
                thread.Suspend();
                suspended = true;
                return new StackTrace(thread, true).ToString();
#pragma warning restore 612, 618
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                if (suspended)
#pragma warning disable 612, 618
                    thread.Resume();
#pragma warning restore 612, 618
            }
        }
    }
}
