namespace SelbeLia.Controllers.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.Controllers.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соединение....
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_Connecting {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соединение установлено..
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_Conneсted {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_Conneсted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка загрузки узлов..
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoadError {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка узлов....
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoading {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка узлов завершена..
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoadingCompleted {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_NodeLoadingCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка работы OPC UA сервера или сервер не доступен..
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_ServerDoNotAvalbale {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_ServerDoNotAvalbale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания ссесии..
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_SessionError {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_SessionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный формат строки подключения..
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_SettingsFormatError {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_SettingsFormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полный URI-адрес OPC UA сервера указан в неверном формате..
        /// </summary>
        internal static string DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_UriFormatError {
            get {
                return ResourceManager.GetString("DA_UA_ViewModels_OpcUaEditorControlViewModel_StatusMessage_UriFormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Генерация мнемосхем....
        /// </summary>
        internal static string LongOperationMessage_Генерация_мнемосхем {
            get {
                return ResourceManager.GetString("LongOperationMessage_Генерация_мнемосхем", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка конфигурации контроллеров....
        /// </summary>
        internal static string LongOperationMessage_проверка_конфигурации_проекта {
            get {
                return ResourceManager.GetString("LongOperationMessage_проверка_конфигурации_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка атрибутов....
        /// </summary>
        internal static string OpcUaClientStatusMessage_CreateMessage_Загрузка_атрибутов___ {
            get {
                return ResourceManager.GetString("OpcUaClientStatusMessage_CreateMessage_Загрузка_атрибутов___", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработка узлов....
        /// </summary>
        internal static string OpcUaClientStatusMessage_CreateMessage_Обработка_узлов___ {
            get {
                return ResourceManager.GetString("OpcUaClientStatusMessage_CreateMessage_Обработка_узлов___", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание коллекции атрибутов....
        /// </summary>
        internal static string OpcUaClientStatusMessage_CreateMessage_Создание_коллекции_атрибутов___ {
            get {
                return ResourceManager.GetString("OpcUaClientStatusMessage_CreateMessage_Создание_коллекции_атрибутов___", resourceCulture);
            }
        }
    }
}
