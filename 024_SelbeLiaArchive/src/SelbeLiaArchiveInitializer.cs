using SelbeLia.Archive.Data;
using SelbeLia.Archive.Data.Adapters;
using SelbeLia.Archive.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using SelbeLiaLib;

namespace SelbeLia.Archive
{
    /// <summary>
    /// Регистрирует серверы архивов в службах каждого проекта: сервер данных (DataServer, IDataServer)
    /// и сервер сообщений (EventServer), которые находят ComToNetDataArchive, ComToNetEventArchive и
    /// исполнение через IProjectHlp.GetService, и переводит их в исполнение и обратно вместе с проектом.
    /// </summary>
    public class SelbeLiaArchiveInitializer
    {
        public static void Initialize()
        {
            SelbeLiaHlp.Instance.InitProject += Instance_InitProject;
        }

        private static void Instance_InitProject(SelbeLiaHlp sender, IProjectHlp project)
        {
            var dataServer = new DataServer(project);
            project.Services.AddService(typeof(IDataServer), dataServer);
            project.Services.AddService(typeof(DataServer), dataServer);
            // Исполнение запрашивает службу по имени (IServicesHolder.GetService) как IDataServerService
            project.AddService(new ComDataServerService(dataServer));
            var eventServer = EventServer.New(project);
            project.AddService(eventServer);

            project.PrepareRuntime += (p, state) =>
            {
                // Провайдеры и их циклы создаются после подготовки архивов, до запуска циклов исполнения
                if (state == EPrepareRuntimeState.prsAfterPrepareArchives)
                {
                    dataServer.RTMode = true;
                    dataServer.UpdateProviders();
                    eventServer.GeneralInitializationBeforeRuntime();
                    eventServer.CreateCleaners();
                }
                else if (state == EPrepareRuntimeState.prsStartRuntime)
                {
                    dataServer.StartRuntime();
                    eventServer.StartRuntime();
                }
            };
            project.RollbackRuntime += (p, state) =>
            {
                if (state == ERollbackRuntimeState.rrsStopRuntime)
                    dataServer.StopRuntime();
                else if (state == ERollbackRuntimeState.rrsDoneRuntime)
                {
                    eventServer.GeneralDeninitializationAfterRuntime();
                    dataServer.RTMode = false;
                }
            };
        }
    }
}
