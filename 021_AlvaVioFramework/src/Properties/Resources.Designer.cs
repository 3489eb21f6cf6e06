namespace AlvaVio.Framework.UI.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически с помощью класса StronglyTypedResourceBuilder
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlvaVio.Framework.UI.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Действует до: .
        /// </summary>
        public static string AboutWindow_Init_ {
            get {
                return ResourceManager.GetString("AboutWindow_Init_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия.
        /// </summary>
        public static string AboutWindow_Init_Версия__ {
            get {
                return ResourceManager.GetString("AboutWindow_Init_Версия__", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        public static string AboutWindow_Init_Закрыть {
            get {
                return ResourceManager.GetString("AboutWindow_Init_Закрыть", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на О программе.
        /// </summary>
        public static string AboutWindow_Init_О_программе {
            get {
                return ResourceManager.GetString("AboutWindow_Init_О_программе", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на О разработчике.
        /// </summary>
        public static string AboutWindow_Init_О_разработчике {
            get {
                return ResourceManager.GetString("AboutWindow_Init_О_разработчике", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактор проектов.
        /// </summary>
        public static string ApiHelper_WindowTitleToFind_Редактор_проектов {
            get {
                return ResourceManager.GetString("ApiHelper_WindowTitleToFind_Редактор_проектов", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект.
        /// </summary>
        public static string AppStatic_NewProjectName_Проект {
            get {
                return ResourceManager.GetString("AppStatic_NewProjectName_Проект", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Все ошибки исправлены.
        /// </summary>
        public static string CheckProjectWindow_Button_Click_Все_ошибки_исправлены {
            get {
                return ResourceManager.GetString("CheckProjectWindow_Button_Click_Все_ошибки_исправлены", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка.
        /// </summary>
        public static string CheckProjectWindow_Button_Click_Проверка {
            get {
                return ResourceManager.GetString("CheckProjectWindow_Button_Click_Проверка", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставить.
        /// </summary>
        public static string CodeEditorContextMenuService_GetSelectionMenu_Вставить {
            get {
                return ResourceManager.GetString("CodeEditorContextMenuService_GetSelectionMenu_Вставить", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выделить все.
        /// </summary>
        public static string CodeEditorContextMenuService_GetSelectionMenu_Выделить_все {
            get {
                return ResourceManager.GetString("CodeEditorContextMenuService_GetSelectionMenu_Выделить_все", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Вырезать.
        /// </summary>
        public static string CodeEditorContextMenuService_GetSelectionMenu_Вырезать {
            get {
                return ResourceManager.GetString("CodeEditorContextMenuService_GetSelectionMenu_Вырезать", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Дублировать.
        /// </summary>
        public static string CodeEditorContextMenuService_GetSelectionMenu_Дублировать {
            get {
                return ResourceManager.GetString("CodeEditorContextMenuService_GetSelectionMenu_Дублировать", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Копировать.
        /// </summary>
        public static string CodeEditorContextMenuService_GetSelectionMenu_Копировать {
            get {
                return ResourceManager.GetString("CodeEditorContextMenuService_GetSelectionMenu_Копировать", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить.
        /// </summary>
        public static string CodeEditorContextMenuService_GetSelectionMenu_Удалить {
            get {
                return ResourceManager.GetString("CodeEditorContextMenuService_GetSelectionMenu_Удалить", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка {0}.
        /// </summary>
        public static string CodeEditor_Document_Changed_Вставка___0_ {
            get {
                return ResourceManager.GetString("CodeEditor_Document_Changed_Вставка___0_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Замена {0} на {1}.
        /// </summary>
        public static string CodeEditor_Document_Changed_Замена___0__на__1_ {
            get {
                return ResourceManager.GetString("CodeEditor_Document_Changed_Замена___0__на__1_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление {0}.
        /// </summary>
        public static string CodeEditor_Document_Changed_Удаление___0_ {
            get {
                return ResourceManager.GetString("CodeEditor_Document_Changed_Удаление___0_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на новая строка.
        /// </summary>
        public static string CodeEditor_Document_Changed_новая_строка {
            get {
                return ResourceManager.GetString("CodeEditor_Document_Changed_новая_строка", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на пробел.
        /// </summary>
        public static string CodeEditor_Document_Changed_пробел {
            get {
                return ResourceManager.GetString("CodeEditor_Document_Changed_пробел", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить.
        /// </summary>
        public static string ContextMenuService_GetVirtualMenu_Добавить {
            get {
                return ResourceManager.GetString("ContextMenuService_GetVirtualMenu_Добавить", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить действие.
        /// </summary>
        public static string ContextMenuService_MiOnClick_Добавить_действие {
            get {
                return ResourceManager.GetString("ContextMenuService_MiOnClick_Добавить_действие", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        public static string CreateProjectDialog_SaveCommand_Да {
            get {
                return ResourceManager.GetString("CreateProjectDialog_SaveCommand_Да", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string CreateProjectDialog_SaveCommand_Нет {
            get {
                return ResourceManager.GetString("CreateProjectDialog_SaveCommand_Нет", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Диалог создания.
        /// </summary>
        public static string CreateProjectWindow_Init_Диалог_создания {
            get {
                return ResourceManager.GetString("CreateProjectWindow_Init_Диалог_создания", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на CriticalErrorWindow Button Click.
        /// </summary>
        public static string CriticalErrorWindow_Button_Click_ {
            get {
                return ResourceManager.GetString("CriticalErrorWindow_Button_Click_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отчет.
        /// </summary>
        public static string CriticalErrorWindow_Button_Click_Отчет {
            get {
                return ResourceManager.GetString("CriticalErrorWindow_Button_Click_Отчет", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на CriticalErrorWindow FormRep.
        /// </summary>
        public static string CriticalErrorWindow_FormRep {
            get {
                return ResourceManager.GetString("CriticalErrorWindow_FormRep", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на CriticalErrorWindow FormSendRep.
        /// </summary>
        public static string CriticalErrorWindow_FormSendRep {
            get {
                return ResourceManager.GetString("CriticalErrorWindow_FormSendRep", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Темная.
        /// </summary>
        public static string DarkTheme {
            get {
                return ResourceManager.GetString("DarkTheme", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Изображения|*.png;*.jpg;*.jpeg;*.bmp;*.gif|Все файлы|*.*.
        /// </summary>
        public static string DialogFilter1 {
            get {
                return ResourceManager.GetString("DialogFilter1", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Перетаскивание {0} на {1}.
        /// </summary>
        public static string DropTargetMoveService_OnDrop_Перетаскивание__0__на__1_ {
            get {
                return ResourceManager.GetString("DropTargetMoveService_OnDrop_Перетаскивание__0__на__1_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения команды {0} сервиса {1} ({2}): {3}.
        /// </summary>
        public static string EditorCommandsPresenterService_ExecEditor_ {
            get {
                return ResourceManager.GetString("EditorCommandsPresenterService_ExecEditor_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения команды: {0}.
        /// </summary>
        public static string EditorCommandsPresenterService_ExecSelection_ {
            get {
                return ResourceManager.GetString("EditorCommandsPresenterService_ExecSelection_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string EditorCommandsPresenterService_ExecSelection_Ошибка {
            get {
                return ResourceManager.GetString("EditorCommandsPresenterService_ExecSelection_Ошибка", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения команды.
        /// </summary>
        public static string EditorCommandsPresenterService_ExecSelection_Ошибка_выполнения_команды {
            get {
                return ResourceManager.GetString("EditorCommandsPresenterService_ExecSelection_Ошибка_выполнения_команды", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка выполнения команды: {0}.
        /// </summary>
        public static string EditorCommandsPresenterService_ExecServiceCommand_Executed_ {
            get {
                return ResourceManager.GetString("EditorCommandsPresenterService_ExecServiceCommand_Executed_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания отчета: .
        /// </summary>
        public static string ErrorReportWindow_DoReport_ {
            get {
                return ResourceManager.GetString("ErrorReportWindow_DoReport_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отчет.
        /// </summary>
        public static string ErrorReportWindow_DoReport_Отчет {
            get {
                return ResourceManager.GetString("ErrorReportWindow_DoReport_Отчет", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактор фильтра.
        /// </summary>
        public static string FilterEditorWindow_Init_Редактор_фильтра {
            get {
                return ResourceManager.GetString("FilterEditorWindow_Init_Редактор_фильтра", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Источники данных.
        /// </summary>
        public static string FilterService_ExecuteCommand_Источники_данных {
            get {
                return ResourceManager.GetString("FilterService_ExecuteCommand_Источники_данных", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Наследники.
        /// </summary>
        public static string FilterService_ExecuteCommand_Наследники {
            get {
                return ResourceManager.GetString("FilterService_ExecuteCommand_Наследники", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Приемники данных.
        /// </summary>
        public static string FilterService_ExecuteCommand_Приемники_данных {
            get {
                return ResourceManager.GetString("FilterService_ExecuteCommand_Приемники_данных", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Окно поиска.
        /// </summary>
        public static string FindWindow_Init_Окно_поиска {
            get {
                return ResourceManager.GetString("FindWindow_Init_Окно_поиска", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Окно поиска. Производит поиск всех элементов и отображает результат.
        /// </summary>
        public static string FindWindow_Init_Окно_поиска__Производит_поиск_всех_элементов_и_отображает_результат {
            get {
                return ResourceManager.GetString("FindWindow_Init_Окно_поиска__Производит_поиск_всех_элементов_и_отображает_результат", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Установить значение {0} свойству {1} для {2} элементов.
        /// </summary>
        public static string GroupValueConverter_ConvertBack_Установить_значение__0__свойству__1__для__2__элементов {
            get {
                return ResourceManager.GetString("GroupValueConverter_ConvertBack_Установить_значение__0__свойству__1__для__2__элементов", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Диалог установки наследования.
        /// </summary>
        public static string InheritDialogWindow_Init_Диалог_установки_наследования {
            get {
                return ResourceManager.GetString("InheritDialogWindow_Init_Диалог_установки_наследования", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Диалог открытия.
        /// </summary>
        public static string ItemsListWindow_ItemsListWindow_Диалог_открытия {
            get {
                return ResourceManager.GetString("ItemsListWindow_ItemsListWindow_Диалог_открытия", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Внешний элемент.
        /// </summary>
        public static string LinksRecovery_Внешний_элемент {
            get {
                return ResourceManager.GetString("LinksRecovery_Внешний_элемент", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Внутренний элемент.
        /// </summary>
        public static string LinksRecovery_Внутренний_элемент {
            get {
                return ResourceManager.GetString("LinksRecovery_Внутренний_элемент", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Предыдущие.
        /// </summary>
        public static string LocationsConverter_Convert_Предыдущие {
            get {
                return ResourceManager.GetString("LocationsConverter_Convert_Предыдущие", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление.
        /// </summary>
        public static string LongOperationMessage_Обновление {
            get {
                return ResourceManager.GetString("LongOperationMessage_Обновление", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновление библиотек.
        /// </summary>
        public static string LongOperationMessage_Обновление_библиотек {
            get {
                return ResourceManager.GetString("LongOperationMessage_Обновление_библиотек", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сообщение.
        /// </summary>
        public static string MessageTable_OnCopyAllErrors_Сообщение {
            get {
                return ResourceManager.GetString("MessageTable_OnCopyAllErrors_Сообщение", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список ошибок скопирован в буфер обмена.
        /// </summary>
        public static string MessageTable_OnCopyAllErrors_Список_ошибок_скопирован_в_буфер_обмена {
            get {
                return ResourceManager.GetString("MessageTable_OnCopyAllErrors_Список_ошибок_скопирован_в_буфер_обмена", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Металлик.
        /// </summary>
        public static string MetallicTheme {
            get {
                return ResourceManager.GetString("MetallicTheme", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Мини-карта.
        /// </summary>
        public static string MiniMapWindow_Init_ {
            get {
                return ResourceManager.GetString("MiniMapWindow_Init_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Мини карта.
        /// </summary>
        public static string MiniMapWindow_Init_Мини_карта {
            get {
                return ResourceManager.GetString("MiniMapWindow_Init_Мини_карта", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        public static string OpenProjectDialog_OpenProjectCommand_Отмена {
            get {
                return ResourceManager.GetString("OpenProjectDialog_OpenProjectCommand_Отмена", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет системной конфигурации.
        /// </summary>
        public static string OpenProjectDialog_OpenProjectCommand_Нет_системной_конфигурации {
            get {
                return ResourceManager.GetString("OpenProjectDialog_OpenProjectCommand_Нет_системной_конфигурации", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Диалог открытия.
        /// </summary>
        public static string OpenProjectWindow_Init_Диалог_открытия {
            get {
                return ResourceManager.GetString("OpenProjectWindow_Init_Диалог_открытия", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Приложение активировано.
        /// </summary>
        public static string ProjectEditorApp_Current_Activated_Приложение_активировано {
            get {
                return ResourceManager.GetString("ProjectEditorApp_Current_Activated_Приложение_активировано", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Приложение деактивировано.
        /// </summary>
        public static string ProjectEditorApp_Current_Deactivated_Приложение_деактивировано {
            get {
                return ResourceManager.GetString("ProjectEditorApp_Current_Deactivated_Приложение_деактивировано", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Приложение завершено.
        /// </summary>
        public static string ProjectEditorApp_Current_Exit_Приложение_завершено {
            get {
                return ResourceManager.GetString("ProjectEditorApp_Current_Exit_Приложение_завершено", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Завершен сеанс Windows.
        /// </summary>
        public static string ProjectEditorApp_Current_SessionEnding_Завершен_сеанс_Windows {
            get {
                return ResourceManager.GetString("ProjectEditorApp_Current_SessionEnding_Завершен_сеанс_Windows", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Приложение запущено.
        /// </summary>
        public static string ProjectEditorApp_Current_Startup_Приложение_запущено {
            get {
                return ResourceManager.GetString("ProjectEditorApp_Current_Startup_Приложение_запущено", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть окно?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Закрыть_окно_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Закрыть_окно_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация проекта в системе не установлена. Установить?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Конфигурация_проекта_в_системе_не_установлена__Установить_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Конфигурация_проекта_в_системе_не_установлена__Установить_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно открыть проект. Проект уже используется или файл имеет атрибут «только для чтения».
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Невозможно_открыть_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Невозможно_открыть_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно создать проект. Проект уже используется или файл имеет атрибут «только для чтения».
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Невозможно_создать_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Невозможно_создать_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно сохранить проект. Проект уже используется или файл имеет атрибут «только для чтения».
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Невозможно_сохранить_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Невозможно_сохранить_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый проект.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Новый_проект {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Новый_проект", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть проект.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Открыть_проект {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Открыть_проект", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Полностью очистить историю версий?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Полностью_очистить_историю_версий_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Полностью_очистить_историю_версий_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Проект {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Проект", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект был изменен. Сохранить внесенные изменения?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Проект_был_изменен__Сохранить_внесенные_изменения_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Проект_был_изменен__Сохранить_внесенные_изменения_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект уже существует. Перезаписать?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Проект_уже_существует__Перезаписать_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Проект_уже_существует__Перезаписать_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Произвести откат к началу сессии действия?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Произвести_откат_к_началу_сессии_действия_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Произвести_откат_к_началу_сессии_действия_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактор проектов.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Редактор_проектов {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Редактор_проектов", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Только для чтения.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Только_для_чтения {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Только_для_чтения", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление невозможно. Проект уже используется или файл имеет атрибут «только для чтения».
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Удаление_невозможно__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Удаление_невозможно__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить выбранный проект?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Удалить_выбранный_проект_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Удалить_выбранный_проект_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить из истории все записи с начала до указанной сессии действия включительно?.
        /// </summary>
        public static string ProjectEditorConfig_ProjectEditorConfig_Удалить_из_истории_все_записи_с_начала_до_указанной_сессии_действия_включительно_ {
            get {
                return ResourceManager.GetString("ProjectEditorConfig_ProjectEditorConfig_Удалить_из_истории_все_записи_с_начала_до_указанной_сессии_действия_включительно_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Полная смена языка произойдет после перезапуска редактора.
        /// </summary>
        public static string ProjectEditorSettings_CurrentLanguage_Полная_смена_языка_произойдет_после_перезапуска_редактора {
            get {
                return ResourceManager.GetString("ProjectEditorSettings_CurrentLanguage_Полная_смена_языка_произойдет_после_перезапуска_редактора", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Предупреждение.
        /// </summary>
        public static string ProjectEditorSettings_CurrentLanguage_Предупреждение {
            get {
                return ResourceManager.GetString("ProjectEditorSettings_CurrentLanguage_Предупреждение", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция сжатия базы данных выполнена успешно.
        /// </summary>
        public static string ProjectHelper_CompactProject_Операция_сжатия_базы_данных_выполнена_успешно {
            get {
                return ResourceManager.GetString("ProjectHelper_CompactProject_Операция_сжатия_базы_данных_выполнена_успешно", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция сжатия базы данных не произведена.
        /// </summary>
        public static string ProjectHelper_CompactProject_Операция_сжатия_базы_данных_не_произведена {
            get {
                return ResourceManager.GetString("ProjectHelper_CompactProject_Операция_сжатия_базы_данных_не_произведена", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сжатие БД.
        /// </summary>
        public static string ProjectHelper_CompactProject_Сжатие_БД {
            get {
                return ResourceManager.GetString("ProjectHelper_CompactProject_Сжатие_БД", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания проекта {0} в {1}: {2}.
        /// </summary>
        public static string ProjectHelper_CreateNewProject_ {
            get {
                return ResourceManager.GetString("ProjectHelper_CreateNewProject_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string ProjectHelper_CreateNewProject_Ошибка {
            get {
                return ResourceManager.GetString("ProjectHelper_CreateNewProject_Ошибка", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Внимание. смена типа проекта может привести к потере данных. Продолжить?.
        /// </summary>
        public static string ProjectHelper_OpenProject_Внимание__смена_типа_проекта_может_привести_к_потере_данных__Продолжить_ {
            get {
                return ResourceManager.GetString("ProjectHelper_OpenProject_Внимание__смена_типа_проекта_может_привести_к_потере_данных__Продолжить_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно сменить тип проекта с {0} на {1} по причине их несовместимости.
        /// </summary>
        public static string ProjectHelper_OpenProject_Невозможно_сменить_тип_проекта_с__0__на__1__по_причине_их_несовместимости {
            get {
                return ResourceManager.GetString("ProjectHelper_OpenProject_Невозможно_сменить_тип_проекта_с__0__на__1__по_причине_их_несовместимости", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Недопустимая операция.
        /// </summary>
        public static string ProjectHelper_OpenProject_Недопустимая_операция {
            get {
                return ResourceManager.GetString("ProjectHelper_OpenProject_Недопустимая_операция", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        public static string ProjectHelper_OpenProject_Отмена {
            get {
                return ResourceManager.GetString("ProjectHelper_OpenProject_Отмена", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка открытия проекта {0}:.
        /// </summary>
        public static string ProjectHelper_OpenProject_Ошибка_открытия_проекта__0__ {
            get {
                return ResourceManager.GetString("ProjectHelper_OpenProject_Ошибка_открытия_проекта__0__", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка сохранения проекта: {0}.
        /// </summary>
        public static string ProjectHelper_SaveProject_Ошибка_сохранения_проекта___0_ {
            get {
                return ResourceManager.GetString("ProjectHelper_SaveProject_Ошибка_сохранения_проекта___0_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        public static string ProjectVersionConverterService_DoUpdateIfNeed_Да {
            get {
                return ResourceManager.GetString("ProjectVersionConverterService_DoUpdateIfNeed_Да", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string ProjectVersionConverterService_DoUpdateIfNeed_Нет {
            get {
                return ResourceManager.GetString("ProjectVersionConverterService_DoUpdateIfNeed_Нет", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Восстановление умолчаний.
        /// </summary>
        public static string ResetDefaultsWindow_Button_Click_Восстановление_умолчаний {
            get {
                return ResourceManager.GetString("ResetDefaultsWindow_Button_Click_Восстановление_умолчаний", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Восстановление умолчаний произведено неуспешно.
        /// </summary>
        public static string ResetDefaultsWindow_Button_Click_Восстановление_умолчаний_произведено_неуспешно {
            get {
                return ResourceManager.GetString("ResetDefaultsWindow_Button_Click_Восстановление_умолчаний_произведено_неуспешно", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Восстановление умолчаний произведено успешно.
        /// </summary>
        public static string ResetDefaultsWindow_Button_Click_Восстановление_умолчаний_произведено_успешно {
            get {
                return ResourceManager.GetString("ResetDefaultsWindow_Button_Click_Восстановление_умолчаний_произведено_успешно", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Диалог сохранения.
        /// </summary>
        public static string SaveProjectWindow_Init_Диалог_сохранения {
            get {
                return ResourceManager.GetString("SaveProjectWindow_Init_Диалог_сохранения", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрать интервал.
        /// </summary>
        public static string SliderIntervalMenuConverter_Convert_Выбрать_интервал {
            get {
                return ResourceManager.GetString("SliderIntervalMenuConverter_Convert_Выбрать_интервал", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый.
        /// </summary>
        public static string SliderIntervalMenuConverter_Convert_Новый {
            get {
                return ResourceManager.GetString("SliderIntervalMenuConverter_Convert_Новый", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать интервал.
        /// </summary>
        public static string SliderIntervalMenuConverter_Convert_Редактировать_интервал {
            get {
                return ResourceManager.GetString("SliderIntervalMenuConverter_Convert_Редактировать_интервал", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сортировать.
        /// </summary>
        public static string SliderIntervalMenuConverter_Convert_Сортировать {
            get {
                return ResourceManager.GetString("SliderIntervalMenuConverter_Convert_Сортировать", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить интервал.
        /// </summary>
        public static string SliderIntervalMenuConverter_Convert_Удалить_интервал {
            get {
                return ResourceManager.GetString("SliderIntervalMenuConverter_Convert_Удалить_интервал", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на раз.
        /// </summary>
        public static string TransactionAutomation_Automate_раз {
            get {
                return ResourceManager.GetString("TransactionAutomation_Automate_раз", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на нет значения.
        /// </summary>
        public static string ValueConverter_Convert_нет_значения {
            get {
                return ResourceManager.GetString("ValueConverter_Convert_нет_значения", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на История версий.
        /// </summary>
        public static string VersionEditorWindow_Init_История_версий {
            get {
                return ResourceManager.GetString("VersionEditorWindow_Init_История_версий", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Подтверждение.
        /// </summary>
        public static string VersionEditor_OnClearVersionCommand_Подтверждение {
            get {
                return ResourceManager.GetString("VersionEditor_OnClearVersionCommand_Подтверждение", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сменить тип {0} на {1}.
        /// </summary>
        public static string VisualElementEditService_ExecuteCommand_Сменить_тип___0__на__1_ {
            get {
                return ResourceManager.GetString("VisualElementEditService_ExecuteCommand_Сменить_тип___0__на__1_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        public static string YesNoCancelWindow_CancelButtonNameProperty_Отмена {
            get {
                return ResourceManager.GetString("YesNoCancelWindow_CancelButtonNameProperty_Отмена", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string YesNoCancelWindow_NoButtonNameProperty_Нет {
            get {
                return ResourceManager.GetString("YesNoCancelWindow_NoButtonNameProperty_Нет", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        public static string YesNoCancelWindow_YesButtonNameProperty_Да {
            get {
                return ResourceManager.GetString("YesNoCancelWindow_YesButtonNameProperty_Да", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Запомнить выбор.
        /// </summary>
        public static string Запомнить_выбор {
            get {
                return ResourceManager.GetString("Запомнить_выбор", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Перенесение элемента (элементов) путем drag&amp;drop.
        /// </summary>
        public static string Перенесеие_элемента_элементов_путем_drag_drop {
            get {
                return ResourceManager.GetString("Перенесеие_элемента_элементов_путем_drag_drop", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание локального подкрепляющего параметра в дереве для оптимизируемого контрола.
        /// </summary>
        public static string Создание_локального_подкрепляющего_параметра_в_дереве_для_оптимизируемого_контрола {
            get {
                return ResourceManager.GetString("Создание_локального_подкрепляющего_параметра_в_дереве_для_оптимизируемого_контрола", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Перетаскивание переменных в условие: {0}.
        /// </summary>
        public static string DragVarHelper_STDesigner_Drop_Перетаскивание_переменных_в_условие___0_ {
            get {
                return ResourceManager.GetString("DragVarHelper_STDesigner_Drop_Перетаскивание_переменных_в_условие___0_", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Стартовая страница.
        /// </summary>
        public static string ProjectStartPage_ToString_Стартовая_страница {
            get {
                return ResourceManager.GetString("ProjectStartPage_ToString_Стартовая_страница", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка экземпляра.
        /// </summary>
        public static string XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Вставка_экземпляра {
            get {
                return ResourceManager.GetString("XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Вставка_экземпляра", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отношение к промежуточному элементу.
        /// </summary>
        public static string XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Отношение_к_промежуточному_элементу {
            get {
                return ResourceManager.GetString("XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Отношение_к_промежуточному_элементу", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отношение к шаблону.
        /// </summary>
        public static string XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Отношение_к_шаблону {
            get {
                return ResourceManager.GetString("XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Отношение_к_шаблону", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка свойства.
        /// </summary>
        public static string XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Проверка_свойства {
            get {
                return ResourceManager.GetString("XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Проверка_свойства", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Промежуточный элемент.
        /// </summary>
        public static string XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Промежуточный_элемент {
            get {
                return ResourceManager.GetString("XmlConfigStoreLoader_InsertItemsManagementMultiCondition_Промежуточный_элемент", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Открытие конфигурации.
        /// </summary>
        public static string XmlConfigStoreLoader_LoadProject_Открытие_конфигурации {
            get {
                return ResourceManager.GetString("XmlConfigStoreLoader_LoadProject_Открытие_конфигурации", resourceCulture);
            }
        }

    }
}
