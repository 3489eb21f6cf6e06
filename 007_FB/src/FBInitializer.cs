/*
 * Startup setup: initializes the tree configuration manager, then registers a new FbInfoService in
 * the shared service container.
 */
namespace FB
{
    public class FBInitializer
    {
        public static void Initialize()
        {
            TreeStruct.ConfigManager.Init();
            SelbeLia.Hlp.SelbeLiaHlp.Instance.Services.AddService(typeof(Services.FbInfo.FbInfoService), new Services.FbInfo.FbInfoService());
        }
    }
}
