// Stand-in for Topshelf's HostFactory and configurators (Topshelf is not served by NuGet here).
// Only the calls 053_SoltaRioTopshelf makes. The service runs in the console: Run builds it and calls
// WhenStarted; WhenStopped runs once when the program ends (normal exit or Ctrl+C), and the process ends with it.
using System;
using System.Threading;

namespace Topshelf
{
    public enum TopshelfExitCode
    {
        Ok = 0,
        ServiceControlRequestFailed = 1067,
    }

    public interface HostControl
    {
        void RequestAdditionalTime(TimeSpan timeRemaining);
    }

    public static class HostFactory
    {
        public static TopshelfExitCode Run(Action<HostConfigurator> configureCallback)
        {
            var configurator = new HostConfigurator();
            configureCallback(configurator);
            return configurator.RunInConsole();
        }
    }

    public class HostConfigurator
    {
        private Func<HostControl, bool> _start;
        private Action _stop;

        public string ServiceName { get; private set; }
        public string DisplayName { get; private set; }
        public string Description { get; private set; }

        public void Service<T>(Action<ServiceConfigurator<T>> callback) where T : class
        {
            var service = new ServiceConfigurator<T>();
            callback(service);
            _start = control => service.Start(control);
            _stop = () => service.Stop();
        }

        /// <summary>
        /// The account matters only to an installed Windows service; the console run keeps the user's.
        /// </summary>
        public void RunAsLocalSystem() { }

        public void SetDescription(string description) { Description = description; }
        public void SetDisplayName(string name) { DisplayName = name; }
        public void SetServiceName(string name) { ServiceName = name; }

        internal TopshelfExitCode RunInConsole()
        {
            if (_start == null)
                throw new InvalidOperationException("No service was configured");

            Console.WriteLine($"Configuration Result: [Success] Name {ServiceName}");
            if (!_start(new ConsoleHostControl()))
                return TopshelfExitCode.ServiceControlRequestFailed;
            Console.WriteLine($"The {ServiceName} service is now running.");

            var stopped = 0;
            Action stopOnce = () =>
            {
                if (Interlocked.Exchange(ref stopped, 1) == 0)
                {
                    _stop?.Invoke();
                    Console.WriteLine($"The {ServiceName} service has stopped.");
                }
            };
            // Stopping at the program's end kills the supervised processes while the runtime shuts down; Mono's
            // shutdown then waits for the thread-pool worker that read their output to the end (up to a minute):
            // the program ends with WhenStopped, with its exit code.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { stopOnce(); Environment.Exit(Environment.ExitCode); };
            Console.CancelKeyPress += (s, e) => stopOnce();
            return TopshelfExitCode.Ok;
        }

        private class ConsoleHostControl : HostControl
        {
            public void RequestAdditionalTime(TimeSpan timeRemaining) { }
        }
    }

    public class ServiceConfigurator<T> where T : class
    {
        private Func<string, T> _factory;
        private Func<T, HostControl, bool> _start;
        private Action<T> _stop;
        private T _service;

        public void ConstructUsing(Func<string, T> serviceFactory) { _factory = serviceFactory; }
        public void WhenStarted(Func<T, HostControl, bool> start) { _start = start; }
        public void WhenStopped(Action<T> stop) { _stop = stop; }

        internal bool Start(HostControl control)
        {
            _service = _factory(typeof(T).Name);
            return _start == null || _start(_service, control);
        }

        internal void Stop()
        {
            if (_service != null)
                _stop?.Invoke(_service);
        }
    }
}
