namespace SelbeLia.Scheme.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.Scheme.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string ActionModifierTypesDescription_Descriptions_Действие_выполняется__пока_шаг_активен
        {
            get { return ResourceManager.GetString("ActionModifierTypesDescription_Descriptions_Действие_выполняется__пока_шаг_активен", resourceCulture); }
        }

        public static string ActionModifierTypesDescription_Descriptions_Действие_выполняется_каждый_раз_при_активации_шага
        {
            get { return ResourceManager.GetString("ActionModifierTypesDescription_Descriptions_Действие_выполняется_каждый_раз_при_активации_шага", resourceCulture); }
        }

        public static string ArchiveTemplatePropertyDescriptor_CreateAttributes_Архивирование
        {
            get { return ResourceManager.GetString("ArchiveTemplatePropertyDescriptor_CreateAttributes_Архивирование", resourceCulture); }
        }

        public static string ArchiveTemplatePropertyDescriptor_CreateAttributes_Шаблон_архивирования
        {
            get { return ResourceManager.GetString("ArchiveTemplatePropertyDescriptor_CreateAttributes_Шаблон_архивирования", resourceCulture); }
        }

        public static string ArchiveTemplatePropertyDescriptor_ResetValue_Сброс_шаблона_архивирования
        {
            get { return ResourceManager.GetString("ArchiveTemplatePropertyDescriptor_ResetValue_Сброс_шаблона_архивирования", resourceCulture); }
        }

        public static string ArchiveTemplatePropertyDescriptor_SetValue_Изменение_шаблона_архивирования
        {
            get { return ResourceManager.GetString("ArchiveTemplatePropertyDescriptor_SetValue_Изменение_шаблона_архивирования", resourceCulture); }
        }

        public static string ArrayValue_InitialValue_
        {
            get { return ResourceManager.GetString("ArrayValue_InitialValue_", resourceCulture); }
        }

        public static string ArrayValue_InitialValue_Ошибка
        {
            get { return ResourceManager.GetString("ArrayValue_InitialValue_Ошибка", resourceCulture); }
        }

        public static string BaseCachedFormService_CheckSyncHeader_Объявления_переменных_в_дереве_и_текст_Заголовка_ST_в_легенде_отличаются_
        {
            get { return ResourceManager.GetString("BaseCachedFormService_CheckSyncHeader_Объявления_переменных_в_дереве_и_текст_Заголовка_ST_в_легенде_отличаются_", resourceCulture); }
        }

        public static string BaseCachedFormService_CheckSyncHeader_Продолжить_без_синхронизации
        {
            get { return ResourceManager.GetString("BaseCachedFormService_CheckSyncHeader_Продолжить_без_синхронизации", resourceCulture); }
        }

        public static string BaseCachedFormService_CheckSyncHeader_Синхронизировать_дерево_по_тексту_заголовка
        {
            get { return ResourceManager.GetString("BaseCachedFormService_CheckSyncHeader_Синхронизировать_дерево_по_тексту_заголовка", resourceCulture); }
        }

        public static string BaseCachedFormService_CheckSyncHeader_Синхронизировать_текст_заголовка_по_дереву
        {
            get { return ResourceManager.GetString("BaseCachedFormService_CheckSyncHeader_Синхронизировать_текст_заголовка_по_дереву", resourceCulture); }
        }

        public static string BaseCachedFormService_Compile_Неизвестная_ошибка_компиляции_
        {
            get { return ResourceManager.GetString("BaseCachedFormService_Compile_Неизвестная_ошибка_компиляции_", resourceCulture); }
        }

        public static string BaseCachedFormService_ExecuteCommand_
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ExecuteCommand_", resourceCulture); }
        }

        public static string BaseCachedFormService_ExecuteCommand_Компиляция_успешна__Ошибок_нет
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ExecuteCommand_Компиляция_успешна__Ошибок_нет", resourceCulture); }
        }

        public static string BaseCachedFormService_ExecuteCommand_Ошибки
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ExecuteCommand_Ошибки", resourceCulture); }
        }

        public static string BaseCachedFormService_FindElementByName_В_библиотеках_найдено_несколько_элементов_с_именем__0_
        {
            get { return ResourceManager.GetString("BaseCachedFormService_FindElementByName_В_библиотеках_найдено_несколько_элементов_с_именем__0_", resourceCulture); }
        }

        public static string BaseCachedFormService_FindElementByName_Элемент__0__объявлен_в__1_____2__раза
        {
            get { return ResourceManager.GetString("BaseCachedFormService_FindElementByName_Элемент__0__объявлен_в__1_____2__раза", resourceCulture); }
        }

        public static string BaseCachedFormService_GetCompileError_Код
        {
            get { return ResourceManager.GetString("BaseCachedFormService_GetCompileError_Код", resourceCulture); }
        }

        public static string BaseCachedFormService_GetConnectedPout__0__имеет_большего_одного_отношения_передачи_данных
        {
            get { return ResourceManager.GetString("BaseCachedFormService_GetConnectedPout__0__имеет_большего_одного_отношения_передачи_данных", resourceCulture); }
        }

        public static string BaseCachedFormService_GetItemName__0__и__2__находятся_на_разных_уровнях_дерева
        {
            get { return ResourceManager.GetString("BaseCachedFormService_GetItemName__0__и__2__находятся_на_разных_уровнях_дерева", resourceCulture); }
        }

        public static string BaseCachedFormService_ParseTypes_
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ParseTypes_", resourceCulture); }
        }

        public static string BaseCachedFormService_ParseTypes_Предупреждение
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ParseTypes_Предупреждение", resourceCulture); }
        }

        public static string BaseCachedFormService_ParseTypes_Синхронизация_дерева_по_заголовку_ST_успешна__Ошибок_нет
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ParseTypes_Синхронизация_дерева_по_заголовку_ST_успешна__Ошибок_нет", resourceCulture); }
        }

        public static string BaseCachedFormService_ParseTypes_Сообщение
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ParseTypes_Сообщение", resourceCulture); }
        }

        public static string BaseCachedFormService_ResolveForm_Недопустимый_вызов_экземпляра__0__из_ФБ
        {
            get { return ResourceManager.GetString("BaseCachedFormService_ResolveForm_Недопустимый_вызов_экземпляра__0__из_ФБ", resourceCulture); }
        }

        public static string BaseCachedFormService_InternalWriteInitialValue_Обнаружена_циклическая_связь_при_получении_начального_значения_для__0_
        {
            get { return ResourceManager.GetString("BaseCachedFormService_InternalWriteInitialValue_Обнаружена_циклическая_связь_при_получении_начального_значения_для__0_", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_CanCreate_Создание_параметра
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_CanCreate_Создание_параметра", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_CreateAndSetLink_Создание_декларации_в__0__и_связывание_с__1_
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_CreateAndSetLink_Создание_декларации_в__0__и_связывание_с__1_", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_CreateAndSetLink_Создание_и_связывание_параметра
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_CreateAndSetLink_Создание_и_связывание_параметра", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_ExecuteCommand_Установка_связи
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_ExecuteCommand_Установка_связи", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_serv_DragOverPreview_Связать
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_serv_DragOverPreview_Связать", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_serv_DragOverPreview_Связать_с_элементом__
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_serv_DragOverPreview_Связать_с_элементом__", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_serv_DragOverPreview_Связать_элемент__
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_serv_DragOverPreview_Связать_элемент__", resourceCulture); }
        }

        public static string BaseCreateIOLinkService_serv_DragOverPreview_СвязатьShort
        {
            get { return ResourceManager.GetString("BaseCreateIOLinkService_serv_DragOverPreview_СвязатьShort", resourceCulture); }
        }

        public static string BasePOUService_OrderedChilds_CollectionChanged_BasePOUService__метод_Replace_не_реализован
        {
            get { return ResourceManager.GetString("BasePOUService_OrderedChilds_CollectionChanged_BasePOUService__метод_Replace_не_реализован", resourceCulture); }
        }

        public static string Cancel_Отмена
        {
            get { return ResourceManager.GetString("Cancel_Отмена", resourceCulture); }
        }

        public static string CoilType_Falling_Катушка_по_спаду
        {
            get { return ResourceManager.GetString("CoilType_Falling_Катушка_по_спаду", resourceCulture); }
        }

        public static string CoilType_Inverse_Инверсная_катушка
        {
            get { return ResourceManager.GetString("CoilType_Inverse_Инверсная_катушка", resourceCulture); }
        }

        public static string CoilType_None_Катушка
        {
            get { return ResourceManager.GetString("CoilType_None_Катушка", resourceCulture); }
        }

        public static string CoilType_Reset_Катушка_сброса
        {
            get { return ResourceManager.GetString("CoilType_Reset_Катушка_сброса", resourceCulture); }
        }

        public static string CoilType_Rising_Катушка_по_фронту
        {
            get { return ResourceManager.GetString("CoilType_Rising_Катушка_по_фронту", resourceCulture); }
        }

        public static string CoilType_Set_Катушка_установки
        {
            get { return ResourceManager.GetString("CoilType_Set_Катушка_установки", resourceCulture); }
        }

        public static string CompileFBDService_TranslateALGText_Число_вызовов_на_схеме_ограничено__0___Для_расширения_обратитесь_к_разработчику
        {
            get { return ResourceManager.GetString("CompileFBDService_TranslateALGText_Число_вызовов_на_схеме_ограничено__0___Для_расширения_обратитесь_к_разработчику", resourceCulture); }
        }

        public static string CompileLDService_TranslateLdElement_
        {
            get { return ResourceManager.GetString("CompileLDService_TranslateLdElement_", resourceCulture); }
        }

        public static string CompileLDService_TranslatePowerLines_Число_вызовов_на_схеме_ограничено__0___Для_расширения_обратитесь_к_разработчику
        {
            get { return ResourceManager.GetString("CompileLDService_TranslatePowerLines_Число_вызовов_на_схеме_ограничено__0___Для_расширения_обратитесь_к_разработчику", resourceCulture); }
        }

        public static string CompilePOUService_ParseVars_
        {
            get { return ResourceManager.GetString("CompilePOUService_ParseVars_", resourceCulture); }
        }

        public static string CompilePOUService_ParseVars_Предупреждение
        {
            get { return ResourceManager.GetString("CompilePOUService_ParseVars_Предупреждение", resourceCulture); }
        }

        public static string CompilePOUService_ParseVars_Синхронизация_дерева_по_заголовку_ST_успешна__Ошибок_нет
        {
            get { return ResourceManager.GetString("CompilePOUService_ParseVars_Синхронизация_дерева_по_заголовку_ST_успешна__Ошибок_нет", resourceCulture); }
        }

        public static string CompilePOUService_ParseVars_Сообщение
        {
            get { return ResourceManager.GetString("CompilePOUService_ParseVars_Сообщение", resourceCulture); }
        }

        public static string CompilePOUService_SyncTree_
        {
            get { return ResourceManager.GetString("CompilePOUService_SyncTree_", resourceCulture); }
        }

        public static string CompilePOUService_SyncTree_Ошибка
        {
            get { return ResourceManager.GetString("CompilePOUService_SyncTree_Ошибка", resourceCulture); }
        }

        public static string CompilePOUService_TranslatePOU__перегрузка_функции_не_найдена_
        {
            get { return ResourceManager.GetString("CompilePOUService_TranslatePOU__перегрузка_функции_не_найдена_", resourceCulture); }
        }

        public static string CompilePOUService_TranslatePOU_Для_входов_и_выходов_блока__0__не_найдена_перегрузка__Возможно__они_не_привязаны_или_имеют_некорректный_тип
        {
            get { return ResourceManager.GetString("CompilePOUService_TranslatePOU_Для_входов_и_выходов_блока__0__не_найдена_перегрузка__Возможно__они_не_привязаны_или_имеют_некорректный_тип", resourceCulture); }
        }

        public static string CompilePOUService_TranslatePOU_Элемент_схемы
        {
            get { return ResourceManager.GetString("CompilePOUService_TranslatePOU_Элемент_схемы", resourceCulture); }
        }

        public static string CompileSFCService_GetConditionUsageText_
        {
            get { return ResourceManager.GetString("CompileSFCService_GetConditionUsageText_", resourceCulture); }
        }

        public static string CompileSFCService_TranslateALGText_Условие_с_именем__0__уже_существует
        {
            get { return ResourceManager.GetString("CompileSFCService_TranslateALGText_Условие_с_именем__0__уже_существует", resourceCulture); }
        }

        public static string CompileSFCService_TranslateALGText_Условия
        {
            get { return ResourceManager.GetString("CompileSFCService_TranslateALGText_Условия", resourceCulture); }
        }

        public static string CompileSTService_GetCompileError_Алгоритм
        {
            get { return ResourceManager.GetString("CompileSTService_GetCompileError_Алгоритм", resourceCulture); }
        }

        public static string CompileSTService_GetCompileError_Заголовок
        {
            get { return ResourceManager.GetString("CompileSTService_GetCompileError_Заголовок", resourceCulture); }
        }

        public static string ContactType_Falling_По_спаду
        {
            get { return ResourceManager.GetString("ContactType_Falling_По_спаду", resourceCulture); }
        }

        public static string ContactType_Inverse_Замкнутый
        {
            get { return ResourceManager.GetString("ContactType_Inverse_Замкнутый", resourceCulture); }
        }

        public static string ContactType_None_Разомкнутый
        {
            get { return ResourceManager.GetString("ContactType_None_Разомкнутый", resourceCulture); }
        }

        public static string ContactType_Rising_По_фронту
        {
            get { return ResourceManager.GetString("ContactType_Rising_По_фронту", resourceCulture); }
        }

        public static string CreateIOLinkService_AddLink_Связать__0__с__1_
        {
            get { return ResourceManager.GetString("CreateIOLinkService_AddLink_Связать__0__с__1_", resourceCulture); }
        }

        public static string ExecutePlaces_ControllerTask_В_задаче_узла
        {
            get { return ResourceManager.GetString("ExecutePlaces_ControllerTask_В_задаче_узла", resourceCulture); }
        }

        public static string ExecutePlaces_ObjectTask_В_задаче_объекта
        {
            get { return ResourceManager.GetString("ExecutePlaces_ObjectTask_В_задаче_объекта", resourceCulture); }
        }

        public static string ExecutePlaces_ScreenTask_В_задаче_экрана
        {
            get { return ResourceManager.GetString("ExecutePlaces_ScreenTask_В_задаче_экрана", resourceCulture); }
        }

        public static string ExecuteTypes_OnCall_По_вызову
        {
            get { return ResourceManager.GetString("ExecuteTypes_OnCall_По_вызову", resourceCulture); }
        }

        public static string ExecuteTypes_Periodic_Периодический
        {
            get { return ResourceManager.GetString("ExecuteTypes_Periodic_Периодический", resourceCulture); }
        }

        public static string InOutAccessTypes_In_Вход
        {
            get { return ResourceManager.GetString("InOutAccessTypes_In_Вход", resourceCulture); }
        }

        public static string InOutAccessTypes_Out_Выход
        {
            get { return ResourceManager.GetString("InOutAccessTypes_Out_Выход", resourceCulture); }
        }

        public static string ObjectExecuteTypes_No_Не_выполнять
        {
            get { return ResourceManager.GetString("ObjectExecuteTypes_No_Не_выполнять", resourceCulture); }
        }

        public static string POUTypeService_DeclarationInstance_CollectionChanged_BasePOUService__метод_Replace_не_реализован
        {
            get { return ResourceManager.GetString("POUTypeService_DeclarationInstance_CollectionChanged_BasePOUService__метод_Replace_не_реализован", resourceCulture); }
        }

        public static string ProtocolWriteCondition_ByChange
        {
            get { return ResourceManager.GetString("ProtocolWriteCondition_ByChange", resourceCulture); }
        }

        public static string ProtocolWriteCondition_ByChangeTime
        {
            get { return ResourceManager.GetString("ProtocolWriteCondition_ByChangeTime", resourceCulture); }
        }

        public static string ProtocolWriteCondition_ByCondition
        {
            get { return ResourceManager.GetString("ProtocolWriteCondition_ByCondition", resourceCulture); }
        }

        public static string ProtocolWriteCondition_ByTime
        {
            get { return ResourceManager.GetString("ProtocolWriteCondition_ByTime", resourceCulture); }
        }

        public static string ProtocolWriteCondition_Default
        {
            get { return ResourceManager.GetString("ProtocolWriteCondition_Default", resourceCulture); }
        }

        public static string Res2_EnumValueNotFound_Не_допустимое_значение_перечисления____0_
        {
            get { return ResourceManager.GetString("Res2_EnumValueNotFound_Не_допустимое_значение_перечисления____0_", resourceCulture); }
        }

        public static string Res2_InvalidDATELiteralHasTime_Значение_типа_DATE_должно_содержать_только_дату___0__
        {
            get { return ResourceManager.GetString("Res2_InvalidDATELiteralHasTime_Значение_типа_DATE_должно_содержать_только_дату___0__", resourceCulture); }
        }

        public static string Res2_InvalidLiteral_Недопустимое_значение_типа__0_____1_
        {
            get { return ResourceManager.GetString("Res2_InvalidLiteral_Недопустимое_значение_типа__0_____1_", resourceCulture); }
        }

        public static string Res2_InvalidTODLiteralHasDate_Значение_типа_TIME_OF_DATE_должно_содержать_только_время___0__
        {
            get { return ResourceManager.GetString("Res2_InvalidTODLiteralHasDate_Значение_типа_TIME_OF_DATE_должно_содержать_только_время___0__", resourceCulture); }
        }

        public static string Res2_StructFieldNotFound_Не_найдено_поле_структуры____0_
        {
            get { return ResourceManager.GetString("Res2_StructFieldNotFound_Не_найдено_поле_структуры____0_", resourceCulture); }
        }

        public static string Res2_TypeItemNotDefined_Для_разбора_структуры_нужно_задать_элемент_типа
        {
            get { return ResourceManager.GetString("Res2_TypeItemNotDefined_Для_разбора_структуры_нужно_задать_элемент_типа", resourceCulture); }
        }

        public static string ScalePropertyDescriptor_ScalePropertyDescriptor_Шкала
        {
            get { return ResourceManager.GetString("ScalePropertyDescriptor_ScalePropertyDescriptor_Шкала", resourceCulture); }
        }

        public static string Неверное_имя_переменной
        {
            get { return ResourceManager.GetString("Неверное_имя_переменной", resourceCulture); }
        }

        public static string ПробелыPOU
        {
            get { return ResourceManager.GetString("ПробелыPOU", resourceCulture); }
        }

        public static string Функцияраньше
        {
            get { return ResourceManager.GetString("Функцияраньше", resourceCulture); }
        }
    }
}
