namespace AlvaVio.Framework.Core.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlvaVio.Framework.Core.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Параметры.
        /// </summary>
        public static string __Параметры {
            get {
                return ResourceManager.GetString("__Параметры", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на События.
        /// </summary>
        public static string __События {
            get {
                return ResourceManager.GetString("__События", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка сохранения действия.
        /// </summary>
        public static string ActionManager_CommitTransaction_Ошибка_сохранения_действия {
            get {
                return ResourceManager.GetString("ActionManager_CommitTransaction_Ошибка_сохранения_действия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на И.
        /// </summary>
        public static string AND {
            get {
                return ResourceManager.GetString("AND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на И не.
        /// </summary>
        public static string ANDNOT {
            get {
                return ResourceManager.GetString("ANDNOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0:c} не доступен при работе в ClickOnceClient или OWA.
        /// </summary>
        public static string AskUseOwnClient {
            get {
                return ResourceManager.GetString("AskUseOwnClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обнаружена циклическая связь при получении начального значения для &apos;{0}&apos;.
        /// </summary>
        public static string BaseCachedFormService_InternalWriteInitialValue_Обнаружена_циклическая_связь_при_получении_начального_значения_для__0_ {
            get {
                return ResourceManager.GetString("BaseCachedFormService_InternalWriteInitialValue_Обнаружена_циклическая_связь_при_получении_нач" +
                        "ального_значения_для__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  (бета) {0}.
        /// </summary>
        public static string Beta_end {
            get {
                return ResourceManager.GetString("Beta_end", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка из буфера копии &apos;{0}&apos;.
        /// </summary>
        public static string ClipboardAction_ClipboardAction_Вставка_из_буфера_копии__0_ {
            get {
                return ResourceManager.GetString("ClipboardAction_ClipboardAction_Вставка_из_буфера_копии__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Копирование в буфер &apos;{0}&apos;.
        /// </summary>
        public static string ClipboardAction_ClipboardAction_Копирование_в_буфер__0_ {
            get {
                return ResourceManager.GetString("ClipboardAction_ClipboardAction_Копирование_в_буфер__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление через буфер &apos;{0}&apos;.
        /// </summary>
        public static string ClipboardAction_ClipboardAction_Удаление_через_буфер__0_ {
            get {
                return ResourceManager.GetString("ClipboardAction_ClipboardAction_Удаление_через_буфер__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставить &apos;{0}&apos; из буфера в &apos;{1}&apos;.
        /// </summary>
        public static string ClipboardService_PasteFromClipboard_Вставить___0___из_буфера_в___1__ {
            get {
                return ResourceManager.GetString("ClipboardService_PasteFromClipboard_Вставить___0___из_буфера_в___1__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка из буфера.
        /// </summary>
        public static string ClipboardService_PasteFromClipboard_Вставка_из_буфера {
            get {
                return ResourceManager.GetString("ClipboardService_PasteFromClipboard_Вставка_из_буфера", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Равно.
        /// </summary>
        public static string CompareLogic_Equal_ {
            get {
                return ResourceManager.GetString("CompareLogic_Equal_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меньше.
        /// </summary>
        public static string CompareLogic_Less__ {
            get {
                return ResourceManager.GetString("CompareLogic_Less__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Меньше или равно.
        /// </summary>
        public static string CompareLogic_LessEqual_ {
            get {
                return ResourceManager.GetString("CompareLogic_LessEqual_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Больше.
        /// </summary>
        public static string CompareLogic_More__ {
            get {
                return ResourceManager.GetString("CompareLogic_More__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Больше или равно.
        /// </summary>
        public static string CompareLogic_MoreEqual_ {
            get {
                return ResourceManager.GetString("CompareLogic_MoreEqual_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не равно.
        /// </summary>
        public static string CompareLogic_NotEqual_ {
            get {
                return ResourceManager.GetString("CompareLogic_NotEqual_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свойство .
        /// </summary>
        public static string CompileError_GetFullDescription_ {
            get {
                return ResourceManager.GetString("CompileError_GetFullDescription_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string CompileError_GetFullDescription_Err {
            get {
                return ResourceManager.GetString("CompileError_GetFullDescription_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Содержит.
        /// </summary>
        public static string Contains {
            get {
                return ResourceManager.GetString("Contains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить выбранное.
        /// </summary>
        public static string ControllerConfigUIWindow2_Добавить_выбранное {
            get {
                return ResourceManager.GetString("ControllerConfigUIWindow2_Добавить_выбранное", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Not translated.
        /// </summary>
        public static string controls_StiLightTextBlock_Text {
            get {
                return ResourceManager.GetString("controls:StiLightTextBlock.Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка создания подписки.
        /// </summary>
        public static string CreateSubscribeCommand_ProcessResult_Ошибка_создания_подписки {
            get {
                return ResourceManager.GetString("CreateSubscribeCommand_ProcessResult_Ошибка_создания_подписки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cвязанные.
        /// </summary>
        public static string Cвязанные {
            get {
                return ResourceManager.GetString("Cвязанные", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Comment.
        /// </summary>
        public static string DataGridTemplateColumn_Comment {
            get {
                return ResourceManager.GetString("DataGridTemplateColumn.Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Header.
        /// </summary>
        public static string DataGridTemplateColumn_Header {
            get {
                return ResourceManager.GetString("DataGridTemplateColumn.Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выражение.
        /// </summary>
        public static string EqualsExpressionCondition_GetName_Выражение {
            get {
                return ResourceManager.GetString("EqualsExpressionCondition_GetName_Выражение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        public static string EqualsNameCondition_GetName_Имя {
            get {
                return ResourceManager.GetString("EqualsNameCondition_GetName_Имя", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свойство.
        /// </summary>
        public static string EqualsPropertyCondition_GetName_Свойство {
            get {
                return ResourceManager.GetString("EqualsPropertyCondition_GetName_Свойство", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Программное имя.
        /// </summary>
        public static string EqualsRefNameCondition_GetName_Программное_имя {
            get {
                return ResourceManager.GetString("EqualsRefNameCondition_GetName_Программное_имя", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метка.
        /// </summary>
        public static string EqualsTagCondition_GetName_Метка {
            get {
                return ResourceManager.GetString("EqualsTagCondition_GetName_Метка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип элемента.
        /// </summary>
        public static string EqualsTypeCondition_GetName_Тип_элемента {
            get {
                return ResourceManager.GetString("EqualsTypeCondition_GetName_Тип_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтр.
        /// </summary>
        public static string Filter_GetName_Фильтр {
            get {
                return ResourceManager.GetString("Filter_GetName_Фильтр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтр.
        /// </summary>
        public static string FilterCondition_GetName_Фильтр {
            get {
                return ResourceManager.GetString("FilterCondition_GetName_Фильтр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указано слишком длинное имя проекта
        ///: {0}.
        /// </summary>
        public static string FirebirdStoreService_CheckProjectNameValid_Указано_слишком_длинное_имя_проекта____0_ {
            get {
                return ResourceManager.GetString("FirebirdStoreService_CheckProjectNameValid_Указано_слишком_длинное_имя_проекта____0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отношение.
        /// </summary>
        public static string HasLinkTypeCondition_GetName_Отношение {
            get {
                return ResourceManager.GetString("HasLinkTypeCondition_GetName_Отношение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставить унаследованный элемент.
        /// </summary>
        public static string InsertInheritorTrigger_GetCommandDisplayName_Вставить_унаследованный_элемент {
            get {
                return ResourceManager.GetString("InsertInheritorTrigger_GetCommandDisplayName_Вставить_унаследованный_элемент", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя элемента &quot;{0}&quot; не должно содержать символа  &quot;!&quot; .
        /// </summary>
        public static string ItemInstance_DisplayName_Имя_элемента___0___не_должно_содержать_символа__ {
            get {
                return ResourceManager.GetString("ItemInstance_DisplayName_Имя_элемента___0___не_должно_содержать_символа__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переименовать &apos;{0}&apos; в &apos;{1}&apos;.
        /// </summary>
        public static string ItemInstance_DisplayName_Переименовать___0___в___1__ {
            get {
                return ResourceManager.GetString("ItemInstance_DisplayName_Переименовать___0___в___1__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служебные.
        /// </summary>
        public static string ItemPropertiesSetPropertiesObject_GetProperties_Служебные {
            get {
                return ResourceManager.GetString("ItemPropertiesSetPropertiesObject_GetProperties_Служебные", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление &apos;{0}&apos;.
        /// </summary>
        public static string ItemRemovedAction_ItemRemovedAction_Удаление__0_ {
            get {
                return ResourceManager.GetString("ItemRemovedAction_ItemRemovedAction_Удаление__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление &apos;{0}&apos; из &apos;{1}&apos;.
        /// </summary>
        public static string ItemRemovedAction_ItemRemovedAction_Удаление__0____1__ {
            get {
                return ResourceManager.GetString("ItemRemovedAction_ItemRemovedAction_Удаление__0____1__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка.
        /// </summary>
        public static string ItemsManagementConfig_AddGroupItem_Папка {
            get {
                return ResourceManager.GetString("ItemsManagementConfig_AddGroupItem_Папка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление.
        /// </summary>
        public static string ItemsManagementService_Delete_Удаление_ {
            get {
                return ResourceManager.GetString("ItemsManagementService_Delete_Удаление_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка с преобразованием.
        /// </summary>
        public static string ItemsManagementService_ExecuteCommand_Вставка_с_преобразованием {
            get {
                return ResourceManager.GetString("ItemsManagementService_ExecuteCommand_Вставка_с_преобразованием", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка экземпляра.
        /// </summary>
        public static string ItemsManagementService_ExecuteCommand_Вставка_экземпляра {
            get {
                return ResourceManager.GetString("ItemsManagementService_ExecuteCommand_Вставка_экземпляра", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Копировать экземпляр.
        /// </summary>
        public static string ItemsManagementService_ExecuteCommand_Копировать_экземпляр {
            get {
                return ResourceManager.GetString("ItemsManagementService_ExecuteCommand_Копировать_экземпляр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить.
        /// </summary>
        public static string ItemsManagementService_ExecuteCommand_Переместить {
            get {
                return ResourceManager.GetString("ItemsManagementService_ExecuteCommand_Переместить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перемещение.
        /// </summary>
        public static string ItemsManagementService_ExecuteCommand_Перемещение {
            get {
                return ResourceManager.GetString("ItemsManagementService_ExecuteCommand_Перемещение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка элемента.
        /// </summary>
        public static string ItemsManagementService_InsertChild_Вставка_элемента {
            get {
                return ResourceManager.GetString("ItemsManagementService_InsertChild_Вставка_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить.
        /// </summary>
        public static string ItemsManagementService_InsertChild_Добавить_ {
            get {
                return ResourceManager.GetString("ItemsManagementService_InsertChild_Добавить_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка.
        /// </summary>
        public static string ItemsManagementService_InsertCopy_Вставка_ {
            get {
                return ResourceManager.GetString("ItemsManagementService_InsertCopy_Вставка_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Копирование элементов.
        /// </summary>
        public static string ItemsManagementService_InsertCopy_Копирование_элементов {
            get {
                return ResourceManager.GetString("ItemsManagementService_InsertCopy_Копирование_элементов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставить &quot;{0}&quot; в &quot;{1}&quot;.
        /// </summary>
        public static string ItemsManagementService_InsertInheritedCopy_Вставить__0__в__1_ {
            get {
                return ResourceManager.GetString("ItemsManagementService_InsertInheritedCopy_Вставить__0__в__1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наследование не поддерживается для .
        /// </summary>
        public static string ItemsManagementService_InsertInheritedCopy_Наследование_не_поддерживается_для_ {
            get {
                return ResourceManager.GetString("ItemsManagementService_InsertInheritedCopy_Наследование_не_поддерживается_для_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Помещение &apos;{0}&apos; в библиотеку &apos;{1}&apos;.
        /// </summary>
        public static string LibraryManagementService_MoveToLibrary_Помещение__0__в_библиотеку__1_ {
            get {
                return ResourceManager.GetString("LibraryManagementService_MoveToLibrary_Помещение__0__в_библиотеку__1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Библиотека &quot;{0}&quot; содержит несохраненные изменения. Сохранить ее?.
        /// </summary>
        public static string LibraryReferenceService_SaveLibraryChanges_Ask {
            get {
                return ResourceManager.GetString("LibraryReferenceService_SaveLibraryChanges_Ask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заменить библиотеку в фиксированном проекте .
        /// </summary>
        public static string LibraryReferenceService_SaveLibraryChanges_OverwriteOther {
            get {
                return ResourceManager.GetString("LibraryReferenceService_SaveLibraryChanges_OverwriteOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не сохранять.
        /// </summary>
        public static string LibraryReferenceService_SaveLibraryChanges_Не_сохранять {
            get {
                return ResourceManager.GetString("LibraryReferenceService_SaveLibraryChanges_Не_сохранять", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить библиотеку .
        /// </summary>
        public static string LibraryReferenceService_SaveLibraryChanges_Сохранить_библиотеку {
            get {
                return ResourceManager.GetString("LibraryReferenceService_SaveLibraryChanges_Сохранить_библиотеку", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление элемента библиотеки &apos;{0}&apos;.
        /// </summary>
        public static string LibraryReferenceService_SaveLibraryChanges_Удаление_элемента_библиотеки__0_ {
            get {
                return ResourceManager.GetString("LibraryReferenceService_SaveLibraryChanges_Удаление_элемента_библиотеки__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обратное.
        /// </summary>
        public static string LinkDirection_Backward_Обратное {
            get {
                return ResourceManager.GetString("LinkDirection_Backward_Обратное", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прямое.
        /// </summary>
        public static string LinkDirection_Forward_Прямое {
            get {
                return ResourceManager.GetString("LinkDirection_Forward_Прямое", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отношения.
        /// </summary>
        public static string LinkGroupPropertyDescriptor_LinkGroupPropertyDescriptor_Отношения {
            get {
                return ResourceManager.GetString("LinkGroupPropertyDescriptor_LinkGroupPropertyDescriptor_Отношения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отношения.
        /// </summary>
        public static string LinkPropertyDescriptor_LinkPropertyDescriptor_Отношения {
            get {
                return ResourceManager.GetString("LinkPropertyDescriptor_LinkPropertyDescriptor_Отношения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установка отношения.
        /// </summary>
        public static string LinksManagementService_SetLink_Установка_отношения {
            get {
                return ResourceManager.GetString("LinksManagementService_SetLink_Установка_отношения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на запрос всех элементов библиотеки.
        /// </summary>
        public static string LongOperation_TickText_запрос_всех_элементов_библиотеки {
            get {
                return ResourceManager.GetString("LongOperation_TickText_запрос_всех_элементов_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на запрос всех элементов проекта.
        /// </summary>
        public static string LongOperation_TickText_запрос_всех_элементов_проекта {
            get {
                return ResourceManager.GetString("LongOperation_TickText_запрос_всех_элементов_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на изменение свойств.
        /// </summary>
        public static string LongOperation_TickText_изменение_свойств {
            get {
                return ResourceManager.GetString("LongOperation_TickText_изменение_свойств", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на коммит операции.
        /// </summary>
        public static string LongOperation_TickText_коммит_операции {
            get {
                return ResourceManager.GetString("LongOperation_TickText_коммит_операции", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на открытие библиотеки.
        /// </summary>
        public static string LongOperation_TickText_открытие_библиотеки {
            get {
                return ResourceManager.GetString("LongOperation_TickText_открытие_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на проход по дереву элементов.
        /// </summary>
        public static string LongOperation_TickText_проход_по_дереву_элементов {
            get {
                return ResourceManager.GetString("LongOperation_TickText_проход_по_дереву_элементов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на синхронизация отношений.
        /// </summary>
        public static string LongOperation_TickText_синхронизация_отношений {
            get {
                return ResourceManager.GetString("LongOperation_TickText_синхронизация_отношений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на создание или сохранение библиотеки.
        /// </summary>
        public static string LongOperation_TickText_Создание_или_Сохранение_библиотеки {
            get {
                return ResourceManager.GetString("LongOperation_TickText_Создание_или_Сохранение_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на сохранение.
        /// </summary>
        public static string LongOperation_TickText_Сохранение {
            get {
                return ResourceManager.GetString("LongOperation_TickText_Сохранение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включение полного дампа процесса.
        /// </summary>
        public static string LongOperation_Включение_полного_дампа_процесса {
            get {
                return ResourceManager.GetString("LongOperation_Включение_полного_дампа_процесса", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на включение текущего проекта.
        /// </summary>
        public static string LongOperation_включение_текущего_проекта {
            get {
                return ResourceManager.GetString("LongOperation_включение_текущего_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на вставка элементов.
        /// </summary>
        public static string LongOperation_вставка_элементов {
            get {
                return ResourceManager.GetString("LongOperation_вставка_элементов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на выполнение снимка экрана.
        /// </summary>
        public static string LongOperation_выполнение_снимка_экрана {
            get {
                return ResourceManager.GetString("LongOperation_выполнение_снимка_экрана", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавление связи.
        /// </summary>
        public static string LongOperation_Добавление_связи {
            get {
                return ResourceManager.GetString("LongOperation_Добавление_связи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Завершение операции.
        /// </summary>
        public static string LongOperation_Завершение_операции {
            get {
                return ResourceManager.GetString("LongOperation_Завершение_операции", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Копирование логов.
        /// </summary>
        public static string LongOperation_Копирование_логов {
            get {
                return ResourceManager.GetString("LongOperation_Копирование_логов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на отправка в службу поддержки.
        /// </summary>
        public static string LongOperation_отправка_в_службу_поддержки {
            get {
                return ResourceManager.GetString("LongOperation_отправка_в_службу_поддержки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание zip файла.
        /// </summary>
        public static string LongOperation_Создание_zip_файла {
            get {
                return ResourceManager.GetString("LongOperation_Создание_zip_файла", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Формирование имени.
        /// </summary>
        public static string LongOperation_Формирование_имени {
            get {
                return ResourceManager.GetString("LongOperation_Формирование_имени", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на AllItemInstance.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_AllItemInstance {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_AllItemInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Страничная память.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_Cтраничная_память {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_Cтраничная_память", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ItemInstance.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_ItemInstance {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_ItemInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PropertyInstance.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_PropertyInstance {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_PropertyInstance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на StoresInstances.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_StoresInstances {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_StoresInstances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на VisualInstances.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_VisualInstances {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_VisualInstances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Виртуальная память.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_Виртуальная_память {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_Виртуальная_память", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нестраничная память.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_Нестраничная_память {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_Нестраничная_память", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приватная память.
        /// </summary>
        public static string MemoryService_ActionManager_NotifyActionEvent_Приватная_память {
            get {
                return ResourceManager.GetString("MemoryService_ActionManager_NotifyActionEvent_Приватная_память", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Утечки в AllInstances при диспозинге проекта, подробности в логе .
        /// </summary>
        public static string MemoryService_CheckLeaks_Утечки_в_AllInstances_при_диспозинге_проекта__подробности_в_логе {
            get {
                return ResourceManager.GetString("MemoryService_CheckLeaks_Утечки_в_AllInstances_при_диспозинге_проекта__подробности_в_логе", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Утечки в AllServices при диспозинге проекта, подробности в логе .
        /// </summary>
        public static string MemoryService_CheckLeaks_Утечки_в_AllServices_при_диспозинге_проекта__подробности_в_логе {
            get {
                return ResourceManager.GetString("MemoryService_CheckLeaks_Утечки_в_AllServices_при_диспозинге_проекта__подробности_в_логе", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Утечки в Filters при диспозинге проекта, подробности в логе .
        /// </summary>
        public static string MemoryService_CheckLeaks_Утечки_в_Filters_при_диспозинге_проекта__подробности_в_логе {
            get {
                return ResourceManager.GetString("MemoryService_CheckLeaks_Утечки_в_Filters_при_диспозинге_проекта__подробности_в_логе", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Утечки в ItemInstances при диспозинге проекта, подробности в логе .
        /// </summary>
        public static string MemoryService_CheckLeaks_Утечки_в_ItemInstances_при_диспозинге_проекта__подробности_в_логе {
            get {
                return ResourceManager.GetString("MemoryService_CheckLeaks_Утечки_в_ItemInstances_при_диспозинге_проекта__подробности_в_логе", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Утечки в StoreInstances при диспозинге проекта, подробности в логе .
        /// </summary>
        public static string MemoryService_CheckLeaks_Утечки_в_StoreInstances_при_диспозинге_проекта__подробности_в_логе {
            get {
                return ResourceManager.GetString("MemoryService_CheckLeaks_Утечки_в_StoreInstances_при_диспозинге_проекта__подробности_в_логе", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Утечки в VisualInstances при диспозинге проекта, подробности в логе .
        /// </summary>
        public static string MemoryService_CheckLeaks_Утечки_в_VisualInstances_при_диспозинге_проекта__подробности_в_логе {
            get {
                return ResourceManager.GetString("MemoryService_CheckLeaks_Утечки_в_VisualInstances_при_диспозинге_проекта__подробности_в_логе", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string MessageType_Error_Ошибка {
            get {
                return ResourceManager.GetString("MessageType_Error_Ошибка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Системное.
        /// </summary>
        public static string MessageType_System_Системное {
            get {
                return ResourceManager.GetString("MessageType_System_Системное", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предупреждение.
        /// </summary>
        public static string MessageType_Warning_Предупреждение {
            get {
                return ResourceManager.GetString("MessageType_Warning_Предупреждение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставить перемещением.
        /// </summary>
        public static string MoveTrigger_GetCommandDisplayName_Вставить_перемещением {
            get {
                return ResourceManager.GetString("MoveTrigger_GetCommandDisplayName_Вставить_перемещением", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Мульти условие.
        /// </summary>
        public static string MultiCondition_GetName_Мульти_условие {
            get {
                return ResourceManager.GetString("MultiCondition_GetName_Мульти_условие", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Условие не найдено.
        /// </summary>
        public static string MultiCondition_v_TypeChanged_Условие_не_найдено {
            get {
                return ResourceManager.GetString("MultiCondition_v_TypeChanged_Условие_не_найдено", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставка из буфера.
        /// </summary>
        public static string NotifyProjectChangeAction_ClipboardPaste {
            get {
                return ResourceManager.GetString("NotifyProjectChangeAction_ClipboardPaste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Элемент добавлен.
        /// </summary>
        public static string NotifyProjectChangeAction_ItemAdded_Элемент_добавлен {
            get {
                return ResourceManager.GetString("NotifyProjectChangeAction_ItemAdded_Элемент_добавлен", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменено свойство элемента.
        /// </summary>
        public static string NotifyProjectChangeAction_ItemPropertyChanged_Изменено_свойство_элемента {
            get {
                return ResourceManager.GetString("NotifyProjectChangeAction_ItemPropertyChanged_Изменено_свойство_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Элемент удален.
        /// </summary>
        public static string NotifyProjectChangeAction_ItemRemoved_Элемент_удален {
            get {
                return ResourceManager.GetString("NotifyProjectChangeAction_ItemRemoved_Элемент_удален", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменен тип элемента.
        /// </summary>
        public static string NotifyProjectChangeAction_ItemTypeChanged_Изменен_тип_элемента {
            get {
                return ResourceManager.GetString("NotifyProjectChangeAction_ItemTypeChanged_Изменен_тип_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установлено отношение.
        /// </summary>
        public static string NotifyProjectChangeAction_LinkAdded_Установлено_отношение {
            get {
                return ResourceManager.GetString("NotifyProjectChangeAction_LinkAdded_Установлено_отношение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разорвано отношение.
        /// </summary>
        public static string NotifyProjectChangeAction_LinkRemoved_Разорвано_отношение {
            get {
                return ResourceManager.GetString("NotifyProjectChangeAction_LinkRemoved_Разорвано_отношение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Или.
        /// </summary>
        public static string OR {
            get {
                return ResourceManager.GetString("OR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Или не.
        /// </summary>
        public static string ORNOT {
            get {
                return ResourceManager.GetString("ORNOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Хранилище.
        /// </summary>
        public static string ProjectEditorSettings_DefaultStore_Хранилище {
            get {
                return ResourceManager.GetString("ProjectEditorSettings_DefaultStore_Хранилище", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно открыть проект, так как его файл заблокирован. Если вы уверены в том что проект не открыт нажмите повторить и файл будет разблокирован.
        ///
        ///Файл:{0}.
        /// </summary>
        public static string ProjectHelper_OpenProject_Невозможно_открыть_проект__так_как_его_файл_заблокирован {
            get {
                return ResourceManager.GetString("ProjectHelper_OpenProject_Невозможно_открыть_проект__так_как_его_файл_заблокирован", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация не определена.
        /// </summary>
        public static string ProjectInfo_ProjectConfiguration_не_определена {
            get {
                return ResourceManager.GetString("ProjectInfo_ProjectConfiguration_не_определена", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на TypeName не определен .
        /// </summary>
        public static string ProjectInfo_TypeName_не_определен {
            get {
                return ResourceManager.GetString("ProjectInfo_TypeName_не_определен", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инициализация проекта.
        /// </summary>
        public static string ProjectInstance_OnProjectCreated_Инициализация_проекта {
            get {
                return ResourceManager.GetString("ProjectInstance_OnProjectCreated_Инициализация_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не подключено хранилище проекта .
        /// </summary>
        public static string ProjectInstance_StoreProjectService_Не_подключено_хранилище_проекта {
            get {
                return ResourceManager.GetString("ProjectInstance_StoreProjectService_Не_подключено_хранилище_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Корректировка проекта.
        /// </summary>
        public static string ProjectManagementService_CheckProject_Корректировка_проекта {
            get {
                return ResourceManager.GetString("ProjectManagementService_CheckProject_Корректировка_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление &apos;{0}&apos; из &apos;{1}&apos;, так как &apos;{2}&apos; отсутствует в конфигурации проекта.
        /// </summary>
        public static string ProjectManagementService_CheckProject_Удаление_элемента_загруженной_связи__0____1____2_ {
            get {
                return ResourceManager.GetString("ProjectManagementService_CheckProject_Удаление_элемента_загруженной_связи__0____1____2_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на без загрузки конфигурации.
        /// </summary>
        public static string ProjectManagerService_ConnectModes_без_загрузки_конфигурации {
            get {
                return ResourceManager.GetString("ProjectManagerService_ConnectModes_без_загрузки_конфигурации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на с загрузкой конфигурации.
        /// </summary>
        public static string ProjectManagerService_ConnectModes_с_загрузкой_конфигурации {
            get {
                return ResourceManager.GetString("ProjectManagerService_ConnectModes_с_загрузкой_конфигурации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация проекта загружена. Есть предупреждения. Подробности на закладке Панели кнопок &quot;Управление&quot;.
        /// </summary>
        public static string ProjectManagerService_ExecuteCommand_Конфигурация_проекта_загружена__Есть_предупреждения__Подробности_на_закладке_Панели_кнопок__Управление_ {
            get {
                return ResourceManager.GetString("ProjectManagerService_ExecuteCommand_Конфигурация_проекта_загружена__Есть_предупреждения__Подроб" +
                        "ности_на_закладке_Панели_кнопок__Управление_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация проекта не загружена, так как содержит ошибки . Подробности на закладке Панели кнопок &quot;Управление&quot;.
        /// </summary>
        public static string ProjectManagerService_ExecuteCommand_Конфигурация_проекта_не_загружена__так_как_содержит_ошибки__Подробности_на_закладке_Панели_кнопок__Управление_ {
            get {
                return ResourceManager.GetString("ProjectManagerService_ExecuteCommand_Конфигурация_проекта_не_загружена__так_как_содержит_ошибки_" +
                        "_Подробности_на_закладке_Панели_кнопок__Управление_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурация проекта содержит ошибки .
        /// </summary>
        public static string ProjectManagerService_ExecuteCommand_Конфигурация_проекта_содержит_ошибки__Подробности_на_закладке_Панели_кнопок__Управление_ {
            get {
                return ResourceManager.GetString("ProjectManagerService_ExecuteCommand_Конфигурация_проекта_содержит_ошибки__Подробности_на_заклад" +
                        "ке_Панели_кнопок__Управление_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибок нет , Конфигурация проекта корректна .
        /// </summary>
        public static string ProjectManagerService_ExecuteCommand_Ошибок_нет__Конфигурация_проекта_корректна {
            get {
                return ResourceManager.GetString("ProjectManagerService_ExecuteCommand_Ошибок_нет__Конфигурация_проекта_корректна", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибок нет , Конфигурация проекта корректна . Есть предупреждения. Подробности на закладке Панели кнопок &quot;Управление&quot;.
        /// </summary>
        public static string ProjectManagerService_ExecuteCommand_Ошибок_нет__Конфигурация_проекта_корректна__Есть_предупреждения__Подробности_на_закладке_Панели_кнопок__Управление_ {
            get {
                return ResourceManager.GetString("ProjectManagerService_ExecuteCommand_Ошибок_нет__Конфигурация_проекта_корректна__Есть_предупрежд" +
                        "ения__Подробности_на_закладке_Панели_кнопок__Управление_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предупреждение.
        /// </summary>
        public static string ProjectManagerService_ExecuteCommand_Предупреждение {
            get {
                return ResourceManager.GetString("ProjectManagerService_ExecuteCommand_Предупреждение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сообщение.
        /// </summary>
        public static string ProjectManagerService_ExecuteCommand_Сообщение {
            get {
                return ResourceManager.GetString("ProjectManagerService_ExecuteCommand_Сообщение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить оптимизированную конфигурацию.
        /// </summary>
        public static string ProjectManagerService_LoadModes_Загрузить_оптимизированную_конфигурацию {
            get {
                return ResourceManager.GetString("ProjectManagerService_LoadModes_Загрузить_оптимизированную_конфигурацию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить отладочную конфигурацию.
        /// </summary>
        public static string ProjectManagerService_LoadModes_Загрузить_отладочную_конфигурацию {
            get {
                return ResourceManager.GetString("ProjectManagerService_LoadModes_Загрузить_отладочную_конфигурацию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ниже перечислены модули, хранимые в бд, которые требуется обновить &quot;{0}&quot;.
        ///
        ///Обновить модули автоматически.
        /// </summary>
        public static string ProjectVersionConverterService_DoUpdateIfNeed_ {
            get {
                return ResourceManager.GetString("ProjectVersionConverterService_DoUpdateIfNeed_", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Свойство только для чтения.
        /// </summary>
        public static string PropertyReadonlyCondition_GetName {
            get {
                return ResourceManager.GetString("PropertyReadonlyCondition_GetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По высоте.
        /// </summary>
        public static string ProportionTypes_Height_По_высоте {
            get {
                return ResourceManager.GetString("ProportionTypes_Height_По_высоте", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По максимальной стороне.
        /// </summary>
        public static string ProportionTypes_Max_По_максимальной_стороне {
            get {
                return ResourceManager.GetString("ProportionTypes_Max_По_максимальной_стороне", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По минимальной стороне.
        /// </summary>
        public static string ProportionTypes_Min_По_минимальной_стороне {
            get {
                return ResourceManager.GetString("ProportionTypes_Min_По_минимальной_стороне", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string ProportionTypes_No_Нет {
            get {
                return ResourceManager.GetString("ProportionTypes_No_Нет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По ширине.
        /// </summary>
        public static string ProportionTypes_Width_По_ширине {
            get {
                return ResourceManager.GetString("ProportionTypes_Width_По_ширине", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранение &apos;{0}&apos;.
        /// </summary>
        public static string ReportHlp_Save_Сохранение__0_ {
            get {
                return ResourceManager.GetString("ReportHlp_Save_Сохранение__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Чтение.
        /// </summary>
        public static string RWAccessTypes_Read_Чтение {
            get {
                return ResourceManager.GetString("RWAccessTypes_Read_Чтение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Чтение/Запись.
        /// </summary>
        public static string RWAccessTypes_ReadWrite_Чтение_Запись {
            get {
                return ResourceManager.GetString("RWAccessTypes_ReadWrite_Чтение_Запись", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запись.
        /// </summary>
        public static string RWAccessTypes_Write_Запись {
            get {
                return ResourceManager.GetString("RWAccessTypes_Write_Запись", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на элемент.
        /// </summary>
        public static string SelectionService_GetElementText_элемент {
            get {
                return ResourceManager.GetString("SelectionService_GetElementText_элемент", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на элемента.
        /// </summary>
        public static string SelectionService_GetElementText_элемента {
            get {
                return ResourceManager.GetString("SelectionService_GetElementText_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на элементов.
        /// </summary>
        public static string SelectionService_GetElementText_элементов {
            get {
                return ResourceManager.GetString("SelectionService_GetElementText_элементов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет выделения.
        /// </summary>
        public static string SelectionService_UpdateSelectionName_Нет_выделения {
            get {
                return ResourceManager.GetString("SelectionService_UpdateSelectionName_Нет_выделения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ни один элемент не выделен.
        /// </summary>
        public static string SelectionService_UpdateSelectionName_Ни_один_элемент_не_выделен {
            get {
                return ResourceManager.GetString("SelectionService_UpdateSelectionName_Ни_один_элемент_не_выделен", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Индивидуальное.
        /// </summary>
        public static string ShareType_Common_Индивидуальное {
            get {
                return ResourceManager.GetString("ShareType_Common_Индивидуальное", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Совместное.
        /// </summary>
        public static string ShareType_Common_Совместное {
            get {
                return ResourceManager.GetString("ShareType_Common_Совместное", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Библиотеки.
        /// </summary>
        public static string StoreProj_DisplayName_Библиотеки {
            get {
                return ResourceManager.GetString("StoreProj_DisplayName_Библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проекты.
        /// </summary>
        public static string StoreProj_DisplayName_Проекты {
            get {
                return ResourceManager.GetString("StoreProj_DisplayName_Проекты", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Системные библиотеки.
        /// </summary>
        public static string StoreProj_DisplayName_Системные_библиотеки {
            get {
                return ResourceManager.GetString("StoreProj_DisplayName_Системные_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Учебные.
        /// </summary>
        public static string StoreProj_DisplayName_Учебные {
            get {
                return ResourceManager.GetString("StoreProj_DisplayName_Учебные", resourceCulture);
            }
        }
        
        public static string StoreService_CheckProjectNameValid_ {
            get {
                return ResourceManager.GetString("StoreService_CheckProjectNameValid_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка системы .
        /// </summary>
        public static string SystemMessage_GetFullDescription_ {
            get {
                return ResourceManager.GetString("SystemMessage_GetFullDescription_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  {2}
        ///        ==== {0}
        ///
        ///     ==== Источник {1}
        ///
        ///     ==== Детали {3}.
        /// </summary>
        public static string SystemMessage_GetFullDescription__2____0_______Источник___1_______Детали___3_ {
            get {
                return ResourceManager.GetString("SystemMessage_GetFullDescription__2____0_______Источник___1_______Детали___3_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внешний вид.
        /// </summary>
        public static string ThemePropertyDescriptor_CreateAttributes_Внешний_вид {
            get {
                return ResourceManager.GetString("ThemePropertyDescriptor_CreateAttributes_Внешний_вид", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тема.
        /// </summary>
        public static string ThemePropertyDescriptor_ThemePropertyDescriptor_Тема {
            get {
                return ResourceManager.GetString("ThemePropertyDescriptor_ThemePropertyDescriptor_Тема", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Элемент.
        /// </summary>
        public static string TypeKind_Item_Элемент {
            get {
                return ResourceManager.GetString("TypeKind_Item_Элемент", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь.
        /// </summary>
        public static string TypeKind_Link_Связь {
            get {
                return ResourceManager.GetString("TypeKind_Link_Связь", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект.
        /// </summary>
        public static string TypeKind_Project_Проект {
            get {
                return ResourceManager.GetString("TypeKind_Project_Проект", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаблон проекта.
        /// </summary>
        public static string TypeKind_ProjectTemplate_Шаблон_проекта {
            get {
                return ResourceManager.GetString("TypeKind_ProjectTemplate_Шаблон_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свойство.
        /// </summary>
        public static string TypeKind_Property_Свойство {
            get {
                return ResourceManager.GetString("TypeKind_Property_Свойство", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Хранилище.
        /// </summary>
        public static string TypeKind_Store_Хранилище {
            get {
                return ResourceManager.GetString("TypeKind_Store_Хранилище", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Визуальный элемент.
        /// </summary>
        public static string TypeKind_Visual_Визуальный_элемент {
            get {
                return ResourceManager.GetString("TypeKind_Visual_Визуальный_элемент", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден тип &apos;{0}&apos;
        ///{1}.
        /// </summary>
        public static string TypesManager_GetType_Не_найден_тип___0______1_ {
            get {
                return ResourceManager.GetString("TypesManager_GetType_Не_найден_тип___0______1_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на инкапсуляция.
        /// </summary>
        public static string ViewService_Incapsulate_ {
            get {
                return ResourceManager.GetString("ViewService_Incapsulate_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на нет значения.
        /// </summary>
        public static string Watch_GetExpressionValue_нет_значения {
            get {
                return ResourceManager.GetString("Watch_GetExpressionValue_нет_значения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Основной набор.
        /// </summary>
        public static string WatchService_Watches_Основной_набор {
            get {
                return ResourceManager.GetString("WatchService_Watches_Основной_набор", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый набор.
        /// </summary>
        public static string WatchTable_OnAddWatchCollectionCommand_Новый_набор {
            get {
                return ResourceManager.GetString("WatchTable_OnAddWatchCollectionCommand_Новый_набор", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наблюдение.
        /// </summary>
        public static string WatchTable_OnAddWatchCommand_Наблюдение {
            get {
                return ResourceManager.GetString("WatchTable_OnAddWatchCommand_Наблюдение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить все наблюдения из набора ?.
        /// </summary>
        public static string WatchTable_OnClearWatchesCommand_Удалить_все_наблюдения_из_набора_ {
            get {
                return ResourceManager.GetString("WatchTable_OnClearWatchesCommand_Удалить_все_наблюдения_из_набора_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подтверждение.
        /// </summary>
        public static string WatchTable_OnDeleteWatchCollectionCommand_Подтверждение {
            get {
                return ResourceManager.GetString("WatchTable_OnDeleteWatchCollectionCommand_Подтверждение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить набор наблюдений &quot;{0}&quot; ?.
        /// </summary>
        public static string WatchTable_OnDeleteWatchCollectionCommand_Удалить_набор_наблюдений__0___ {
            get {
                return ResourceManager.GetString("WatchTable_OnDeleteWatchCollectionCommand_Удалить_набор_наблюдений__0___", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить наблюдение &quot;{0}&quot; ?.
        /// </summary>
        public static string WatchTable_OnDeleteWatchCommand_Удалить_наблюдение__0___ {
            get {
                return ResourceManager.GetString("WatchTable_OnDeleteWatchCommand_Удалить_наблюдение__0___", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес в памяти узла.
        /// </summary>
        public static string Адрес_в_памяти_узла {
            get {
                return ResourceManager.GetString("Адрес_в_памяти_узла", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активное содержимое.
        /// </summary>
        public static string Активное_содержимое {
            get {
                return ResourceManager.GetString("Активное_содержимое", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Блокировка.
        /// </summary>
        public static string Блокировка {
            get {
                return ResourceManager.GetString("Блокировка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Блокировка значений.
        /// </summary>
        public static string Блокировка_значений {
            get {
                return ResourceManager.GetString("Блокировка_значений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Блокировка значений выбранных переменных.
        /// </summary>
        public static string Блокировка_значений_выбранных_переменных {
            get {
                return ResourceManager.GetString("Блокировка_значений_выбранных_переменных", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внешний вид.
        /// </summary>
        public static string Внешний_вид {
            get {
                return ResourceManager.GetString("Внешний_вид", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время действия, с.
        /// </summary>
        public static string Время_действия__сек {
            get {
                return ResourceManager.GetString("Время_действия__сек", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Все задачи.
        /// </summary>
        public static string Все_задачи {
            get {
                return ResourceManager.GetString("Все_задачи", resourceCulture);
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
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Входы.
        /// </summary>
        public static string Входы {
            get {
                return ResourceManager.GetString("Входы", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Выгрузить.
        /// </summary>
        public static string Выгрузить {
            get {
                return ResourceManager.GetString("Выгрузить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выгрузить конфигурацию проекта из выбранного узла.
        /// </summary>
        public static string Выгрузить_конфигурацию_проекта_из_выбранного_узла {
            get {
                return ResourceManager.GetString("Выгрузить_конфигурацию_проекта_из_выбранного_узла", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выгрузка конфигурации.
        /// </summary>
        public static string Выгрузка_конфигурации {
            get {
                return ResourceManager.GetString("Выгрузка_конфигурации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнить программу.
        /// </summary>
        public static string Выполнить_программу {
            get {
                return ResourceManager.GetString("Выполнить_программу", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выражение.
        /// </summary>
        public static string Выражение {
            get {
                return ResourceManager.GetString("Выражение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выражение действия.
        /// </summary>
        public static string Выражение_действия {
            get {
                return ResourceManager.GetString("Выражение_действия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выражение для вычисления.
        /// </summary>
        public static string Выражение_для_вычисления {
            get {
                return ResourceManager.GetString("Выражение_для_вычисления", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выражение условия.
        /// </summary>
        public static string Выражение_условия {
            get {
                return ResourceManager.GetString("Выражение_условия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выход из программы.
        /// </summary>
        public static string Выход_из_программы {
            get {
                return ResourceManager.GetString("Выход_из_программы", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на График.
        /// </summary>
        public static string График {
            get {
                return ResourceManager.GetString("График", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные.
        /// </summary>
        public static string Данные {
            get {
                return ResourceManager.GetString("Данные", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Двойной клик для редактирования.
        /// </summary>
        public static string Двойной_клик_для_редактирования {
            get {
                return ResourceManager.GetString("Двойной_клик_для_редактирования", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Двйной клик для редактирования имени ресурса.
        /// </summary>
        public static string Двойной_клик_для_редактирования_имени_ресурса {
            get {
                return ResourceManager.GetString("Двойной_клик_для_редактирования_имени_ресурса", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Декларация.
        /// </summary>
        public static string Декларация {
            get {
                return ResourceManager.GetString("Декларация", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Декларация элемента схемы.
        /// </summary>
        public static string Декларация_элемента_схемы {
            get {
                return ResourceManager.GetString("Декларация_элемента_схемы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить действие в шаг.
        /// </summary>
        public static string Добавить_действие_в_шаг {
            get {
                return ResourceManager.GetString("Добавить_действие_в_шаг", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить набор наблюдений.
        /// </summary>
        public static string Добавить_набор_наблюдений {
            get {
                return ResourceManager.GetString("Добавить_набор_наблюдений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить новое наблюдение в текущий набор наблюдений.
        /// </summary>
        public static string Добавить_новое_наблюдение_в_текущий_набор_наблюдений {
            get {
                return ResourceManager.GetString("Добавить_новое_наблюдение_в_текущий_набор_наблюдений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить новую опорную точку.
        /// </summary>
        public static string Добавить_новую_опорную_точку {
            get {
                return ResourceManager.GetString("Добавить_новую_опорную_точку", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить новый ресурс.
        /// </summary>
        public static string Добавить_новый_ресурс {
            get {
                return ResourceManager.GetString("Добавить_новый_ресурс", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить новый ресурс проекта.
        /// </summary>
        public static string Добавить_новый_ресурс_проекта {
            get {
                return ResourceManager.GetString("Добавить_новый_ресурс_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Документ.
        /// </summary>
        public static string Документ {
            get {
                return ResourceManager.GetString("Документ", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Доступ извне.
        /// </summary>
        public static string Доступ_извне {
            get {
                return ResourceManager.GetString("Доступ_извне", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Загрузить.
        /// </summary>
        public static string Загрузить {
            get {
                return ResourceManager.GetString("Загрузить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузить конфигурацию проекта в выбранный узел.
        /// </summary>
        public static string Загрузить_конфигурацию_проекта_в_выбранный_узел {
            get {
                return ResourceManager.GetString("Загрузить_конфигурацию_проекта_в_выбранный_узел", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка конфигурации.
        /// </summary>
        public static string Загрузка_конфигурации {
            get {
                return ResourceManager.GetString("Загрузка_конфигурации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задача узла, для которой применяются команды Панели кнопок.
        /// </summary>
        public static string Задача_узла__для_которой_применяются_команды_Панели_кнопок {
            get {
                return ResourceManager.GetString("Задача_узла__для_которой_применяются_команды_Панели_кнопок", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задержка.
        /// </summary>
        public static string Задержка {
            get {
                return ResourceManager.GetString("Задержка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        public static string Закрыть {
            get {
                return ResourceManager.GetString("Закрыть", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть окна.
        /// </summary>
        public static string Закрыть_окна {
            get {
                return ResourceManager.GetString("Закрыть_окна", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Запустить выбранный узел.
        /// </summary>
        public static string Запустить_выбранный_узел {
            get {
                return ResourceManager.GetString("Запустить_выбранный_узел", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Звезда.
        /// </summary>
        public static string Звезда {
            get {
                return ResourceManager.GetString("Звезда", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Значение выражения.
        /// </summary>
        public static string Значение_выражения {
            get {
                return ResourceManager.GetString("Значение_выражения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение опорной точки.
        /// </summary>
        public static string Значение_опорной_точки {
            get {
                return ResourceManager.GetString("Значение_опорной_точки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение опорной точки источника.
        /// </summary>
        public static string Значение_опорной_точки_источника {
            get {
                return ResourceManager.GetString("Значение_опорной_точки_источника", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение опорной точки приемника.
        /// </summary>
        public static string Значение_опорной_точки_приемника {
            get {
                return ResourceManager.GetString("Значение_опорной_точки_приемника", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значения.
        /// </summary>
        public static string Значения {
            get {
                return ResourceManager.GetString("Значения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение типа шкалы.
        /// </summary>
        public static string Изменение_типа_шкалы {
            get {
                return ResourceManager.GetString("Изменение_типа_шкалы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить.
        /// </summary>
        public static string Изменить {
            get {
                return ResourceManager.GetString("Изменить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменить ресурс.
        /// </summary>
        public static string Изменить_ресурс {
            get {
                return ResourceManager.GetString("Изменить_ресурс", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Имя выражения.
        /// </summary>
        public static string Имя_выражения {
            get {
                return ResourceManager.GetString("Имя_выражения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя шага.
        /// </summary>
        public static string Имя_шага {
            get {
                return ResourceManager.GetString("Имя_шага", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инверсия.
        /// </summary>
        public static string Инверсия {
            get {
                return ResourceManager.GetString("Инверсия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Инверсная катушка.
        /// </summary>
        public static string Инверсная_катушка {
            get {
                return ResourceManager.GetString("Инверсная_катушка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Источник.
        /// </summary>
        public static string Источник {
            get {
                return ResourceManager.GetString("Источник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Катушка.
        /// </summary>
        public static string Катушка {
            get {
                return ResourceManager.GetString("Катушка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Катушка сброса.
        /// </summary>
        public static string Катушка_сброса {
            get {
                return ResourceManager.GetString("Катушка_сброса", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Катушка срабатывания по спаду.
        /// </summary>
        public static string Катушка_срабатывания_по_спаду {
            get {
                return ResourceManager.GetString("Катушка_срабатывания_по_спаду", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контакт по фронту сигнала.
        /// </summary>
        public static string Катушка_срабатывания_по_фронту {
            get {
                return ResourceManager.GetString("Катушка_срабатывания_по_фронту", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Катушка установки.
        /// </summary>
        public static string Катушка_установки {
            get {
                return ResourceManager.GetString("Катушка_установки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Клавиатура.
        /// </summary>
        public static string Клавиатура {
            get {
                return ResourceManager.GetString("Клавиатура", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Кол-во исполненных циклов.
        /// </summary>
        public static string Кол_во_исполненных_циклов {
            get {
                return ResourceManager.GetString("Кол_во_исполненных_циклов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кол-во исполненных шагов.
        /// </summary>
        public static string Кол_во_исполненных_шагов {
            get {
                return ResourceManager.GetString("Кол_во_исполненных_шагов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контакт по спаду сигнала.
        /// </summary>
        public static string Контакт_по_спаду_сигнала {
            get {
                return ResourceManager.GetString("Контакт_по_спаду_сигнала", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контакт по фронту сигнала.
        /// </summary>
        public static string Контакт_по_фронту_сигнала {
            get {
                return ResourceManager.GetString("Контакт_по_фронту_сигнала", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Контекст.
        /// </summary>
        public static string Контекст {
            get {
                return ResourceManager.GetString("Контекст", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Координата X.
        /// </summary>
        public static string Координата_X {
            get {
                return ResourceManager.GetString("Координата_X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Координата X надписи в схеме. Редактирование по клику мыши.
        /// </summary>
        public static string Координата_X_надписи_в_схеме__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Координата_X_надписи_в_схеме__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Координата X элемента в схеме. Редактирование по клику мыши.
        /// </summary>
        public static string Координата_X_элемента_в_схеме__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Координата_X_элемента_в_схеме__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Координата Y.
        /// </summary>
        public static string Координата_Y {
            get {
                return ResourceManager.GetString("Координата_Y", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Координата Y надписи в схеме. Редактирование по клику мыши.
        /// </summary>
        public static string Координата_Y_надписи_в_схеме__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Координата_Y_надписи_в_схеме__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Координата Y элемента в схеме. Редактирование по клику мыши.
        /// </summary>
        public static string Координата_Y_элемента_в_схеме__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Координата_Y_элемента_в_схеме__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Копировать текст.
        /// </summary>
        public static string Копировать_текст {
            get {
                return ResourceManager.GetString("Копировать_текст", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Модификатор силовых линий.
        /// </summary>
        public static string Модификатор_связи {
            get {
                return ResourceManager.GetString("Модификатор_связи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На сколько циклов сделать.
        /// </summary>
        public static string На_сколько_циклов_сделать {
            get {
                return ResourceManager.GetString("На_сколько_циклов_сделать", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надписи.
        /// </summary>
        public static string Надписи {
            get {
                return ResourceManager.GetString("Надписи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надпись.
        /// </summary>
        public static string Надпись {
            get {
                return ResourceManager.GetString("Надпись", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название.
        /// </summary>
        public static string Название {
            get {
                return ResourceManager.GetString("Название", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текст. Редактирование по клику мыши.
        /// </summary>
        public static string Название__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Название__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название источника связи.
        /// </summary>
        public static string Название_источника_связи {
            get {
                return ResourceManager.GetString("Название_источника_связи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название надписи схемы. Редактирование по клику мыши.
        /// </summary>
        public static string Название_надписи_схемы__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Название_надписи_схемы__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название приемника связи.
        /// </summary>
        public static string Название_приемника_связи {
            get {
                return ResourceManager.GetString("Название_приемника_связи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название связи. Клик мыши для редактирования.
        /// </summary>
        public static string Название_связи__Клик_мыши_для_редактирования {
            get {
                return ResourceManager.GetString("Название_связи__Клик_мыши_для_редактирования", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Название элемента схемы. Редактирование по клику мыши.
        /// </summary>
        public static string Название_элемента_схемы__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Название_элемента_схемы__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наружу.
        /// </summary>
        public static string Наружу {
            get {
                return ResourceManager.GetString("Наружу", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Начальное значение переменной.
        /// </summary>
        public static string Начальное_значение_переменной {
            get {
                return ResourceManager.GetString("Начальное_значение_переменной", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на не задано.
        /// </summary>
        public static string не_задано {
            get {
                return ResourceManager.GetString("не_задано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нормально замкнутый контакт.
        /// </summary>
        public static string Нормально_замкнутый_контакт {
            get {
                return ResourceManager.GetString("Нормально_замкнутый_контакт", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нормально разомкнутый контакт.
        /// </summary>
        public static string Нормально_разомкнутый_контакт {
            get {
                return ResourceManager.GetString("Нормально_разомкнутый_контакт", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обнаружены зависимые библиотеки.
        /// </summary>
        public static string Обнаружены_зависимые_библиотеки {
            get {
                return ResourceManager.GetString("Обнаружены_зависимые_библиотеки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ограничение цикла.
        /// </summary>
        public static string Ограничение_цикла {
            get {
                return ResourceManager.GetString("Ограничение_цикла", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окно вывода скрипта.
        /// </summary>
        public static string Окно_вывода_скрипта {
            get {
                return ResourceManager.GetString("Окно_вывода_скрипта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окно наблюдателя. Перетащите любую переменную для добавления.
        /// </summary>
        public static string Окно_наблюдателя__Перетащите_любую_переменную_для_добавления {
            get {
                return ResourceManager.GetString("Окно_наблюдателя__Перетащите_любую_переменную_для_добавления", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановить выбранный узел.
        /// </summary>
        public static string Остановить_выбранный_узел {
            get {
                return ResourceManager.GetString("Остановить_выбранный_узел", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отключить.
        /// </summary>
        public static string Отключить {
            get {
                return ResourceManager.GetString("Отключить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отключить выбранный узел.
        /// </summary>
        public static string Отключить_выбранный_узел {
            get {
                return ResourceManager.GetString("Отключить_выбранный_узел", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Отменить выбор ресурса.
        /// </summary>
        public static string Отменить_выбор_ресурса {
            get {
                return ResourceManager.GetString("Отменить_выбор_ресурса", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображаемая в схеме надпись. Редактирование по клику мыши.
        /// </summary>
        public static string Отображаемая_в_схеме_надпись__Редактирование_по_клику_мыши {
            get {
                return ResourceManager.GetString("Отображаемая_в_схеме_надпись__Редактирование_по_клику_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать действия только для выделенных элементов.
        /// </summary>
        public static string Отображать_действия_только_для_выделенных_элементов {
            get {
                return ResourceManager.GetString("Отображать_действия_только_для_выделенных_элементов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать связанные входы/выходы.
        /// </summary>
        public static string Отображать_только_связанные_входы_выходы {
            get {
                return ResourceManager.GetString("Отображать_только_связанные_входы_выходы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать условия только для выделенных элементов.
        /// </summary>
        public static string Отображать_условия_только_для_выделенных_элементов {
            get {
                return ResourceManager.GetString("Отображать_условия_только_для_выделенных_элементов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображение.
        /// </summary>
        public static string Отображение {
            get {
                return ResourceManager.GetString("Отображение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отобразить системное окно сообщений проекта.
        /// </summary>
        public static string Отобразить_системное_окно_сообщений_проекта {
            get {
                return ResourceManager.GetString("Отобразить_системное_окно_сообщений_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отобразить/скрыть параметры и события элемента.
        /// </summary>
        public static string Отобразить_скрыть_параметры_и_события_элемента {
            get {
                return ResourceManager.GetString("Отобразить_скрыть_параметры_и_события_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить набор наблюдений.
        /// </summary>
        public static string Очистить_набор_наблюдений {
            get {
                return ResourceManager.GetString("Очистить_набор_наблюдений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка по связи с узлом.
        /// </summary>
        public static string Ошибка_по_связи_с_узлом {
            get {
                return ResourceManager.GetString("Ошибка_по_связи_с_узлом", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Память.
        /// </summary>
        public static string Память {
            get {
                return ResourceManager.GetString("Память", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр источник.
        /// </summary>
        public static string Параметр_источник {
            get {
                return ResourceManager.GetString("Параметр_источник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр приемник.
        /// </summary>
        public static string Параметр_приемник {
            get {
                return ResourceManager.GetString("Параметр_приемник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры окна.
        /// </summary>
        public static string Параметры_окна {
            get {
                return ResourceManager.GetString("Параметры_окна", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пауза.
        /// </summary>
        public static string Пауза {
            get {
                return ResourceManager.GetString("Пауза", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переименование по двойному клику.
        /// </summary>
        public static string Переименование_по_двойному_клику {
            get {
                return ResourceManager.GetString("Переименование_по_двойному_клику", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перейти к элементу.
        /// </summary>
        public static string Перейти_к_элементу {
            get {
                return ResourceManager.GetString("Перейти_к_элементу", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Переменная для хранения результата действия (true - выполнено) .
        /// </summary>
        public static string Переменная_для_хранения_результата_действия__true___выполнено_ {
            get {
                return ResourceManager.GetString("Переменная_для_хранения_результата_действия__true___выполнено_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перетащите любую переменную для добавления.
        /// </summary>
        public static string Перетащите_любую_переменную_для_добавления {
            get {
                return ResourceManager.GetString("Перетащите_любую_переменную_для_добавления", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подготовка.
        /// </summary>
        public static string Подготовка {
            get {
                return ResourceManager.GetString("Подготовка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключить.
        /// </summary>
        public static string Подключить {
            get {
                return ResourceManager.GetString("Подключить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключить выбранный узел (с загрузкой конфигурации).
        /// </summary>
        public static string Подключить_выбранный_узел__с_загрузкой_конфигурации_ {
            get {
                return ResourceManager.GetString("Подключить_выбранный_узел__с_загрузкой_конфигурации_", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на  Порядковый номер линии.
        /// </summary>
        public static string Порядковый_номер_линии {
            get {
                return ResourceManager.GetString("Порядковый_номер_линии", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предварительный просмотр мнемосхемы.
        /// </summary>
        public static string Предварительный_просмотр_мнемосхемы {
            get {
                return ResourceManager.GetString("Предварительный_просмотр_мнемосхемы", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Приемник.
        /// </summary>
        public static string Приемник {
            get {
                return ResourceManager.GetString("Приемник", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Признак инверсии булевской переменной.
        /// </summary>
        public static string Признак_инверсии_булевской_переменой {
            get {
                return ResourceManager.GetString("Признак_инверсии_булевской_переменой", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Признак разъединенности связи. Разъединенная связь отрисовывается метками, не разъединенная - линией.
        /// </summary>
        public static string Признак_разъединенности_связи__Разъединенная_связь_отрисовывается_метками__не_разъединенная___линией {
            get {
                return ResourceManager.GetString("Признак_разъединенности_связи__Разъединенная_связь_отрисовывается_метками__не_разъединенная___л" +
                        "инией", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применить выбранный ресурс.
        /// </summary>
        public static string Применить_выбранный_ресурс {
            get {
                return ResourceManager.GetString("Применить_выбранный_ресурс", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приостановить отладку для поцикловой или пошаговой отладки.
        /// </summary>
        public static string Приостановить_отладку_для_поцикловой_или_пошаговой_отладки {
            get {
                return ResourceManager.GetString("Приостановить_отладку_для_поцикловой_или_пошаговой_отладки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приостановка отладки.
        /// </summary>
        public static string Приостановка_отладки {
            get {
                return ResourceManager.GetString("Приостановка_отладки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить.
        /// </summary>
        public static string Проверить {
            get {
                return ResourceManager.GetString("Проверить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить конфигурацию проекта.
        /// </summary>
        public static string Проверить_конфигурацию_проекта {
            get {
                return ResourceManager.GetString("Проверить_конфигурацию_проекта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверить программу.
        /// </summary>
        public static string Проверить_программу {
            get {
                return ResourceManager.GetString("Проверить_программу", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проверка.
        /// </summary>
        public static string Проверка {
            get {
                return ResourceManager.GetString("Проверка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Программа содержит ошибки.
        /// </summary>
        public static string Программа_содержит_ошибки {
            get {
                return ResourceManager.GetString("Программа_содержит_ошибки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Программный тип.
        /// </summary>
        public static string Программный_тип {
            get {
                return ResourceManager.GetString("Программный_тип", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект содержит ошибки.
        /// </summary>
        public static string Проект_содержит_ошибки {
            get {
                return ResourceManager.GetString("Проект_содержит_ошибки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Производится загрузка конфигурации. Подождите завершения...
        /// </summary>
        public static string Производится_загрузка_конфигурации {
            get {
                return ResourceManager.GetString("Производится_загрузка_конфигурации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Просмотр.
        /// </summary>
        public static string Просмотр {
            get {
                return ResourceManager.GetString("Просмотр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Просмотр изображения.
        /// </summary>
        public static string Просмотр_изображения {
            get {
                return ResourceManager.GetString("Просмотр_изображения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Процесс.
        /// </summary>
        public static string Процесс {
            get {
                return ResourceManager.GetString("Процесс", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прыжок на шаг.
        /// </summary>
        public static string Прыжок_на_шаг {
            get {
                return ResourceManager.GetString("Прыжок_на_шаг", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пуск.
        /// </summary>
        public static string Пуск {
            get {
                return ResourceManager.GetString("Пуск", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разблокировка.
        /// </summary>
        public static string Разблокировка {
            get {
                return ResourceManager.GetString("Разблокировка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разблокировка значений.
        /// </summary>
        public static string Разблокировка_значений {
            get {
                return ResourceManager.GetString("Разблокировка_значений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разблокировка значений выбранных переменных.
        /// </summary>
        public static string Разблокировка_значений_выбранных_переменных {
            get {
                return ResourceManager.GetString("Разблокировка_значений_выбранных_переменных", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрыв страницы.
        /// </summary>
        public static string Разрыв_страницы {
            get {
                return ResourceManager.GetString("Разрыв_страницы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разъединить.
        /// </summary>
        public static string Разъединить {
            get {
                return ResourceManager.GetString("Разъединить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расположение.
        /// </summary>
        public static string Расположение {
            get {
                return ResourceManager.GetString("Расположение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать конвертацию значений на запись.
        /// </summary>
        public static string Редактировать_конвертацию_значений_на_запись {
            get {
                return ResourceManager.GetString("Редактировать_конвертацию_значений_на_запись", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать набор.
        /// </summary>
        public static string Редактировать_набор {
            get {
                return ResourceManager.GetString("Редактировать_набор", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать текущий набор наблюдений.
        /// </summary>
        public static string Редактировать_текущий_набор_наблюдений {
            get {
                return ResourceManager.GetString("Редактировать_текущий_набор_наблюдений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим выделения.
        /// </summary>
        public static string Режим_выделения {
            get {
                return ResourceManager.GetString("Режим_выделения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим масштабирования.
        /// </summary>
        public static string Режим_масштабирования {
            get {
                return ResourceManager.GetString("Режим_масштабирования", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ресурсы окна.
        /// </summary>
        public static string Ресурсы_окна {
            get {
                return ResourceManager.GetString("Ресурсы_окна", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ресурсы типа элемента.
        /// </summary>
        public static string Ресурсы_типа_элемента {
            get {
                return ResourceManager.GetString("Ресурсы_типа_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Решение.
        /// </summary>
        public static string Решение {
            get {
                return ResourceManager.GetString("Решение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ручная операция.
        /// </summary>
        public static string Ручная_операция {
            get {
                return ResourceManager.GetString("Ручная_операция", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ручной ввод.
        /// </summary>
        public static string Ручной_ввод {
            get {
                return ResourceManager.GetString("Ручной_ввод", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сброс параметра шкалы.
        /// </summary>
        public static string Сброс_параметра_шкалы {
            get {
                return ResourceManager.GetString("Сброс_параметра_шкалы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свернуть/развернуть силовую линию.
        /// </summary>
        public static string Свернуть_развернуть_силовую_линию {
            get {
                return ResourceManager.GetString("Свернуть_развернуть_силовую_линию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь установлена без ошибок.
        /// </summary>
        public static string Связь_установлена_без_ошибок {
            get {
                return ResourceManager.GetString("Связь_установлена_без_ошибок", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Синхронизировать текст заголовка и структуру дерева.
        /// </summary>
        public static string Синхронизировать_текст_заголовка_и_структуру_дерева {
            get {
                return ResourceManager.GetString("Синхронизировать_текст_заголовка_и_структуру_дерева", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Системное окно сообщений.
        /// </summary>
        public static string Системное_окно_сообщений {
            get {
                return ResourceManager.GetString("Системное_окно_сообщений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скомпилировать программу и выполнить.
        /// </summary>
        public static string Скомпилировать_программу_и_выполнить {
            get {
                return ResourceManager.GetString("Скомпилировать_программу_и_выполнить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скомпилировать программу и проверить на наличие ошибок.
        /// </summary>
        public static string Скомпилировать_программу_и_проверить_на_наличие_ошибок {
            get {
                return ResourceManager.GetString("Скомпилировать_программу_и_проверить_на_наличие_ошибок", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скомпилировать проект и проверить на наличие ошибок .
        /// </summary>
        public static string Скомпилировать_проект_и_проверить_на_наличие_ошибок_ {
            get {
                return ResourceManager.GetString("Скомпилировать_проект_и_проверить_на_наличие_ошибок_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скрыть параметры элемента.
        /// </summary>
        public static string Скрыть_параметры_элемента {
            get {
                return ResourceManager.GetString("Скрыть_параметры_элемента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на События.
        /// </summary>
        public static string События {
            get {
                return ResourceManager.GetString("События", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на События окна.
        /// </summary>
        public static string События_окна {
            get {
                return ResourceManager.GetString("События_окна", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Создать опорную точку.
        /// </summary>
        public static string Создать_опорную_точку {
            get {
                return ResourceManager.GetString("Создать_опорную_точку", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сообщения.
        /// </summary>
        public static string Сообщения {
            get {
                return ResourceManager.GetString("Сообщения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранение зависимых библиотек.
        /// </summary>
        public static string Сохранение_зависимых_библиотек {
            get {
                return ResourceManager.GetString("Сохранение_зависимых_библиотек", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Спецификатор действия.
        /// </summary>
        public static string Спецификатор_действия {
            get {
                return ResourceManager.GetString("Спецификатор_действия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Список наблюдений.
        /// </summary>
        public static string Список_наблюдений {
            get {
                return ResourceManager.GetString("Список_наблюдений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Старт.
        /// </summary>
        public static string Старт {
            get {
                return ResourceManager.GetString("Старт", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стоп.
        /// </summary>
        public static string Стоп {
            get {
                return ResourceManager.GetString("Стоп", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Схема открыта в режиме только для чтения.
        /// </summary>
        public static string Схема_открыта_в_режиме_только_для_чтения {
            get {
                return ResourceManager.GetString("Схема_открыта_в_режиме_только_для_чтения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Табличная - одна входная точка преобразуется в одну выходную. Линейно-кусочная - входной интервал преобразуется в выходной интервал. Ступенчатая - входной интервал преобразуется в выходную точку.
        /// </summary>
        public static string Табличная___одна_входная_точка_преобразуется_в_одну_выходную__Линейно_кусочная___входной_интервал_преобразуется_в_выходной_интервал__Ступенчатая___входной_интервал_преобразуется_в_выходную_точку {
            get {
                return ResourceManager.GetString("Табличная___одна_входная_точка_преобразуется_в_одну_выходную__Линейно_кусочная___входной_инте" +
                        "рвал_преобразуется_в_выходной_интервал__Ступенчатая___входной_интервал_преоб" +
                        "разуется_в_выходную_точку", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текст.
        /// </summary>
        public static string Текст {
            get {
                return ResourceManager.GetString("Текст", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущее значение.
        /// </summary>
        public static string Текущее_значение {
            get {
                return ResourceManager.GetString("Текущее_значение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущий набор наблюдений.
        /// </summary>
        public static string Текущий_набор_наблюдений {
            get {
                return ResourceManager.GetString("Текущий_набор_наблюдений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Терминатор.
        /// </summary>
        public static string Терминатор {
            get {
                return ResourceManager.GetString("Терминатор", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип.
        /// </summary>
        public static string Тип {
            get {
                return ResourceManager.GetString("Тип", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип конвертера.
        /// </summary>
        public static string Тип_конвертера {
            get {
                return ResourceManager.GetString("Тип_конвертера", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип конвертация.
        /// </summary>
        public static string Тип_конвертертации {
            get {
                return ResourceManager.GetString("Тип_конвертертации", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип переключения.
        /// </summary>
        public static string Тип_переключения_булевской_переменной {
            get {
                return ResourceManager.GetString("Тип_переключения_булевской_переменной", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип элемента схемы.
        /// </summary>
        public static string Тип_элемента_схемы {
            get {
                return ResourceManager.GetString("Тип_элемента_схемы", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Удаление конвертера.
        /// </summary>
        public static string Удаление_конвертера {
            get {
                return ResourceManager.GetString("Удаление_конвертера", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление типа шкалы.
        /// </summary>
        public static string Удаление_типа_шкалы {
            get {
                return ResourceManager.GetString("Удаление_типа_шкалы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить.
        /// </summary>
        public static string Удалить {
            get {
                return ResourceManager.GetString("Удалить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить наблюдение.
        /// </summary>
        public static string Удалить_наблюдение {
            get {
                return ResourceManager.GetString("Удалить_наблюдение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить набор наблюдений.
        /// </summary>
        public static string Удалить_набор_наблюдений {
            get {
                return ResourceManager.GetString("Удалить_набор_наблюдений", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить неиспользуемые.
        /// </summary>
        public static string Удалить_неиспользуемые {
            get {
                return ResourceManager.GetString("Удалить_неиспользуемые", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить опорную точку.
        /// </summary>
        public static string Удалить_опорную_точку {
            get {
                return ResourceManager.GetString("Удалить_опорную_точку", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить ресурс.
        /// </summary>
        public static string Удалить_ресурс {
            get {
                return ResourceManager.GetString("Удалить_ресурс", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить текущий конвертер, назначенный на связь.
        /// </summary>
        public static string Удалить_текущий_конвертер__назначенный_на_связь {
            get {
                return ResourceManager.GetString("Удалить_текущий_конвертер__назначенный_на_связь", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Узел, для которого применяются команды панели кнопок.
        /// </summary>
        public static string Узел__для_которого_применяются_команды_панели_кнопок {
            get {
                return ResourceManager.GetString("Узел__для_которого_применяются_команды_панели_кнопок", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Управление наблюдениями.
        /// </summary>
        public static string Управление_наблюдениями {
            get {
                return ResourceManager.GetString("Управление_наблюдениями", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Установочный параметр шкалы из группы параметров шкал.
        /// </summary>
        public static string Установка_параметра_из_группы_параметров_шкалы {
            get {
                return ResourceManager.GetString("Установка_параметра_из_группы_параметров_шкалы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фиксация значения переменной.
        /// </summary>
        public static string Фиксация_значения_переменной {
            get {
                return ResourceManager.GetString("Фиксация_значения_переменной", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фильтр.
        /// </summary>
        public static string Фильтр {
            get {
                return ResourceManager.GetString("Фильтр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цикл.
        /// </summary>
        public static string Цикл {
            get {
                return ResourceManager.GetString("Цикл", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаг.
        /// </summary>
        public static string Шаг {
            get {
                return ResourceManager.GetString("Шаг", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаг, равный одному циклу задачи.
        /// </summary>
        public static string Шаг__равный_одному_циклу_задачи {
            get {
                return ResourceManager.GetString("Шаг__равный_одному_циклу_задачи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаг без захода в схему блока.
        /// </summary>
        public static string Шаг_без_захода_в_схему_блока {
            get {
                return ResourceManager.GetString("Шаг_без_захода_в_схему_блока", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаг с выходом из схемы блока в родительскую схему.
        /// </summary>
        public static string Шаг_с_выходом_из_схемы_блока_в_родительскую_схему {
            get {
                return ResourceManager.GetString("Шаг_с_выходом_из_схемы_блока_в_родительскую_схему", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаг со входом в схему блока.
        /// </summary>
        public static string Шаг_со_входом_в_схему_блока {
            get {
                return ResourceManager.GetString("Шаг_со_входом_в_схему_блока", resourceCulture);
            }
        }
    }
}
