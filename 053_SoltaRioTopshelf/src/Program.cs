/*
 * Builds the manager collection once and hands it to Topshelf, which calls StartAll when the
 * service starts and StopAll when it stops; the service's names and description come from the
 * collection's settings.
 */
using Topshelf;

namespace SoltaRio.Topshelf
{
    class Program
    {
        static void Main(string[] args)
        {
            System.Console.WriteLine("Информация для тестирования: 17 ноября 14:11");

            // Created before HostFactory.Run so the settings can name the service below, and
            // ConstructUsing reuses this same instance.
            ManagersCollection managers = ServiceInitializer.CreateInitialize();

            HostFactory.Run(x =>
            {
                x.Service<ManagersCollection>(s =>
                {
                    s.ConstructUsing(name => managers);

                    s.WhenStarted((services, hostControl) =>
                    {
                        // Requests five extra seconds from the host before StartAll runs.
                        hostControl.RequestAdditionalTime(System.TimeSpan.FromSeconds(5));
                        services.StartAll();

                        return true;
                    });

                    s.WhenStopped(services =>
                    {
                        services.StopAll();
                    });
                });

                x.RunAsLocalSystem();

                x.SetDescription(managers.Settings.ServiceName + "; product version:" + managers.Settings.Version);
                x.SetDisplayName(managers.Settings.ServiceName);
                // A null service name becomes an empty string.
                x.SetServiceName(managers.Settings.ServiceName ?? "");
            });

            // Waits for input after Run returns.
            System.Console.ReadLine();
        }
    }
}
