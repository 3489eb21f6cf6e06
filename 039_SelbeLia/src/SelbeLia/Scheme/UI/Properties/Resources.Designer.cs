namespace SelbeLia.Scheme.UI.Properties {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и пр.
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
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.Scheme.UI.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на Размерность массива динамически изменяется..
        /// </summary>
        public static string ArrayDynamicSize {
            get {
                return ResourceManager.GetString("ArrayDynamicSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь_разорвана.
        /// </summary>
        public static string ItemConnectionService_GetSourceName_Связь_разорвана {
            get {
                return ResourceManager.GetString("ItemConnectionService_GetSourceName_Связь_разорвана", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Text.
        /// </summary>
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Красный.
        /// </summary>
        public static string VarEditService_Edit_ {
            get {
                return ResourceManager.GetString("VarEditService_Edit_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string VarEditService_Edit_Ошибка {
            get {
                return ResourceManager.GetString("VarEditService_Edit_Ошибка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование &quot;{0}&quot;.
        /// </summary>
        public static string VarEditService_Edit_Редактирование__0_ {
            get {
                return ResourceManager.GetString("VarEditService_Edit_Редактирование__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавление &apos;{0}&apos; в &apos;{1}&apos;.
        /// </summary>
        public static string VarEditService_ExecuteCommand_Добавление__0__в__1_ {
            get {
                return ResourceManager.GetString("VarEditService_ExecuteCommand_Добавление__0__в__1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавление маршрутной точки.
        /// </summary>
        public static string VisualConnectionService_AddNewRoutePointToConnection_Добавление_маршрутной_точки {
            get {
                return ResourceManager.GetString("VisualConnectionService_AddNewRoutePointToConnection_Добавление_маршрутной_точки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Библиотечные типы данных.
        /// </summary>
        public static string Библиотечные_типы_данных {
            get {
                return ResourceManager.GetString("Библиотечные_типы_данных", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Библиотечные типы элементов схем.
        /// </summary>
        public static string Библиотечные_типы_элементов_схем {
            get {
                return ResourceManager.GetString("Библиотечные_типы_элементов_схем", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вещественные.
        /// </summary>
        public static string Вещественные {
            get {
                return ResourceManager.GetString("Вещественные", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время действия.
        /// </summary>
        public static string Время_действия {
            get {
                return ResourceManager.GetString("Время_действия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Входы.
        /// </summary>
        public static string Входы {
            get {
                return ResourceManager.GetString("Входы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите действие из списка или введите выражение на языке ST.
        /// </summary>
        public static string Выберите_действие_из_списка_или_введите_выражение_на_языке_ST {
            get {
                return ResourceManager.GetString("Выберите_действие_из_списка_или_введите_выражение_на_языке_ST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите существующее действие из выпадающего списка.
        /// </summary>
        public static string Выберите_существующее_действие_из_выпадающего_списка {
            get {
                return ResourceManager.GetString("Выберите_существующее_действие_из_выпадающего_списка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите существующее условие из выпадающего списка.
        /// </summary>
        public static string Выберите_существующее_условие_из_выпадающего_списка {
            get {
                return ResourceManager.GetString("Выберите_существующее_условие_из_выпадающего_списка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите условие из списка или введите выражение на языке ST.
        /// </summary>
        public static string Выберите_условие_из_списка_или_введите_выражение_на_языке_ST {
            get {
                return ResourceManager.GetString("Выберите_условие_из_списка_или_введите_выражение_на_языке_ST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выходы.
        /// </summary>
        public static string Выходы {
            get {
                return ResourceManager.GetString("Выходы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дата_время.
        /// </summary>
        public static string Дата_время {
            get {
                return ResourceManager.GetString("Дата_время", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действий нет.
        /// </summary>
        public static string Действий_нет {
            get {
                return ResourceManager.GetString("Действий_нет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дизайнер условий.
        /// </summary>
        public static string Дизайнер_условий {
            get {
                return ResourceManager.GetString("Дизайнер_условий", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина:.
        /// </summary>
        public static string Длина_ {
            get {
                return ResourceManager.GetString("Длина_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить пользовательские типы.
        /// </summary>
        public static string Добавить_пользовательские_типы {
            get {
                return ResourceManager.GetString("Добавить_пользовательские_типы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доступ.
        /// </summary>
        public static string Доступ {
            get {
                return ResourceManager.GetString("Доступ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Другие.
        /// </summary>
        public static string Другие {
            get {
                return ResourceManager.GetString("Другие", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Из контекстного меню дизайнера можно конструировать условия с логикой &quot;И&quot;, &quot;ИЛИ&quot;.
        /// </summary>
        public static string Из_контекстного_меню_дизайнера_можно_конструировать_условия_с_логикой_И_ИЛИ {
            get {
                return ResourceManager.GetString("Из_контекстного_меню_дизайнера_можно_конструировать_условия_с_логикой_И_ИЛИ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Или введите выражение действия на языке ST.
        /// </summary>
        public static string Или_введите_выражение_действия_на_языке_ST {
            get {
                return ResourceManager.GetString("Или_введите_выражение_действия_на_языке_ST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Или введите выражение условия на языке ST.
        /// </summary>
        public static string Или_введите_выражение_условия_на_языке_ST {
            get {
                return ResourceManager.GetString("Или_введите_выражение_условия_на_языке_ST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Или создайте новое действие на выбранном языке.
        /// </summary>
        public static string Или_создайте_новое_действие_на_выбранном_языке {
            get {
                return ResourceManager.GetString("Или_создайте_новое_действие_на_выбранном_языке", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Или создайте новое условие на выбранном языке.
        /// </summary>
        public static string Или_создайте_новое_условие_на_выбранном_языке {
            get {
                return ResourceManager.GetString("Или_создайте_новое_условие_на_выбранном_языке", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        public static string Имя {
            get {
                return ResourceManager.GetString("Имя", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Индикатор.
        /// </summary>
        public static string Индикатор_ {
            get {
                return ResourceManager.GetString("Индикатор_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Клик мыши - развернуть/свернуть клеммник.
        /// </summary>
        public static string Клик_мыши___развернуть_свернуть_клеммник {
            get {
                return ResourceManager.GetString("Клик_мыши___развернуть_свернуть_клеммник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кол-во осей.
        /// </summary>
        public static string Кол_во_осей {
            get {
                return ResourceManager.GetString("Кол_во_осей", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Логические.
        /// </summary>
        public static string Логические {
            get {
                return ResourceManager.GetString("Логические", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Массивы.
        /// </summary>
        public static string Массивы {
            get {
                return ResourceManager.GetString("Массивы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модификатор.
        /// </summary>
        public static string Модификатор {
            get {
                return ResourceManager.GetString("Модификатор", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на например: &apos;Параметр_1&apos; or &apos;Параметр_2&apos;.
        /// </summary>
        public static string например__Параметр_1_or_Параметр_2 {
            get {
                return ResourceManager.GetString("например__Параметр_1_or_Параметр_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начальное значение.
        /// </summary>
        public static string Начальное_значение {
            get {
                return ResourceManager.GetString("Начальное_значение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начальные значения.
        /// </summary>
        public static string Начальные_значения {
            get {
                return ResourceManager.GetString("Начальные_значения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Начальный индекс:.
        /// </summary>
        public static string Начальный_индекс_ {
            get {
                return ResourceManager.GetString("Начальный_индекс_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ось.
        /// </summary>
        public static string Ось {
            get {
                return ResourceManager.GetString("Ось", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть схему действия.
        /// </summary>
        public static string Открыть_схему_действия {
            get {
                return ResourceManager.GetString("Открыть_схему_действия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть схему условия.
        /// </summary>
        public static string Открыть_схему_условия {
            get {
                return ResourceManager.GetString("Открыть_схему_условия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        public static string Отмена {
            get {
                return ResourceManager.GetString("Отмена", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параллельное ветвление.
        /// </summary>
        public static string Параллельное_ветвление {
            get {
                return ResourceManager.GetString("Параллельное_ветвление", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переключение.
        /// </summary>
        public static string Переключение {
            get {
                return ResourceManager.GetString("Переключение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переменная для хранения результата действия (&apos;true&apos; - выполнено).
        /// </summary>
        public static string Переменная_для_хранения_результата_действия__true___выполнено_ {
            get {
                return ResourceManager.GetString("Переменная_для_хранения_результата_действия__true___выполнено_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предназначено для параллельного выполнения веток.
        /// </summary>
        public static string Предназначено_для_параллельного_выполнения_веток {
            get {
                return ResourceManager.GetString("Предназначено_для_параллельного_выполнения_веток", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Простые типы.
        /// </summary>
        public static string Простые_типы {
            get {
                return ResourceManager.GetString("Простые_типы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс значения.
        /// </summary>
        public static string Сброс_значения {
            get {
                return ResourceManager.GetString("Сброс_значения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать действие FBD.
        /// </summary>
        public static string Создать_действие_FBD {
            get {
                return ResourceManager.GetString("Создать_действие_FBD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать действие LD.
        /// </summary>
        public static string Создать_действие_LD {
            get {
                return ResourceManager.GetString("Создать_действие_LD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать действие ST.
        /// </summary>
        public static string Создать_действие_ST {
            get {
                return ResourceManager.GetString("Создать_действие_ST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать условие FBD.
        /// </summary>
        public static string Создать_условие_FBD {
            get {
                return ResourceManager.GetString("Создать_условие_FBD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать условие LD.
        /// </summary>
        public static string Создать_условие_LD {
            get {
                return ResourceManager.GetString("Создать_условие_LD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создать условие ST.
        /// </summary>
        public static string Создать_условие_ST {
            get {
                return ResourceManager.GetString("Создать_условие_ST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Спецификатор:.
        /// </summary>
        public static string Спецификатор_ {
            get {
                return ResourceManager.GetString("Спецификатор_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Спецификатор действия - определяет способ его исполнения.
        /// </summary>
        public static string Спецификатор_действия___определяет_способ_его_исполнения {
            get {
                return ResourceManager.GetString("Спецификатор_действия___определяет_способ_его_исполнения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Схема открыта в режиме &quot;только для чтения&quot;.
        /// </summary>
        public static string Схема_открыта_в_режиме_только_для_чтения {
            get {
                return ResourceManager.GetString("Схема_открыта_в_режиме_только_для_чтения", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип массива:.
        /// </summary>
        public static string Тип_массива_ {
            get {
                return ResourceManager.GetString("Тип_массива_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить действие.
        /// </summary>
        public static string Удалить_действие {
            get {
                return ResourceManager.GetString("Удалить_действие", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целые беззнаковые.
        /// </summary>
        public static string Целые_беззнаковые {
            get {
                return ResourceManager.GetString("Целые_беззнаковые", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целые знаковые.
        /// </summary>
        public static string Целые_знаковые {
            get {
                return ResourceManager.GetString("Целые_знаковые", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Элемент массива.
        /// </summary>
        public static string Элемент_массива {
            get {
                return ResourceManager.GetString("Элемент_массива", resourceCulture);
            }
        }
    }
}
