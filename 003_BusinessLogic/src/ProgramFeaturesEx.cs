/*
 * Reads the number of internet-client connections from a native extension library when it is
 * constructed. The constructor first adds the given folder to the DLL search path, then loads
 * vvtimer.dll, calls its exported function through a StdCall delegate and unloads the library,
 * keeping only the returned count. Any failure comes out as
 * MessageForDisplayingOnLoginPageException, and a count of zero makes UseInetClient false.
 */
using System;
using System.Runtime.InteropServices;
using SelbeLia.Common;
using BusinessLogic.Exceptions;

namespace BusinessLogic
{
    /**Класс,описывающий признаки программного комплекса SelbeLia со своими методами позволенными, к тому же возможность расширения*/
    public class ProgramFeaturesEx
    {
        /**Делегат функции библиотеки-расширения, возвращающей количество подключений интернет-клиента*/
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate UInt32 GetInetClientCountForInternetClient();

        /*Количество доступных подключений для интернет-клиента*/
        private UInt32 _inetClientConnections;

        /*Метод для выгрузки модуля из памяти*/
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        /*Метод для загрузки модуля в память*/
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /*Метод для получения ссылки на расширенную функцию из модуля*/
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        /*Метод для добавления пути в набор для поиска библиотек*/
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDllDirectory(string lpPathName);

        /*Хендл на расширенный модуль*/
        private IntPtr _vvtimer = IntPtr.Zero;

        /**Конструктор: задаёт путь для поиска библиотек-расширений и читает из них параметры
        /// <param name="paths">Фактический путь до папки с библиотеками-расширениями</param>
         */
        public ProgramFeaturesEx(string paths)
        {
            // Must run before the load so that LoadLibrary can find the library in that folder; a
            // null or empty path leaves the search path as it was.
            AddEnvironmentPaths(paths);
            GetFeatureParameterEx();
        }


        /**Метод для загрузки данных из динамической библиотеки*/
        private void LoadAndReleaseData()
        {
            // The handle is kept in a field so that, if a later step throws, GetFeatureParameterEx
            // can still free it.
            _vvtimer = LoadLibrary("vvtimer.dll");
            if (_vvtimer == IntPtr.Zero)
                throw new Exception("Не удалось загрузить dll");


            IntPtr tmp = GetProcAddress(_vvtimer, "GetInetClientCountForInternetClient");
            if (tmp == IntPtr.Zero)
                throw new Exception("Не удалось найти функцию");

            GetInetClientCountForInternetClient gicci = (GetInetClientCountForInternetClient)Marshal.GetDelegateForFunctionPointer(tmp, typeof(GetInetClientCountForInternetClient));

            // The count is read while the library is loaded; the delegate must not be called after
            // the FreeLibrary below.
            _inetClientConnections = gicci();

            FreeLibrary(_vvtimer);
            _vvtimer = IntPtr.Zero;
        }

        private static void AddEnvironmentPaths(string paths)
        {
            if (!string.IsNullOrEmpty(paths))
            {
                if (!SetDllDirectory(paths))
                    throw new MessageForDisplayingOnLoginPageException("Не получилось изменить путь для поиска библиотек");
            }
        }

        /**Метод для получения параметра из динамической библиотеки расширения*/
        private void GetFeatureParameterEx()
        {
            try
            {
                LoadAndReleaseData();
            }
            catch (Exception ex)
            {
                // Frees a handle left over when LoadAndReleaseData threw between loading and
                // releasing, then rethrows with the original message appended.
                if (_vvtimer != IntPtr.Zero)
                    FreeLibrary(_vvtimer);
                _vvtimer = IntPtr.Zero;
                throw new MessageForDisplayingOnLoginPageException($"Не получилось прочитать данные из SelbeLia {ex.Message}");
            }
        }

        public bool UseInetClient
        {
            // Zero means no connections; SelbeLiaSession refuses to reach the application in that
            // case, and Login also uses the count as the session limit.
            get { return _inetClientConnections != 0; }
        }
        /**Свойство для количества лицензированных подключений Internet Client
         */
        public UInt32 InteClientConnections
        {
            get { return _inetClientConnections; }
        }
    }

}
