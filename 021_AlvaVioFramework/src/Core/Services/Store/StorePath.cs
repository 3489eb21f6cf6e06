namespace AlvaVio.Framework.Core.Services.Store
{
    /// <summary>
    /// Последняя папка, выбранная пользователем для места хранения (сохраняется в настройках среды).
    /// </summary>
    public class StorePath
    {
        public StorePath()
        {
        }

        public StorePath(string storeName, string path)
        {
            StoreName = storeName;
            Path = path;
        }

        public string StoreName { get; set; }

        public string Path { get; set; }
    }
}
