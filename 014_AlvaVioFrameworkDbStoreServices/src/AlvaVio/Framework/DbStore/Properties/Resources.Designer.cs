namespace AlvaVio.Framework.DbStore.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlvaVio.Framework.DbStore.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Нельзя отменить инициализацию проекта..
        /// </summary>
        public static string DbStoreVersionControlService_RevertToOldState_Нельзя_отменить_инициализацию_проекта {
            get {
                return ResourceManager.GetString("DbStoreVersionControlService_RevertToOldState_Нельзя_отменить_инициализацию_пр" +
                        "оекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект был создан с использованием более новой версии программы..
        /// </summary>
        public static string DbStoreVersionConverterService_Convert_Проект_был_создан_с_использованием_более_новой_версии_программы {
            get {
                return ResourceManager.GetString("DbStoreVersionConverterService_Convert_Проект_был_создан_с_использованием_более_" +
                        "новой_версии_программы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нельзя сохранить проект в собственную подпапку</location>.
        /// </summary>
        public static string FirebirdStoreService_SaveProjectAs_Нельзя_сохранить_проект_в_собственную_подпапку {
            get {
                return ResourceManager.GetString("FirebirdStoreService_SaveProjectAs_Нельзя_сохранить_проект_в_собственную_подпапк" +
                        "у", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление конфигурации.
        /// </summary>
        public static string LongOperation_обновление_конфигурации {
            get {
                return ResourceManager.GetString("LongOperation_обновление_конфигурации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Завершение операции.
        /// </summary>
        public static string LongOperationMessage_завершение_операции {
            get {
                return ResourceManager.GetString("LongOperationMessage_завершение_операции", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Запрос отклика пользователя о конвертации.
        /// </summary>
        public static string LongOperationMessage_Запрос_отклика_пользователя_о_конвертации {
            get {
                return ResourceManager.GetString("LongOperationMessage_Запрос_отклика_пользователя_о_конвертации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Извлечение инфо последней транзакции.
        /// </summary>
        public static string LongOperationMessage_Извлечение_инфо_последней_транзакции {
            get {
                return ResourceManager.GetString("LongOperationMessage_Извлечение_инфо_последней_транзакции", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Кэширование библиотеки.
        /// </summary>
        public static string LongOperationMessage_кэширование_библиотеки {
            get {
                return ResourceManager.GetString("LongOperationMessage_кэширование_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Обновление библиотеки.
        /// </summary>
        public static string LongOperationMessage_Обновление_библиотеки {
            get {
                return ResourceManager.GetString("LongOperationMessage_Обновление_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Обновление зависимых библиотек.
        /// </summary>
        public static string LongOperationMessage_Обновление_зависимых_библиотек {
            get {
                return ResourceManager.GetString("LongOperationMessage_Обновление_зависимых_библиотек", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Обход по структуре.
        /// </summary>
        public static string LongOperationMessage_Обход_по_структуре {
            get {
                return ResourceManager.GetString("LongOperationMessage_Обход_по_структуре", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Подключение библиотеки.
        /// </summary>
        public static string LongOperationMessage_Подключение_библиотеки {
            get {
                return ResourceManager.GetString("LongOperationMessage_Подключение_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Подключение зависимых библиотек.
        /// </summary>
        public static string LongOperationMessage_Подключение_зависимых_библиотек {
            get {
                return ResourceManager.GetString("LongOperationMessage_Подключение_зависимых_библиотек", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Проверка возможности подключения.
        /// </summary>
        public static string LongOperationMessage_Проверка_возможности_подключения {
            get {
                return ResourceManager.GetString("LongOperationMessage_Проверка_возможности_подключения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Пройдено элементов.
        /// </summary>
        public static string LongOperationMessage_Пройдено_элементов {
            get {
                return ResourceManager.GetString("LongOperationMessage_Пройдено_элементов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Сохранение.
        /// </summary>
        public static string LongOperationMessage_Сохранение {
            get {
                return ResourceManager.GetString("LongOperationMessage_Сохранение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на , Сохранение изменений в библиотеке.
        /// </summary>
        public static string LongOperationMessage_Сохранение_изменений_в_библиотеке {
            get {
                return ResourceManager.GetString("LongOperationMessage_Сохранение_изменений_в_библиотеке", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на : Шаг.
        /// </summary>
        public static string Step {
            get {
                return ResourceManager.GetString("Step", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавленные отношения.
        /// </summary>
        public static string TransactionInfo_Childs_Добавленные_отношения {
            get {
                return ResourceManager.GetString("TransactionInfo_Childs_Добавленные_отношения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавленные элементы.
        /// </summary>
        public static string TransactionInfo_Childs_Добавленные_элементы {
            get {
                return ResourceManager.GetString("TransactionInfo_Childs_Добавленные_элементы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Измененные элементы.
        /// </summary>
        public static string TransactionInfo_Childs_Измененные_элементы {
            get {
                return ResourceManager.GetString("TransactionInfo_Childs_Измененные_элементы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свойства.
        /// </summary>
        public static string TransactionInfo_Childs_Свойства {
            get {
                return ResourceManager.GetString("TransactionInfo_Childs_Свойства", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаленные отношения.
        /// </summary>
        public static string TransactionInfo_Childs_Удаленные_отношения {
            get {
                return ResourceManager.GetString("TransactionInfo_Childs_Удаленные_отношения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаленные элементы.
        /// </summary>
        public static string TransactionInfo_Childs_Удаленные_элементы {
            get {
                return ResourceManager.GetString("TransactionInfo_Childs_Удаленные_элементы", resourceCulture);
            }
        }
    }
}
