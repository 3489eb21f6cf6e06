namespace SelbeLia.View.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.View.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
        ///   Looks up a localized string similar to Сравнение.
        /// </summary>
        public static string ConditionTypes_Compare_Сравнение {
            get {
                return ResourceManager.GetString("ConditionTypes_Compare_Сравнение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверка типа.
        /// </summary>
        public static string ConditionTypes_OfType_Проверка_типа {
            get {
                return ResourceManager.GetString("ConditionTypes_OfType_Проверка_типа", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Проверка принадлежности узлу.
        /// </summary>
        public static string ConditionTypes_RelatedTo_Проверка_принадлежности_узлу {
            get {
                return ResourceManager.GetString("ConditionTypes_RelatedTo_Проверка_принадлежности_узлу", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Абсолютные.
        /// </summary>
        public static string CoordTypes_Pixel_Абсолютные {
            get {
                return ResourceManager.GetString("CoordTypes_Pixel_Абсолютные", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Относительно родителя.
        /// </summary>
        public static string CoordTypes_ParentOffset_Относительно_родителя {
            get {
                return ResourceManager.GetString("CoordTypes_ParentOffset_Относительно_родителя", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Относительные.
        /// </summary>
        public static string CoordTypes_Relative_Относительные {
            get {
                return ResourceManager.GetString("CoordTypes_Relative_Относительные", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Метод.
        /// </summary>
        public static string CreateEventLinkService_CreateLink_Метод {
            get {
                return ResourceManager.GetString("CreateEventLinkService_CreateLink_Метод", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Окно.
        /// </summary>
        public static string CreateEventLinkService_CreateLink_Окно {
            get {
                return ResourceManager.GetString("CreateEventLinkService_CreateLink_Окно", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Приемник.
        /// </summary>
        public static string CreateEventLinkService_CreateLink_Приемник {
            get {
                return ResourceManager.GetString("CreateEventLinkService_CreateLink_Приемник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Программа.
        /// </summary>
        public static string CreateEventLinkService_CreateLink_Программа {
            get {
                return ResourceManager.GetString("CreateEventLinkService_CreateLink_Программа", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связать &apos;{0}&apos; с &apos;{1}&apos;.
        /// </summary>
        public static string CreateViewLinkService_AddLink_Связать__0__с__1_ {
            get {
                return ResourceManager.GetString("CreateViewLinkService_AddLink_Связать__0__с__1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Источник.
        /// </summary>
        public static string CreateViewLinkService_CreateConverter_Источник {
            get {
                return ResourceManager.GetString("CreateViewLinkService_CreateConverter_Источник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Приемник.
        /// </summary>
        public static string CreateViewLinkService_CreateConverter_Приемник {
            get {
                return ResourceManager.GetString("CreateViewLinkService_CreateConverter_Приемник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Редактирование конвертера.
        /// </summary>
        public static string CreateViewLinkService_CreateConverter_Редактирование_конвертера {
            get {
                return ResourceManager.GetString("CreateViewLinkService_CreateConverter_Редактирование_конвертера", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XAML-файлы (*.xaml)|*.xaml.
        /// </summary>
        public static string DialogFilter {
            get {
                return ResourceManager.GetString("DialogFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Обратный.
        /// </summary>
        public static string DirectionRoles_Backward_Обратный {
            get {
                return ResourceManager.GetString("DirectionRoles_Backward_Обратный", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Двунаправленный.
        /// </summary>
        public static string DirectionRoles_Bi_Двунаправленный {
            get {
                return ResourceManager.GetString("DirectionRoles_Bi_Двунаправленный", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Прямой.
        /// </summary>
        public static string DirectionRoles_Forward_Прямой {
            get {
                return ResourceManager.GetString("DirectionRoles_Forward_Прямой", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Квитировано.
        /// </summary>
        public static string FieldValueService_Ack {
            get {
                return ResourceManager.GetString("FieldValueService_Ack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Погашено.
        /// </summary>
        public static string FieldValueService_Off {
            get {
                return ResourceManager.GetString("FieldValueService_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Активно.
        /// </summary>
        public static string FieldValueService_On {
            get {
                return ResourceManager.GetString("FieldValueService_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Квитированно.
        /// </summary>
        public static string FieldValueService_StandardValues_Ack {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_Ack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Адрес клиента.
        /// </summary>
        public static string FieldValueService_StandardValues_ClientAddress {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_ClientAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID пользователя.
        /// </summary>
        public static string FieldValueService_StandardValues_ClientUserId {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_ClientUserId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Полное имя объекта, к которому относится событие.
        /// </summary>
        public static string FieldValueService_StandardValues_EventFullObjectName {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_EventFullObjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Отображаемое имя объекта, к которому относится событие.
        /// </summary>
        public static string FieldValueService_StandardValues_EventObjectName {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_EventObjectName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Источник события.
        /// </summary>
        public static string FieldValueService_StandardValues_EventSourceName {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_EventSourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Состояние события.
        /// </summary>
        public static string FieldValueService_StandardValues_EventState {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_EventState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пиктограмма.
        /// </summary>
        public static string FieldValueService_StandardValues_Icon {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Время возникновения.
        /// </summary>
        public static string FieldValueService_StandardValues_TimeDT {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_TimeDT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вид события.
        /// </summary>
        public static string FieldValueService_StandardValues_UpdateType {
            get {
                return ResourceManager.GetString("FieldValueService_StandardValues_UpdateType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Браузер.
        /// </summary>
        public static string FullScreenModes_Browser_Браузер {
            get {
                return ResourceManager.GetString("FullScreenModes_Browser_Браузер", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Схема.
        /// </summary>
        public static string FullScreenModes_Scheme_Схема {
            get {
                return ResourceManager.GetString("FullScreenModes_Scheme_Схема", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Инкапсуляция связей.
        /// </summary>
        public static string LongOperation_инкапсуляция_связей {
            get {
                return ResourceManager.GetString("LongOperation_инкапсуляция_связей", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь №.
        /// </summary>
        public static string LongOperation_связь_номер {
            get {
                return ResourceManager.GetString("LongOperation_связь_номер", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to По убыванию.
        /// </summary>
        public static string SortModes_Down_По_убыванию {
            get {
                return ResourceManager.GetString("SortModes_Down_По_убыванию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нет.
        /// </summary>
        public static string SortModes_None_Нет {
            get {
                return ResourceManager.GetString("SortModes_None_Нет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to По возрастанию.
        /// </summary>
        public static string SortModes_Up_По_возрастанию {
            get {
                return ResourceManager.GetString("SortModes_Up_По_возрастанию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметр условия.
        /// </summary>
        public static string TranslateHelper_TranslateCondition_Параметр_условия {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateCondition_Параметр_условия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Источник.
        /// </summary>
        public static string TranslateHelper_TranslateConvertation_Источник {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateConvertation_Источник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Нулевая точка.
        /// </summary>
        public static string TranslateHelper_TranslateConvertation_Нулевая_точка {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateConvertation_Нулевая_точка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Приемник.
        /// </summary>
        public static string TranslateHelper_TranslateConvertation_Приемник {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateConvertation_Приемник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Действие &apos;Первая страница&apos; применимо только для тренда, действие будет проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateEvent_Действие_Первая_страница_применимо_только_для_тренда__действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateEvent_Действие_Первая_страница_применимо_только_для_тренда__д" +
                        "ействие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Действие &apos;Последняя страница&apos; применимо только для тренда, действие будет проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateEvent_Действие_Последняя_страница_применимо_только_для_тренда__действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateEvent_Действие_Последняя_страница_применимо_только_для_трен" +
                        "да__действие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Действие &apos;Предыдущая страница&apos; применимо только для тренда, действие будет проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateEvent_Действие_Предыдущая_страница_применимо_только_для_тренда__действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateEvent_Действие_Предыдущая_страница_применимо_только_для_тре" +
                        "нда__действие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Действие &apos;Следующая страница&apos; применимо только для тренда, действие будет проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateEvent_Действие_Следующая_страница_применимо_только_для_тренда__действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateEvent_Действие_Следующая_страница_применимо_только_для_трен" +
                        "да__действие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Контрол для перехода страниц не задан.
        /// </summary>
        public static string TranslateHelper_TranslateEvent_Контрол_для_перехода_страниц_не_задан {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateEvent_Контрол_для_перехода_страниц_не_задан", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задан тип сообщения в условии &apos;Проверка типа сообщения&apos;. Условие проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateFilter_Не_задан_тип_сообщения_в_условии_проверки_типа_сообщения__Условие_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateFilter_Не_задан_тип_сообщения_в_условии_проверки_типа_сообще" +
                        "ния__Условие_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задано значение в условии &apos;Сравнение&apos;. Условие проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateFilter_Не_задано_значение_в_условии_сравнения__Условие_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateFilter_Не_задано_значение_в_условии_сравнения__Условие_проиг" +
                        "норировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задано отношение в условии &apos;Проверка отношения сообщения&apos;. Условие проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateFilter_Не_задано_отношение_в_условии_проверки_отношения_сообщения__Условие_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateFilter_Не_задано_отношение_в_условии_проверки_отношения_соо" +
                        "бщения__Условие_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задано поле в условии &apos;Сравнение&apos;. Условие проигнорировано.
        /// </summary>
        public static string TranslateHelper_TranslateFilter_Не_задано_поле_в_условии_сравнения__Условие_проигнорировано {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateFilter_Не_задано_поле_в_условии_сравнения__Условие_проигнор" +
                        "ировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Масштабировать содержимое.
        /// </summary>
        public static string TranslateHelper_TranslateModel_Масштабировать_содержимое {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateModel_Масштабировать_содержимое", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Параметр &apos;&apos;{0}&apos;&apos; не типизирован.
        /// </summary>
        public static string TranslateHelper_TranslateParameter_Параметр__0__не_типизирован {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateParameter_Параметр__0__не_типизирован", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Задано поле &apos;{0}&apos;, но не задано преобразование значений.
        /// </summary>
        public static string TranslateHelper_TranslateRow_Задано_поле__но_не_задано_преобразование_значений {
            get {
                return ResourceManager.GetString("TranslateHelper_TranslateRow_Задано_поле__но_не_задано_преобразование_значений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to И.
        /// </summary>
        public static string UnionTypes_And_И {
            get {
                return ResourceManager.GetString("UnionTypes_And_И", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ИЛИ.
        /// </summary>
        public static string UnionTypes_Or_ИЛИ {
            get {
                return ResourceManager.GetString("UnionTypes_Or_ИЛИ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to По изменению.
        /// </summary>
        public static string UpdateTypes_Change_По_изменению {
            get {
                return ResourceManager.GetString("UpdateTypes_Change_По_изменению", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Одноразовое.
        /// </summary>
        public static string UpdateTypes_OneTime_Одноразовое {
            get {
                return ResourceManager.GetString("UpdateTypes_OneTime_Одноразовое", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to По таймеру.
        /// </summary>
        public static string UpdateTypes_Timer_По_таймеру {
            get {
                return ResourceManager.GetString("UpdateTypes_Timer_По_таймеру", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связать.
        /// </summary>
        public static string ViewService_AddConnectCommand_Связать {
            get {
                return ResourceManager.GetString("ViewService_AddConnectCommand_Связать", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связать &apos;{2}&apos; с &apos;{0}&apos;.&apos;{1}&apos;.
        /// </summary>
        public static string ViewService_AddConnectCommand_Связать__2__с__0___1_ {
            get {
                return ResourceManager.GetString("ViewService_AddConnectCommand_Связать__2__с__0___1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вставить {0}[{1}].
        /// </summary>
        public static string ViewService_AddCreate_Вставить {
            get {
                return ResourceManager.GetString("ViewService_AddCreate_Вставить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вставить &apos;{0}&apos;[{2}] в &apos;{1}&apos;.
        /// </summary>
        public static string ViewService_AddCreate_Вставить__0__2__в__1_ {
            get {
                return ResourceManager.GetString("ViewService_AddCreate_Вставить__0__2__в__1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Добавить перо и связать.
        /// </summary>
        public static string ViewService_AddInsertPenCommands_Добавить_перо_и_связать {
            get {
                return ResourceManager.GetString("ViewService_AddInsertPenCommands_Добавить_перо_и_связать", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вставить в {1} кнопку открытия &apos;{0}&apos;.
        /// </summary>
        public static string ViewService_AddOpenWindow_Вставить_в_1_кнопку_открытия_0 {
            get {
                return ResourceManager.GetString("ViewService_AddOpenWindow_Вставить_в_1_кнопку_открытия_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вставить кнопку перехода на окно &apos;{0}&apos; в &apos;{1}&apos;.
        /// </summary>
        public static string ViewService_AddOpenWindow_Вставить_кнопку_перехода_на_окно__0__в__1_ {
            get {
                return ResourceManager.GetString("ViewService_AddOpenWindow_Вставить_кнопку_перехода_на_окно__0__в__1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не задано имя параметра.
        /// </summary>
        public static string ViewService_CreateParameter_Не_задано_имя_параметра {
            get {
                return ResourceManager.GetString("ViewService_CreateParameter_Не_задано_имя_параметра", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Окно.
        /// </summary>
        public static string ViewService_ExecuteCommand_Окно {
            get {
                return ResourceManager.GetString("ViewService_ExecuteCommand_Окно", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Перо.
        /// </summary>
        public static string ViewService_ExecuteCommand_Перо {
            get {
                return ResourceManager.GetString("ViewService_ExecuteCommand_Перо", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Программа.
        /// </summary>
        public static string ViewService_ExecuteCommand_Программа {
            get {
                return ResourceManager.GetString("ViewService_ExecuteCommand_Программа", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to в тему &apos;{0}&apos;.
        /// </summary>
        public static string ViewService_GetSubcommands_в_тему__0_ {
            get {
                return ResourceManager.GetString("ViewService_GetSubcommands_в_тему__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Инкапсулировать .
        /// </summary>
        public static string ViewService_Incapsulate_ {
            get {
                return ResourceManager.GetString("ViewService_Incapsulate_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Текст.
        /// </summary>
        public static string ViewService_InsertButtonWithAction_Текст {
            get {
                return ResourceManager.GetString("ViewService_InsertButtonWithAction_Текст", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вертикальное отражение - «{0}».
        /// </summary>
        public static string ViewService_MirrorHorizontal_Вертикальное_отражение__0_ {
            get {
                return ResourceManager.GetString("ViewService_MirrorHorizontal_Вертикальное_отражение__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Горизонтальное отражение - «{0}».
        /// </summary>
        public static string ViewService_MirrorHorizontal_Горизонтальное_отражение__0_ {
            get {
                return ResourceManager.GetString("ViewService_MirrorHorizontal_Горизонтальное_отражение__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вертикальное отражение — «{0}».
        /// </summary>
        public static string ViewService_MirrorVertical_Вертикальное_отражение__0_ {
            get {
                return ResourceManager.GetString("ViewService_MirrorVertical_Вертикальное_отражение__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        public static string ViewService_Preview_ {
            get {
                return ResourceManager.GetString("ViewService_Preview_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Компиляция окна успешна. Предупреждений нет..
        /// </summary>
        public static string ViewService_Preview_Компиляция_окна_успешна__Предупреждений_нет {
            get {
                return ResourceManager.GetString("ViewService_Preview_Компиляция_окна_успешна__Предупреждений_нет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Предупреждение.
        /// </summary>
        public static string ViewService_Preview_Предупреждение {
            get {
                return ResourceManager.GetString("ViewService_Preview_Предупреждение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Предупреждения.
        /// </summary>
        public static string ViewService_Preview_Предупреждения {
            get {
                return ResourceManager.GetString("ViewService_Preview_Предупреждения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Сообщение.
        /// </summary>
        public static string ViewService_Preview_Сообщение {
            get {
                return ResourceManager.GetString("ViewService_Preview_Сообщение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поворот по часовой стрелке на 45 градусов - «{0}».
        /// </summary>
        public static string ViewService_Rotate45Clock_Поворот_по_часовой_стрелке_на_45_градусов__0_ {
            get {
                return ResourceManager.GetString("ViewService_Rotate45Clock_Поворот_по_часовой_стрелке_на_45_градусов__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Поворот по часовой стрелке на 90 градусов - «{0}».
        /// </summary>
        public static string ViewService_Rotate90Clock_Поворот_по_часовой_стрелке_на_90_градусов__0_ {
            get {
                return ResourceManager.GetString("ViewService_Rotate90Clock_Поворот_по_часовой_стрелке_на_90_градусов__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Вставить кнопку вызова &apos;{0}&apos; в &apos;{1}&apos;.
        /// </summary>
        public static string ViewService_serv_DragOver_Вставить_кнопку_вызова__0__в__1_ {
            get {
                return ResourceManager.GetString("ViewService_serv_DragOver_Вставить_кнопку_вызова__0__в__1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть диалог.
        /// </summary>
        public static string Вставить_действие_Открыть_диалог {
            get {
                return ResourceManager.GetString("Вставить_действие_Открыть_диалог", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Открыть окно.
        /// </summary>
        public static string Вставить_действие_Открыть_окно {
            get {
                return ResourceManager.GetString("Вставить_действие_Открыть_окно", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Заменить связь.
        /// </summary>
        public static string Заменить_связь {
            get {
                return ResourceManager.GetString("Заменить_связь", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Корневое окно должно быть нетипизированным.
        /// </summary>
        public static string Корновое_окно_должно_быть_нетипизированным {
            get {
                return ResourceManager.GetString("Корновое_окно_должно_быть_нетипизированным", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Некорректное состояние проекта. Для объекта {0} отсутствует тип элемента.
        /// </summary>
        public static string Некорректное_состояние_проекта_отсутствует_тип_элемента {
            get {
                return ResourceManager.GetString("Некорректное_состояние_проекта_отсутствует_тип_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Подтверждение.
        /// </summary>
        public static string Подтверждение {
            get {
                return ResourceManager.GetString("Подтверждение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Связь с &apos;{0}&apos; разорвана и будет проигнорирована.
        /// </summary>
        public static string Связь_разорвана_и_будет_проигнорирована {
            get {
                return ResourceManager.GetString("Связь_разорвана_и_будет_проигнорирована", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Столбец.
        /// </summary>
        public static string Столбец {
            get {
                return ResourceManager.GetString("Столбец", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to У типа элемента указан тип {0} для которого отсутствует программный тип элемента.
        /// </summary>
        public static string У_типа_элемента_указан_тип {
            get {
                return ResourceManager.GetString("У_типа_элемента_указан_тип", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Условие.
        /// </summary>
        public static string Условие {
            get {
                return ResourceManager.GetString("Условие", resourceCulture);
            }
        }
    }
}
