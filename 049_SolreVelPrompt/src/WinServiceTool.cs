using System;
using System.Linq;
using System.ServiceProcess;

using SoltaRio.Shared.WithWixSetupLibrary;

namespace SolreVel.Prompt
{
    /// <summary>
    /// Static helpers that look up, start, stop, restart, install and uninstall a Windows service
    /// by name. Every public method catches exceptions, logs them through SetupLog and returns
    /// false or "Error" instead of throwing.
    /// </summary>
    public class WinServiceTool
    {
        /// <summary>
        /// Default wait in milliseconds (14000 = 14 seconds). StartService and StopService use it
        /// for their single wait; RestartService shares it across both of its waits.
        /// </summary>
        const int _defaultTimeout = 14000;

        /// <summary>
        /// Returns null both when no service matches and when enumerating services throws, so
        /// callers cannot tell a missing service from a failed query.
        /// </summary>
        private static ServiceController GetControllerOrNull(String serviceName)
        {
            try
            {
                // Matches ServiceName with ordinal string equality, so the comparison is
                // case-sensitive and display names are not considered.
                return ServiceController.GetServices(Environment.MachineName).FirstOrDefault(s => s.ServiceName == serviceName);
            }
            catch (Exception)
            {
                SetupLog.IfCreated.WriteLine("ServiceController=null");
                return null;
            }
        }

        /// <summary>
        /// The lookup swallows its own errors, so a service list that cannot be read also reports
        /// false here.
        /// </summary>
        public static bool CheckServiceExists(String serviceName)
        {
            try
            {
                // return true if service exist and accessible
                return GetControllerOrNull(serviceName) != null;
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// An existing controller may be passed in to skip the lookup. Only Running and Stopped
        /// lead to an action; every other status returns false without touching the service.
        /// </summary>
        public static bool StartOrRestartService(String serviceName, ServiceController sc = null)
        {
            try
            {
                sc = sc ?? GetControllerOrNull(serviceName);
                if (sc == null)
                    return false;

                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        // Uses the default budget for the whole restart. For example, if stopping
                        // takes 5000 ms, the start wait gets the remaining 9000 ms.
                        return RestartService(serviceName, _defaultTimeout, sc);
                    case ServiceControllerStatus.Stopped:
                        return StartService(serviceName, _defaultTimeout, sc);
                    case ServiceControllerStatus.Paused:
                        return false; // something is going on with the windows service so do not mess 
                    case ServiceControllerStatus.StopPending:
                        return false; // something is going on with the windows service so do not mess 
                    case ServiceControllerStatus.StartPending:
                        return false; // something is going on with the windows service so do not mess 
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
                return false;
            }

        }

        /// <summary>
        /// Installs from serviceExePath only when no service named serviceName is found, then looks
        /// it up again. Returns true only if the service was already Running or reaches Running
        /// within the timeout.
        /// </summary>
        public static bool InstallStartService(String serviceName, String serviceExePath)
        {
            try
            {
                var sc = GetControllerOrNull(serviceName);
                if (null == sc)
                {
                    // install service
                    WinServiceInstaller.Install(serviceExePath);

                    // start service
                    SetupLog.IfCreated.WriteLine("Before starting service: " + serviceName);
                    // A fresh lookup is needed because the first one returned null. If the
                    // installed executable registers under a different name, this stays null and
                    // the method returns false.
                    sc = GetControllerOrNull(serviceName);
                    if (null == sc)
                        return false;
                    SetupLog.IfCreated.WriteLine("Service controller ok");
                }

                // start service

                var started = false;
                // Pending states and any unlisted status leave started false, so a service that is
                // still starting counts as a failure.
                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        started = true;
                        break;
                    case ServiceControllerStatus.Stopped:
                        SetupLog.IfCreated.WriteLine("Starting");
                        started = StartService(serviceName, _defaultTimeout, sc);
                        SetupLog.IfCreated.WriteLine("Started");
                        break;
                    case ServiceControllerStatus.Paused:
                        SetupLog.IfCreated.WriteLine("Starting");
                        started = StartService(serviceName, _defaultTimeout, sc);
                        SetupLog.IfCreated.WriteLine("Started");
                        break;
                    case ServiceControllerStatus.StopPending:
                        break;
                    case ServiceControllerStatus.StartPending:
                        break;
                    default:
                        break;
                }
                return started;
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
                return false;
            }

        }

        /// <summary>
        /// Returns true when the service is not found. Otherwise it stops the service if it is
        /// Running or Paused, and uninstalls it from serviceExePath only after the service reports
        /// Stopped.
        /// </summary>
        public static bool StopUninstallService(String serviceName, String serviceExePath)
        {
            try
            {
                var sc = GetControllerOrNull(serviceName);
                if (null == sc)
                    return true; // already uninstalled/non-existing

                SetupLog.IfCreated.WriteLine("Before stopping service: " + serviceName);

                var stopped = false;
                // Statuses not listed here, such as StopPending or StartPending, leave stopped
                // false, so the method returns false and nothing is uninstalled.
                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        SetupLog.IfCreated.WriteLine("Stopping");
                        stopped = StopService(serviceName, _defaultTimeout, sc);
                        SetupLog.IfCreated.WriteLine("Stopped");
                        break;
                    case ServiceControllerStatus.Stopped:
                        stopped = true;
                        break;
                    case ServiceControllerStatus.Paused:
                        SetupLog.IfCreated.WriteLine("Stopping");
                        stopped = StopService(serviceName, _defaultTimeout, sc);
                        SetupLog.IfCreated.WriteLine("Stopped");
                        break;
                }
                // This early return ensures Uninstall is reached only after a successful stop or
                // when the service was already stopped.
                if (false == stopped)
                    return stopped;

                // stopped, so uninstall
                if (sc.Status != ServiceControllerStatus.Stopped)
                    return stopped = false;
                // The service must be stopped before this call; the check just above enforces
                // that.
                WinServiceInstaller.Uninstall(serviceExePath);

                return stopped = true;
            }
            catch (Exception ex)
            {
                SetupLog.IfCreated.WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds a controller straight from the name rather than searching the service list. A
        /// missing or unreachable service therefore throws when Status is read, and the method
        /// returns "Error".
        /// </summary>
        public static String GetServiceStatus(String serviceName)
        {
            try
            {
                var service = new ServiceController(serviceName);
                switch (service.Status)
                {
                    case ServiceControllerStatus.Running:
                        return "Running";
                    case ServiceControllerStatus.Stopped:
                        return "Stopped";
                    case ServiceControllerStatus.Paused:
                        return "Paused";
                    case ServiceControllerStatus.StopPending:
                        return "Stopping";
                    case ServiceControllerStatus.StartPending:
                        return "Starting";
                    default:
                        // ContinuePending and PausePending have no case of their own and end up
                        // here.
                        return "Status Changing";
                }
            }
            catch (Exception exception)
            {
                SetupLog.IfCreated.WriteException(exception);
                return "Error";
            }
        }

        /// <summary>
        /// Compares against the exact string from GetServiceStatus, so "Error" and every
        /// non-running status give false.
        /// </summary>
        public static Boolean IsServceRunning(String serviceName)
        {
            return GetServiceStatus(serviceName) == "Running";
        }

        /// <summary>
        /// Calls Start without checking the current status. WaitForStatus throws
        /// System.ServiceProcess.TimeoutException if Running is not reached in time, and the catch
        /// turns that into false.
        /// </summary>
        public static Boolean StartService(String serviceName, int timeoutMilliseconds = _defaultTimeout, ServiceController service = null)
        {
            try
            {
                service = service ?? new ServiceController(serviceName);
                var timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                // Start throws if the service is already running, which also leads to false.
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);

                return true;
            }
            catch (Exception exception)
            {
                SetupLog.IfCreated.WriteException(exception);
                return false;
            }
        }

        /// <summary>
        /// Issues Stop, then waits up to the timeout for Stopped. Any exception, including the
        /// timeout, returns false.
        /// </summary>
        public static Boolean StopService(String serviceName, int timeoutMilliseconds =_defaultTimeout, ServiceController service = null)
        {
            try
            {
                service = service ?? new ServiceController(serviceName);
                var timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);

                return true;
            }
            catch (Exception exception)
            {
                SetupLog.IfCreated.WriteException(exception);
                return false;
            }
        }

        /// <summary>
        /// A single budget covers both phases. TickCount is read before Stop and again after the
        /// stop wait, and the elapsed milliseconds are subtracted from the start wait.
        /// </summary>
        public static Boolean RestartService(String serviceName, int timeoutMilliseconds = _defaultTimeout, ServiceController service = null)
        {
            try
            {
                service = service ?? new ServiceController(serviceName);
                var tickCount = Environment.TickCount;
                var timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                
                // count the rest of the timeout
                var rest = Environment.TickCount;
                // Example: with 14000 ms, a tick count of 1000 before Stop and 4000 after, the
                // start wait gets 14000 - 3000 = 11000 ms.
                timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds - (rest - tickCount));
                
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);

                return true;
            }
            catch (Exception exception)
            {
                SetupLog.IfCreated.WriteException(exception);
                return false;
            }
        }
         
    }
}
