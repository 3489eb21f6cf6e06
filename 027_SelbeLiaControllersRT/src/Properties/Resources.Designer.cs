namespace SelbeLia.Controllers.RT.Properties {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.Controllers.RT.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить конфигурацию?.
        /// </summary>
        public static string ConfigDifferMessage_ConfigDifferMessage_Загрузить_конфигурацию {
            get {
                return ResourceManager.GetString("ConfigDifferMessage_ConfigDifferMessage_Загрузить_конфигурацию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Идет загрузка конфигурации {0}.
        /// </summary>
        public static string ConfigDifferMessage_ConfigDifferMessage_Идет_загрузка_конфигурации {
            get {
                return ResourceManager.GetString("ConfigDifferMessage_ConfigDifferMessage_Идет_загрузка_конфигурации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация в контроллере не совпадает с текущей. Загрузить конфигурацию?.
        /// </summary>
        public static string ConfigDifferMessage_ConfigDifferMessage_Конфигурация_в_контроллере_не_совпадает_с_текущей {
            get {
                return ResourceManager.GetString("ConfigDifferMessage_ConfigDifferMessage_Конфигурация_в_контроллере_не_совпадает_с_текущей", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация не совпадает.
        /// </summary>
        public static string ConfigDifferMessage_ConfigDifferMessage_Конфигурация_не_совпадает {
            get {
                return ResourceManager.GetString("ConfigDifferMessage_ConfigDifferMessage_Конфигурация_не_совпадает", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Key - {0}.
        /// </summary>
        public static string ControllerActivationMessage_ActivateController_Key___key
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_ActivateController_Key___key", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите файл с ключом.
        /// </summary>
        public static string ControllerActivationMessage_ActivateController_Выберите_файл_с_ключом
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_ActivateController_Выберите_файл_с_ключом", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Активировать.
        /// </summary>
        public static string ControllerActivationMessage_ControllerActivationMessage_Активировать
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_ControllerActivationMessage_Активировать", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Получить код.
        /// </summary>
        public static string ControllerActivationMessage_ControllerActivationMessage_Получить_код
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_ControllerActivationMessage_Получить_код", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на узел не активирован.
        /// </summary>
        public static string ControllerActivationMessage_ControllerActivationMessage_узел_не_активирован
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_ControllerActivationMessage_узел_не_активирован", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Узел не активирован. Программы исполняются, но опрос драйверов отключен.
        /// </summary>
        public static string ControllerActivationMessage_ControllerActivationMessage_Узел_не_активирован__Программы_исполняются__но_опрос_драйверов_отключен
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_ControllerActivationMessage_Узел_не_активирован__Программы_исполняются__но_опрос_драйверов_отключен", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Чтобы активировать узел необходимо обратиться к проводнику за ключом активации, вставив или загрузив код активации:
        ///
        ///{0}.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Чтобы активировать узел необходимо обратиться к разработчику за ключом активации, вставив или загрузив код активации:
        ///
        ///{0}.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_2
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_2", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Txt - {0}.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_Txt___txt
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_Txt___txt", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбер файла для записи.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_Выбер_файла_для_записи
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_Выбер_файла_для_записи", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос: на активацию узла.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_Запрос_на_активацию_узла
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_Запрос_на_активацию_узла", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отменить.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_Отменить
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_Отменить", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправить: с помощью внешнего почтового клиента.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_Отправить_разработчику
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_Отправить_разработчику", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Скопировать ключ.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_СкопироватьКлюч
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_СкопироватьКлюч", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить: в виде TXT-файла.
        /// </summary>
        public static string ControllerActivationMessage_GetActivationKey_Сохранить_в_файл
        {
            get
            {
                return ResourceManager.GetString("ControllerActivationMessage_GetActivationKey_Сохранить_в_файл", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не определен элемент в задаче '&lt;&lt;нет&gt;&gt;'..
        /// </summary>
        public static string ControllerManagerService_CallPou_Не_определен_элемент_в_задаче___
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_CallPou_Не_определен_элемент_в_задаче___", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не определен элемент в задаче '{0}'..
        /// </summary>
        public static string ControllerManagerService_CallPou_Не_определен_элемент_в_задаче____0_
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_CallPou_Не_определен_элемент_в_задаче____0_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка загрузки системы: не найден файл PLC для &quot;{0}&quot;..
        /// </summary>
        public static string ControllerManagerService_DownloadPLCController_Ошибка_загрузки_системы__не_найден_файл_PLC_для___0___
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_DownloadPLCController_Ошибка_загрузки_системы__не_найден_файл_PLC_для___0___", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация загружена.
        /// </summary>
        public static string ControllerManagerService_ExecuteCommand_Конфигурация_узла_загружена
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_ExecuteCommand_Конфигурация_узла_загружена", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация контроллера содержит ошибки (Подробности - закладка Панели кнопок - Управление)..
        /// </summary>
        public static string ControllerManagerService_ExecuteCommand_Конфигурация_узла_содержит_ошибки__Подробности_на_закладке_Панели_кнопок__Управление_
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_ExecuteCommand_Конфигурация_узла_содержит_ошибки__Подробности_на_закладке_Панели_кнопок__Управление_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Предупреждение.
        /// </summary>
        public static string ControllerManagerService_ExecuteCommand_Предупреждение
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_ExecuteCommand_Предупреждение", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сообщение.
        /// </summary>
        public static string ControllerManagerService_ExecuteCommand_Сообщение
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_ExecuteCommand_Сообщение", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибок нет. Конфигурация контроллера корректна.
        /// </summary>
        public static string ControllerManagerService_ShowErrors_Ошибок_нет__Конфигурация_узла_корректна
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_ShowErrors_Ошибок_нет__Конфигурация_узла_корректна", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибок нет. Конфигурация контроллера корректна. Есть предупреждения (Подробности - закладка Панели кнопок - Управление).
        /// </summary>
        public static string ControllerManagerService_ShowErrors_Ошибок_нет__Конфигурация_узла_корректна__Есть_предупреждения__Подробности_на_закладке_Панели_кнопок__Управление_
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_ShowErrors_Ошибок_нет__Конфигурация_узла_корректна__Есть_предупреждения__Подробности_на_закладке_Панели_кнопок__Управление_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Драйвер контролллера остановлен..
        /// </summary>
        public static string ControllerManagerService_WaitConfigLoaded_Драйвер_контролллера_остановлен
        {
            get
            {
                return ResourceManager.GetString("ControllerManagerService_WaitConfigLoaded_Драйвер_контролллера_остановлен", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка....
        /// </summary>
        public static string LongOperationMessage_Загрузка {
            get {
                return ResourceManager.GetString("LongOperationMessage_Загрузка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск контроллера....
        /// </summary>
        public static string LongOperationMessage_Запуск_проекта {
            get {
                return ResourceManager.GetString("LongOperationMessage_Запуск_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск эмуляции....
        /// </summary>
        public static string LongOperationMessage_Запуск_эмуляции {
            get {
                return ResourceManager.GetString("LongOperationMessage_Запуск_эмуляции", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка конфигурации контроллера....
        /// </summary>
        public static string LongOperationMessage_Проверка_конфигурации_проекта {
            get {
                return ResourceManager.GetString("LongOperationMessage_Проверка_конфигурации_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранение конфигурации контроллера....
        /// </summary>
        public static string LongOperationMessage_Сохранение_конфигурации_проекта {
            get {
                return ResourceManager.GetString("LongOperationMessage_Сохранение_конфигурации_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Все узлы.
        /// </summary>
        public static string Все_узлы {
            get {
                return ResourceManager.GetString("Все_узлы", resourceCulture);
            }
        }
    }
}
