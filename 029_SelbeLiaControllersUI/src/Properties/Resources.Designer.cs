namespace SelbeLia.Controllers.UI.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.Controllers.UI.Properties.Resources", typeof(Resources).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на opc.tcp.
        /// </summary>
        public static string opc_tcp {
            get {
                return ResourceManager.GetString("opc_tcp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбор сервера.
        /// </summary>
        public static string Выбор_сервера {
            get {
                return ResourceManager.GetString("Выбор_сервера", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глубина считываемых данных при старте.
        /// </summary>
        public static string Глубина_считываемых_данных_при_старте {
            get {
                return ResourceManager.GetString("Глубина_считываемых_данных_при_старте", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на дней.
        /// </summary>
        public static string дней {
            get {
                return ResourceManager.GetString("дней", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить резервный.
        /// </summary>
        public static string Добавить_резервный {
            get {
                return ResourceManager.GetString("Добавить_резервный", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрашивать атрибуты в количестве.
        /// </summary>
        public static string Запрашивать_атрибуты_в_количестве {
            get {
                return ResourceManager.GetString("Запрашивать_атрибуты_в_количестве", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя сессии.
        /// </summary>
        public static string Имя_сессии {
            get {
                return ResourceManager.GetString("Имя_сессии", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество возвращаемых записей.
        /// </summary>
        public static string Количество_возвращаемых_записей {
            get {
                return ResourceManager.GetString("Количество_возвращаемых_записей", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество возвращаемых ссылок в запросе просмотра.
        /// </summary>
        public static string Количество_возвращаемых_ссылок_в_запросе_просмотра {
            get {
                return ResourceManager.GetString("Количество_возвращаемых_ссылок_в_запросе_просмотра", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на мс.
        /// </summary>
        public static string мс {
            get {
                return ResourceManager.GetString("мс", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перезапуск подключения при отсутствии ответа в течениии периодов.
        /// </summary>
        public static string Перезапуск_подключения_при_отсутствии_ответа_в_течениии_периодов {
            get {
                return ResourceManager.GetString("Перезапуск_подключения_при_отсутствии_ответа_в_течениии_периодов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переподключение по резервному адресу после неуспешных попыток.
        /// </summary>
        public static string Переподключение_по_резервному_адресу_после_неуспешных_попыток {
            get {
                return ResourceManager.GetString("Переподключение_по_резервному_адресу_после_неуспешных_попыток", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период записи.
        /// </summary>
        public static string Период_записи {
            get {
                return ResourceManager.GetString("Период_записи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период получения архивных данных.
        /// </summary>
        public static string Период_получения_архивных_данных {
            get {
                return ResourceManager.GetString("Период_получения_архивных_данных", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период чтения.
        /// </summary>
        public static string Период_чтения {
            get {
                return ResourceManager.GetString("Период_чтения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение по резервному адресу после неуспешных попыток.
        /// </summary>
        public static string Подключение_по_резервному_адресу_после_неуспешных_попыток {
            get {
                return ResourceManager.GetString("Подключение_по_резервному_адресу_после_неуспешных_попыток", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключиться.
        /// </summary>
        public static string Подключиться {
            get {
                return ResourceManager.GetString("Подключиться", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подсказка.
        /// </summary>
        public static string Подсказка {
            get {
                return ResourceManager.GetString("Подсказка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показывать атрибуты.
        /// </summary>
        public static string Показывать_атрибуты {
            get {
                return ResourceManager.GetString("Показывать_атрибуты", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получать архивные данные.
        /// </summary>
        public static string Получать_архивные_данные {
            get {
                return ResourceManager.GetString("Получать_архивные_данные", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прервать.
        /// </summary>
        public static string Прервать {
            get {
                return ResourceManager.GetString("Прервать", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим работы.
        /// </summary>
        public static string Режим_работы {
            get {
                return ResourceManager.GetString("Режим_работы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервер.
        /// </summary>
        public static string Сервер {
            get {
                return ResourceManager.GetString("Сервер", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить резервный.
        /// </summary>
        public static string Удалить_резервный {
            get {
                return ResourceManager.GetString("Удалить_резервный", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на узлов.
        /// </summary>
        public static string узлов {
            get {
                return ResourceManager.GetString("узлов", resourceCulture);
            }
        }
    }
}
