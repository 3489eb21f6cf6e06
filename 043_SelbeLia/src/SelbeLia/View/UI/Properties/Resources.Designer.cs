namespace SelbeLia.View.UI.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.View.UI.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Сортировать опорные точки.
        /// </summary>
        public static string ConvertationTable_SortCommand_Executed_Сортировать_опорные_точки {
            get {
                return ResourceManager.GetString("ConvertationTable_SortCommand_Executed_Сортировать_опорные_точки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ступенчатая.
        /// </summary>
        public static string ConverterType_Interval_Ступенчатая {
            get {
                return ResourceManager.GetString("ConverterType_Interval_Ступенчатая", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линейно-кусочная.
        /// </summary>
        public static string ConverterType_Linear_Линейно_кусочная {
            get {
                return ResourceManager.GetString("ConverterType_Linear_Линейно_кусочная", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string ConverterType_Table_Нет {
            get {
                return ResourceManager.GetString("ConverterType_Table_Нет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Табличная.
        /// </summary>
        public static string ConverterType_Table_Табличная {
            get {
                return ResourceManager.GetString("ConverterType_Table_Табличная", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование журнала.
        /// </summary>
        public static string EditJournalWindow_Init_Редактирование_журнала {
            get {
                return ResourceManager.GetString("EditJournalWindow_Init_Редактирование_журнала", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на - Редактирование тренда.
        /// </summary>
        public static string EditTrendWindow_Init_Редактирование_тренда {
            get {
                return ResourceManager.GetString("EditTrendWindow_Init_Редактирование_тренда", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вкладка.
        /// </summary>
        public static string ExtendedTabControl_NewCommand_Executed_Вкладка {
            get {
                return ResourceManager.GetString("ExtendedTabControl_NewCommand_Executed_Вкладка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файлы.
        /// </summary>
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Импорт завершен.
        /// </summary>
        public static string ImportService_ExecuteCommand_Импорт_завершен {
            get {
                return ResourceManager.GetString("ImportService_ExecuteCommand_Импорт_завершен", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Импорт окна SVG.
        /// </summary>
        public static string ImportService_ExecuteCommand_Импорт_окна_SVG {
            get {
                return ResourceManager.GetString("ImportService_ExecuteCommand_Импорт_окна_SVG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string ImportService_ExecuteCommand_Ошибка {
            get {
                return ResourceManager.GetString("ImportService_ExecuteCommand_Ошибка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка импорта SVG : {0}.
        /// </summary>
        public static string ImportService_ExecuteCommand_Ошибка_импорта_SVG___0_ {
            get {
                return ResourceManager.GetString("ImportService_ExecuteCommand_Ошибка_импорта_SVG___0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сообщение.
        /// </summary>
        public static string ImportService_ExecuteCommand_Сообщение {
            get {
                return ResourceManager.GetString("ImportService_ExecuteCommand_Сообщение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  Формировать автоматически признак аварии .
        /// </summary>
        public static string ImportService_ExecuteCommand_Формировать_автоматически_признак_аварии_ {
            get {
                return ResourceManager.GetString("ImportService_ExecuteCommand_Формировать_автоматически_признак_аварии_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка программы.
        /// </summary>
        public static string ProgramFiles {
            get {
                return ResourceManager.GetString("ProgramFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка проекта.
        /// </summary>
        public static string ProjectFiles {
            get {
                return ResourceManager.GetString("ProjectFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файлы проекта.
        /// </summary>
        public static string ProjectResources {
            get {
                return ResourceManager.GetString("ProjectResources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключить к проекту библиотеку, содержащую указанный элемент .
        /// </summary>
        public static string ViewPaletteItem_Load_Подключить_к_проекту_библиотеку__содержащую_указанный_элемент_ {
            get {
                return ResourceManager.GetString("ViewPaletteItem_Load_Подключить_к_проекту_библиотеку__содержащую_указанный_элемент_" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Автопрокрутка.
        /// </summary>
        public static string Автопрокрутка {
            get {
                return ResourceManager.GetString("Автопрокрутка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аргумент вызова.
        /// </summary>
        public static string Аргумент_вызова {
            get {
                return ResourceManager.GetString("Аргумент_вызова", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ввод текста.
        /// </summary>
        public static string ввод_текста {
            get {
                return ResourceManager.GetString("ввод_текста", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видимость.
        /// </summary>
        public static string Видимость {
            get {
                return ResourceManager.GetString("Видимость", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видимость столбца.
        /// </summary>
        public static string Видимость_столбца {
            get {
                return ResourceManager.GetString("Видимость_столбца", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на выбор.
        /// </summary>
        public static string выбор {
            get {
                return ResourceManager.GetString("выбор", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбор типа сообщения.
        /// </summary>
        public static string Выбор_типа_сообщения {
            get {
                return ResourceManager.GetString("Выбор_типа_сообщения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глобальный.
        /// </summary>
        public static string Глобальный {
            get {
                return ResourceManager.GetString("Глобальный", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Гориз. выравнивание.
        /// </summary>
        public static string Гориз__выравнивание {
            get {
                return ResourceManager.GetString("Гориз__выравнивание", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Горизонтальное выравнивание столбца.
        /// </summary>
        public static string Горизонтальное_выравнивание_столбца {
            get {
                return ResourceManager.GetString("Горизонтальное_выравнивание_столбца", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Динамизация SVG.
        /// </summary>
        public static string Динамизация_svg {
            get {
                return ResourceManager.GetString("Динамизация_svg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить_проверку_отношения.
        /// </summary>
        public static string Добавить_проверку_отношения {
            get {
                return ResourceManager.GetString("Добавить_проверку_отношения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить проверку типа сообщения.
        /// </summary>
        public static string Добавить_проверку_типа_сообщения {
            get {
                return ResourceManager.GetString("Добавить_проверку_типа_сообщения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить сравнение.
        /// </summary>
        public static string Добавить_сравнение {
            get {
                return ResourceManager.GetString("Добавить_сравнение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить столбец.
        /// </summary>
        public static string Добавить_столбец {
            get {
                return ResourceManager.GetString("Добавить_столбец", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить условие.
        /// </summary>
        public static string Добавить_условие {
            get {
                return ResourceManager.GetString("Добавить_условие", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить фильтр.
        /// </summary>
        public static string Добавить_фильтр {
            get {
                return ResourceManager.GetString("Добавить_фильтр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Если источник не задан, то берется объект, которому принадлежит журнал.
        /// </summary>
        public static string Если_источник_не_задан__то_берется_объект__которому_принадлежит_журнал {
            get {
                return ResourceManager.GetString("Если_источник_не_задан__то_берется_объект__которому_принадлежит_журнал", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Журнал отображает все сообщения проекта.
        /// </summary>
        public static string Журнал_отображает_все_сообщения_проекта {
            get {
                return ResourceManager.GetString("Журнал_отображает_все_сообщения_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заголовок.
        /// </summary>
        public static string Заголовок {
            get {
                return ResourceManager.GetString("Заголовок", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заголовок столбца.
        /// </summary>
        public static string Заголовок_столбца {
            get {
                return ResourceManager.GetString("Заголовок_столбца", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение.
        /// </summary>
        public static string Значение {
            get {
                return ResourceManager.GetString("Значение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Импорт SVG с параметризацией.
        /// </summary>
        public static string Импорт_SVG_с_параметризацией {
            get {
                return ResourceManager.GetString("Импорт_SVG_с_параметризацией", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на инкремент.
        /// </summary>
        public static string инкремент {
            get {
                return ResourceManager.GetString("инкремент", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Методы.
        /// </summary>
        public static string Методы {
            get {
                return ResourceManager.GetString("Методы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на нет_текста.
        /// </summary>
        public static string нет_текста {
            get {
                return ResourceManager.GetString("нет_текста", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление связи.
        /// </summary>
        public static string Обновление_связи {
            get {
                return ResourceManager.GetString("Обновление_связи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на объединение условий .
        /// </summary>
        public static string объединение_условий_ {
            get {
                return ResourceManager.GetString("объединение_условий_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект - источник сообщений журнала.
        /// </summary>
        public static string Объект_источник_сообщений_журнала {
            get {
                return ResourceManager.GetString("Объект_источник_сообщений_журнала", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отменить.
        /// </summary>
        public static string Отменить {
            get {
                return ResourceManager.GetString("Отменить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображение легенды.
        /// </summary>
        public static string Отображение_легенды {
            get {
                return ResourceManager.GetString("Отображение_легенды", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить.
        /// </summary>
        public static string Очистить {
            get {
                return ResourceManager.GetString("Очистить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить объект сообщений, будет использован объект, которому принадлежит журнал.
        /// </summary>
        public static string Очистить_объект_сообщений__будет_использован_объект__которому_принадлежит_журнал {
            get {
                return ResourceManager.GetString("Очистить_объект_сообщений__будет_использован_объект__которому_принадлежит_журнал", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить поле сообщения.
        /// </summary>
        public static string Очистить_поле_сообщения {
            get {
                return ResourceManager.GetString("Очистить_поле_сообщения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить столбец влево.
        /// </summary>
        public static string Переместить_столбец_влево {
            get {
                return ResourceManager.GetString("Переместить_столбец_влево", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить столбец вправо.
        /// </summary>
        public static string Переместить_столбец_вправо {
            get {
                return ResourceManager.GetString("Переместить_столбец_вправо", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перетащите сюда узел из дерева.
        /// </summary>
        public static string Перетащите_сюда_узел_из_дерева {
            get {
                return ResourceManager.GetString("Перетащите_сюда_узел_из_дерева", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перетащите узел из дерева для выбора значения из него.
        /// </summary>
        public static string Перетащите_сюда_узел_из_дерева_2 {
            get {
                return ResourceManager.GetString("Перетащите_сюда_узел_из_дерева_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле сообщения.
        /// </summary>
        public static string Поле_сообщения {
            get {
                return ResourceManager.GetString("Поле_сообщения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле сообщения для динамического формирования стиля строки.
        /// </summary>
        public static string Поле_сообщения_для_динамического_формирования_стиля {
            get {
                return ResourceManager.GetString("Поле_сообщения_для_динамического_формирования_стиля", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле сообщения столбца.
        /// </summary>
        public static string Поле_сообщения_столбца {
            get {
                return ResourceManager.GetString("Поле_сообщения_столбца", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Порядок сортировки столбца.
        /// </summary>
        public static string Порядок_сортировки_столбца {
            get {
                return ResourceManager.GetString("Порядок_сортировки_столбца", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование медиа.
        /// </summary>
        public static string Редактирование_медиа {
            get {
                return ResourceManager.GetString("Редактирование_медиа", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать.
        /// </summary>
        public static string Редактировать {
            get {
                return ResourceManager.GetString("Редактировать", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать конвертацию.
        /// </summary>
        public static string Редактировать_конвертацию {
            get {
                return ResourceManager.GetString("Редактировать_конвертацию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать тренд.
        /// </summary>
        public static string Редактировать_тренд {
            get {
                return ResourceManager.GetString("Редактировать_тренд", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Результат вызова.
        /// </summary>
        public static string Результат_вызова {
            get {
                return ResourceManager.GetString("Результат_вызова", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ресурсы проекта.
        /// </summary>
        public static string Ресурсы_проекта {
            get {
                return ResourceManager.GetString("Ресурсы_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ресурсы элемента.
        /// </summary>
        public static string Ресурсы_элемента {
            get {
                return ResourceManager.GetString("Ресурсы_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить в &quot;умолчание&quot;.
        /// </summary>
        public static string Сбросить_значение_в_умолчание {
            get {
                return ResourceManager.GetString("Сбросить_значение_в_умолчание", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить ресурс.
        /// </summary>
        public static string Сбросить_ресурс {
            get {
                return ResourceManager.GetString("Сбросить_ресурс", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать.
        /// </summary>
        public static string Создать {
            get {
                return ResourceManager.GetString("Создать", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать в окне.
        /// </summary>
        public static string Создать_в_окне {
            get {
                return ResourceManager.GetString("Создать_в_окне", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать проектный.
        /// </summary>
        public static string Создать_проектный {
            get {
                return ResourceManager.GetString("Создать_проектный", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сортировка.
        /// </summary>
        public static string Сортировка {
            get {
                return ResourceManager.GetString("Сортировка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сортировка столбца.
        /// </summary>
        public static string Сортировка_столбца {
            get {
                return ResourceManager.GetString("Сортировка_столбца", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Способ объединения условий.
        /// </summary>
        public static string Способ_объединения_условий {
            get {
                return ResourceManager.GetString("Способ_объединения_условий", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стиль выделенной  строки.
        /// </summary>
        public static string Стиль_выделенной__строки {
            get {
                return ResourceManager.GetString("Стиль_выделенной__строки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стиль заголовка.
        /// </summary>
        public static string Стиль_заголовка {
            get {
                return ResourceManager.GetString("Стиль_заголовка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стиль строки.
        /// </summary>
        public static string Стиль_строки {
            get {
                return ResourceManager.GetString("Стиль_строки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Столбцы легенды.
        /// </summary>
        public static string Столбцы_легенды {
            get {
                return ResourceManager.GetString("Столбцы_легенды", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Столбцы таблицы.
        /// </summary>
        public static string Столбцы_таблицы {
            get {
                return ResourceManager.GetString("Столбцы_таблицы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип поля сообщения.
        /// </summary>
        public static string Тип_поля_сообщения {
            get {
                return ResourceManager.GetString("Тип_поля_сообщения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Триггеры.
        /// </summary>
        public static string Триггеры {
            get {
                return ResourceManager.GetString("Триггеры", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить столбец.
        /// </summary>
        public static string Удалить_столбец {
            get {
                return ResourceManager.GetString("Удалить_столбец", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить условие.
        /// </summary>
        public static string Удалить_условие {
            get {
                return ResourceManager.GetString("Удалить_условие", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить фильтр.
        /// </summary>
        public static string Удалить_фильтр {
            get {
                return ResourceManager.GetString("Удалить_фильтр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;умолчание&quot;.
        /// </summary>
        public static string умолчание_ {
            get {
                return ResourceManager.GetString("умолчание_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Управление автопрокруткой журнала.
        /// </summary>
        public static string Управление_автопрокруткой_журнала {
            get {
                return ResourceManager.GetString("Управление_автопрокруткой_журнала", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Управление отображением легенды.
        /// </summary>
        public static string Управление_отображением_легенды {
            get {
                return ResourceManager.GetString("Управление_отображением_легенды", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтр включен/выключен.
        /// </summary>
        public static string Фильтр_включен_выключен {
            get {
                return ResourceManager.GetString("Фильтр_включен_выключен", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтр можно отключить в запущенном проекте.
        /// </summary>
        public static string Фильтр_можно_отключить_в_запущенном_проекте {
            get {
                return ResourceManager.GetString("Фильтр_можно_отключить_в_запущенном_проекте", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтры.
        /// </summary>
        public static string Фильтры {
            get {
                return ResourceManager.GetString("Фильтры", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Формат значений.
        /// </summary>
        public static string Формат_значений {
            get {
                return ResourceManager.GetString("Формат_значений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Формат значений, применяемый к результату конвертации.
        /// </summary>
        public static string Формат_значений__применяемый_к_результату_конвертации {
            get {
                return ResourceManager.GetString("Формат_значений__применяемый_к_результату_конвертации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Функция сравнения.
        /// </summary>
        public static string Функция_сравнения {
            get {
                return ResourceManager.GetString("Функция_сравнения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина.
        /// </summary>
        public static string Ширина {
            get {
                return ResourceManager.GetString("Ширина", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина столбца.
        /// </summary>
        public static string Ширина_столбца {
            get {
                return ResourceManager.GetString("Ширина_столбца", resourceCulture);
            }
        }
    }
}
