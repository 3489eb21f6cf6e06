/*
 * Sets up shared services at program start. It first initializes archives, then configures
 * remoting and channels from an optional SelbeLia.exe.config beside the executable, then registers
 * the global services, runs their Init and loads localization. Errors in the remoting and channel
 * step are traced and do not stop the later steps. The InitProject handler adds the per-project
 * services each time a project is initialized.
 */
using System;
using AlvaVio.Library;
using System.IO;
using System.Runtime.Remoting;
using SelbeLia.Config;

namespace SelbeLia.Common
{
    public class SelbeLiaCommonInitializer
    {
        public static void Initialize()
        {
            SelbeLia.Hlp.Archive.ArchivesManager.Init();
            string configName = AlvaVio.Library.PathUtils.ExecutableDirectory + "\\SelbeLia.exe.config";
            try
            {
                if (File.Exists(configName))
                    RemotingConfiguration.Configure(configName);
                // This call shares the try with Configure, so an exception from Configure skips
                // channel setup.
                ChannelManager.Instance.Initialize();
            }
            catch (Exception e)
            {
                TimedTrace.WriteException(e);
            }
           
            SelbeLia.Hlp.SelbeLiaHlp.Instance.Services.AddService(typeof(Services.ObjectFactory.ObjectFactoryService), Services.ObjectFactory.ObjectFactoryService.Instance);
            SelbeLia.Hlp.SelbeLiaHlp.Instance.Services.AddService(typeof(Services.ConditionsService.ConditionsService), Services.ConditionsService.ConditionsService.New());
            SelbeLia.Hlp.SelbeLiaHlp.Instance.Services.AddService(typeof(Services.ItemWrapperManager), Services.ItemWrapperManager.Instance);
            SelbeLia.Hlp.SelbeLiaHlp.Instance.AddService(new Services.MessageNetFiltersProcessor());
            SelbeLia.Hlp.SelbeLiaHlp.Instance.AddService(new ProgramFeatures());

            // Init runs after both singletons have been registered with the service container.
            Services.ObjectFactory.ObjectFactoryService.Instance.Init();
            Services.ItemWrapperManager.Instance.Init();
            AlvaVio.Library.LanguageService.LanguageService.InitLanguageService(Path.Combine(AlvaVio.Library.PathUtils.ExecutableDirectory, "Localization"), null, null);
            // Because the handler is attached last, only projects initialized after this line
            // receive these services.
            SelbeLia.Hlp.SelbeLiaHlp.Instance.InitProject += Instance_InitProject;
        }

        static void Instance_InitProject(SelbeLia.Hlp.SelbeLiaHlp sender, SelbeLia.Hlp.IProjectHlp project)
        {
            project.Services.AddService(typeof(Services.KKS.KKSEditorService), new Services.KKS.KKSEditorService(project));
            project.AddService(new Services.StartupInfoService());
            project.AddService(new Services.UndoRedoNotifier());
        }
    }
}
