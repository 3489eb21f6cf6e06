namespace AlvaVio.Framework.Designer.UI.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlvaVio.Framework.Designer.UI.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Диалог редактирования действия.
        /// </summary>
        public static string ActionEditWindow_Init_Диалог_редактирования_действия {
            get {
                return ResourceManager.GetString("ActionEditWindow_Init_Диалог_редактирования_действия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по нижнему краю.
        /// </summary>
        public static string AlignCanvasService_AlignBottom_Выравнивание_по_нижнему_краю {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignBottom_Выравнивание_по_нижнему_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по высоте.
        /// </summary>
        public static string AlignCanvasService_AlignHeight_Выравнивание_по_высоте {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignHeight_Выравнивание_по_высоте", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по левому краю.
        /// </summary>
        public static string AlignCanvasService_AlignLeft_Выравнивание_по_левому_краю {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignLeft_Выравнивание_по_левому_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по правому краю.
        /// </summary>
        public static string AlignCanvasService_AlignRight_Выравнивание_по_правому_краю {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignRight_Выравнивание_по_правому_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по верхнему краю.
        /// </summary>
        public static string AlignCanvasService_AlignTop_Выравнивание_по_верхнему_краю {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignTop_Выравнивание_по_верхнему_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по ширине.
        /// </summary>
        public static string AlignCanvasService_AlignWidth_Выравнивание_по_ширине {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignWidth_Выравнивание_по_ширине", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по центру горизонтально.
        /// </summary>
        public static string AlignCanvasService_AlignXCenter_Выравнивание_по_центру_горизонтально {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignXCenter_Выравнивание_по_центру_горизонтально", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание по центру вертикально.
        /// </summary>
        public static string AlignCanvasService_AlignYCenter_Выравнивание_по_центру_вертикально {
            get {
                return ResourceManager.GetString("AlignCanvasService_AlignYCenter_Выравнивание_по_центру_вертикально", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размещение по горизонтали.
        /// </summary>
        public static string AlignCanvasService_DistributeHorizontal_Размещение_по_горизонтали {
            get {
                return ResourceManager.GetString("AlignCanvasService_DistributeHorizontal_Размещение_по_горизонтали", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размещение по вертикали.
        /// </summary>
        public static string AlignCanvasService_DistributeVertical_Размещение_по_вертикали {
            get {
                return ResourceManager.GetString("AlignCanvasService_DistributeVertical_Размещение_по_вертикали", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение размера верхней границы и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Изменение_размера_верхней_границы_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Изменение_размера_верхней_границы_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение размера левой границы и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Изменение_размера_левой_границы_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Изменение_размера_левой_границы_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение размера нижней границы и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Изменение_размера_нижней_границы_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Изменение_размера_нижней_границы_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изменение размера правой границы и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Изменение_размера_правой_границы_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Изменение_размера_правой_границы_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перемещение и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Перемещение_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Перемещение_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подгонка по высоте и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Подгонка_по_высоте_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Подгонка_по_высоте_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подгонка по ширине и.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Подгонка_по_ширине_и_ {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Подгонка_по_ширине_и_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Трансформация.
        /// </summary>
        public static string ArrangeService_StartTransformTransaction_Трансформация {
            get {
                return ResourceManager.GetString("ArrangeService_StartTransformTransaction_Трансформация", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перемещение &apos;{0}&apos;.
        /// </summary>
        public static string ArrangeService_VisualElementKeyDown_Перемещение__0_ {
            get {
                return ResourceManager.GetString("ArrangeService_VisualElementKeyDown_Перемещение__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Диалог редактирования условия.
        /// </summary>
        public static string ConditionEditWindow_Init_Диалог_редактирования_условия {
            get {
                return ResourceManager.GetString("ConditionEditWindow_Init_Диалог_редактирования_условия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объекты.
        /// </summary>
        public static string DbTests_TestFirebirdCreateSaveProject_Объекты {
            get {
                return ResourceManager.GetString("DbTests_TestFirebirdCreateSaveProject_Объекты", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект.
        /// </summary>
        public static string DbTests_TestFirebirdCreateSaveProject_Проект {
            get {
                return ResourceManager.GetString("DbTests_TestFirebirdCreateSaveProject_Проект", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Система.
        /// </summary>
        public static string DbTests_TestFirebirdCreateSaveProject_Система {
            get {
                return ResourceManager.GetString("DbTests_TestFirebirdCreateSaveProject_Система", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конвертер свойства.
        /// </summary>
        public static string EditConverterWindow_Init_Конвертер_свойства {
            get {
                return ResourceManager.GetString("EditConverterWindow_Init_Конвертер_свойства", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование конвертера.
        /// </summary>
        public static string EditConverterWindow_Init_Редактирование_конвертера {
            get {
                return ResourceManager.GetString("EditConverterWindow_Init_Редактирование_конвертера", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет значения.
        /// </summary>
        public static string EditVisual_UpdateText__нет_значения {
            get {
                return ResourceManager.GetString("EditVisual_UpdateText__нет_значения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ОК.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение градиентной кисти.
        /// </summary>
        public static string SelectGradientColorWindow_ColorValueBox_Значение_градиентной_кисти {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_ColorValueBox_Значение_градиентной_кисти", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Направление градиента.
        /// </summary>
        public static string SelectGradientColorWindow_ComboBoxType_Направление_градиента {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_ComboBoxType_Направление_градиента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить цвет градиента.
        /// </summary>
        public static string SelectGradientColorWindow_GradientStopBox_Удалить__цвет_градиента {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_GradientStopBox_Удалить__цвет_градиента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет градиента.
        /// </summary>
        public static string SelectGradientColorWindow_GradientStopBox_Цвет_градиента {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_GradientStopBox_Цвет_градиента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить цвет градиента.
        /// </summary>
        public static string SelectGradientColorWindow_Добавить__цвет_градиента {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_Добавить__цвет_градиента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        public static string SelectGradientColorWindow_Отмена {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_Отмена", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Просмотр.
        /// </summary>
        public static string SelectGradientColorWindow_Просмотр {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_Просмотр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвета градиента.
        /// </summary>
        public static string SelectGradientColorWindow_Цвета_градиента {
            get {
                return ResourceManager.GetString("SelectGradientColorWindow_Цвета_градиента", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбор ресурса окна.
        /// </summary>
        public static string SelectResourceWindow_Init_Выбор_ресурса_окна {
            get {
                return ResourceManager.GetString("SelectResourceWindow_Init_Выбор_ресурса_окна", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение цвета.
        /// </summary>
        public static string SelectSolidColorWindow_ColorValueBox_Значение_цвета {
            get {
                return ResourceManager.GetString("SelectSolidColorWindow_ColorValueBox_Значение_цвета", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отмена.
        /// </summary>
        public static string SelectSolidColorWindow_Отмена {
            get {
                return ResourceManager.GetString("SelectSolidColorWindow_Отмена", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Просмотр.
        /// </summary>
        public static string SelectSolidColorWindow_Просмотр {
            get {
                return ResourceManager.GetString("SelectSolidColorWindow_Просмотр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактирование.
        /// </summary>
        public static string SelectValueTypeWindow_Init_Редактирование {
            get {
                return ResourceManager.GetString("SelectValueTypeWindow_Init_Редактирование", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить на шаг выше по Z &apos;{0}&apos;.
        /// </summary>
        public static string ViewService_BringForward_Переместить_на_шаг_выше_по_Z__0_ {
            get {
                return ResourceManager.GetString("ViewService_BringForward_Переместить_на_шаг_выше_по_Z__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить на передний план &apos;{0}&apos;.
        /// </summary>
        public static string ViewService_BringToFront_Переместить_на_передний_план__0_ {
            get {
                return ResourceManager.GetString("ViewService_BringToFront_Переместить_на_передний_план__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Оптимизация Z-порядка - {0}.
        /// </summary>
        public static string ViewService_OptimizeZOrder_Оптимизация_Z_порядка___0_ {
            get {
                return ResourceManager.GetString("ViewService_OptimizeZOrder_Оптимизация_Z_порядка___0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить на  шаг ниже по Z &apos;{0}&apos;.
        /// </summary>
        public static string ViewService_SendBackward_Переместить_на__шаг_ниже_по_Z__0_ {
            get {
                return ResourceManager.GetString("ViewService_SendBackward_Переместить_на__шаг_ниже_по_Z__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить на задний план &apos;{0}&apos;.
        /// </summary>
        public static string ViewService_SendToBack_Переместить_на_задний_план__0_ {
            get {
                return ResourceManager.GetString("ViewService_SendToBack_Переместить_на_задний_план__0_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активность слоев.
        /// </summary>
        public static string Активность_слоев {
            get {
                return ResourceManager.GetString("Активность_слоев", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активность слоя.
        /// </summary>
        public static string Активность_слоя {
            get {
                return ResourceManager.GetString("Активность_слоя", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Верт..
        /// </summary>
        public static string Верт_ {
            get {
                return ResourceManager.GetString("Верт_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ветвление выбора.
        /// </summary>
        public static string Ветвление_выбора {
            get {
                return ResourceManager.GetString("Ветвление_выбора", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ветки.
        /// </summary>
        public static string Ветки {
            get {
                return ResourceManager.GetString("Ветки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видимость сетки.
        /// </summary>
        public static string Видимость_сетки {
            get {
                return ResourceManager.GetString("Видимость_сетки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видимость слоев.
        /// </summary>
        public static string Видимость_слоев {
            get {
                return ResourceManager.GetString("Видимость_слоев", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видимость слоя.
        /// </summary>
        public static string Видимость_слоя {
            get {
                return ResourceManager.GetString("Видимость_слоя", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вперед всех по Z.
        /// </summary>
        public static string Вперед_всех_по_Z {
            get {
                return ResourceManager.GetString("Вперед_всех_по_Z", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбор цвета.
        /// </summary>
        public static string Выбор_цвета {
            get {
                return ResourceManager.GetString("Выбор_цвета", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вызов.
        /// </summary>
        public static string Вызов {
            get {
                return ResourceManager.GetString("Вызов", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вынести из группы.
        /// </summary>
        public static string Вынести_из_группы {
            get {
                return ResourceManager.GetString("Вынести_из_группы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вынести элемент из текущей группы.
        /// </summary>
        public static string Вынести_элемент_из_текущей_группы {
            get {
                return ResourceManager.GetString("Вынести_элемент_из_текущей_группы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется первая ветка, удовлетворяющая условию.
        /// </summary>
        public static string Выполняется_первая_ветка__удовлетворяющая_условию {
            get {
                return ResourceManager.GetString("Выполняется_первая_ветка__удовлетворяющая_условию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание положения.
        /// </summary>
        public static string Выравнивание_положения {
            get {
                return ResourceManager.GetString("Выравнивание_положения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выравнивание размера.
        /// </summary>
        public static string Выравнивание_размера {
            get {
                return ResourceManager.GetString("Выравнивание_размера", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять вверх.
        /// </summary>
        public static string Выровнять_вверх {
            get {
                return ResourceManager.GetString("Выровнять_вверх", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять влево.
        /// </summary>
        public static string Выровнять_влево {
            get {
                return ResourceManager.GetString("Выровнять_влево", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять вниз.
        /// </summary>
        public static string Выровнять_вниз {
            get {
                return ResourceManager.GetString("Выровнять_вниз", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять вправо.
        /// </summary>
        public static string Выровнять_вправо {
            get {
                return ResourceManager.GetString("Выровнять_вправо", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять выбранные элементы по верхнему краю.
        /// </summary>
        public static string Выровнять_выбранные_элементы_по_верхнему_краю {
            get {
                return ResourceManager.GetString("Выровнять_выбранные_элементы_по_верхнему_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять выбранные элементы по левому краю.
        /// </summary>
        public static string Выровнять_выбранные_элементы_по_левому_краю {
            get {
                return ResourceManager.GetString("Выровнять_выбранные_элементы_по_левому_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять выбранные элементы по нижнему краю.
        /// </summary>
        public static string Выровнять_выбранные_элементы_по_нижнему_краю {
            get {
                return ResourceManager.GetString("Выровнять_выбранные_элементы_по_нижнему_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять выбранные элементы по правому краю.
        /// </summary>
        public static string Выровнять_выбранные_элементы_по_правому_краю {
            get {
                return ResourceManager.GetString("Выровнять_выбранные_элементы_по_правому_краю", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять выбранные элементы по центру вертикально.
        /// </summary>
        public static string Выровнять_выбранные_элементы_по_центру_вертикально {
            get {
                return ResourceManager.GetString("Выровнять_выбранные_элементы_по_центру_вертикально", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять выбранные элементы по центру горизонтально.
        /// </summary>
        public static string Выровнять_выбранные_элементы_по_центру_горизонтально {
            get {
                return ResourceManager.GetString("Выровнять_выбранные_элементы_по_центру_горизонтально", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять по центру.
        /// </summary>
        public static string Выровнять_по_центру {
            get {
                return ResourceManager.GetString("Выровнять_по_центру", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять положение элемента по сетке.
        /// </summary>
        public static string Выровнять_положение_элемента_по_сетке {
            get {
                return ResourceManager.GetString("Выровнять_положение_элемента_по_сетке", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выровнять размер элемента по сетке.
        /// </summary>
        public static string Выровнять_размер_элемента_по_сетке {
            get {
                return ResourceManager.GetString("Выровнять_размер_элемента_по_сетке", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Гориз..
        /// </summary>
        public static string Гориз_ {
            get {
                return ResourceManager.GetString("Гориз_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Действия.
        /// </summary>
        public static string Действия {
            get {
                return ResourceManager.GetString("Действия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Шаблоны алгоритмов.
        /// </summary>
        public static string Заголовок_ST {
            get {
                return ResourceManager.GetString("Заголовок_ST", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Изменить размер.
        /// </summary>
        public static string Изменить_размер {
            get {
                return ResourceManager.GetString("Изменить_размер", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Легенда.
        /// </summary>
        public static string Легенда {
            get {
                return ResourceManager.GetString("Легенда", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Локальные.
        /// </summary>
        public static string Локальные {
            get {
                return ResourceManager.GetString("Локальные", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Назад всех по Z.
        /// </summary>
        public static string Назад_всех_по_Z {
            get {
                return ResourceManager.GetString("Назад_всех_по_Z", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одновременное управление активностью всех слоев.
        /// </summary>
        public static string Одновременное_управление_активностью_всех_слоев {
            get {
                return ResourceManager.GetString("Одновременное_управление_активностью_всех_слоев", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одновременное управление видимостью всех слоев.
        /// </summary>
        public static string Одновременное_управление_видимостью_всех_слоев {
            get {
                return ResourceManager.GetString("Одновременное_управление_видимостью_всех_слоев", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ок.
        /// </summary>
        public static string Ок {
            get {
                return ResourceManager.GetString("Ок", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отладочные значения.
        /// </summary>
        public static string Отладочные_значения {
            get {
                return ResourceManager.GetString("Отладочные_значения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать отладочные значения на схеме.
        /// </summary>
        public static string Отображать_отладочные_значения_на_схеме {
            get {
                return ResourceManager.GetString("Отображать_отладочные_значения_на_схеме", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отражение вертикальное.
        /// </summary>
        public static string Отражение_вертикальное {
            get {
                return ResourceManager.GetString("Отражение_вертикальное", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отражение горизонтальное.
        /// </summary>
        public static string Отражение_горизонтальное {
            get {
                return ResourceManager.GetString("Отражение_горизонтальное", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отразить выделенные элементы вертикально.
        /// </summary>
        public static string Отразить_выделенные_элементы_вертикально {
            get {
                return ResourceManager.GetString("Отразить_выделенные_элементы_вертикально", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отразить выделенные элементы горизонтально.
        /// </summary>
        public static string Отразить_выделенные_элементы_горизонтально {
            get {
                return ResourceManager.GetString("Отразить_выделенные_элементы_горизонтально", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибки.
        /// </summary>
        public static string Ошибки {
            get {
                return ResourceManager.GetString("Ошибки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Палитра.
        /// </summary>
        public static string Палитра {
            get {
                return ResourceManager.GetString("Палитра", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметры.
        /// </summary>
        public static string Параметры {
            get {
                return ResourceManager.GetString("Параметры", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить.
        /// </summary>
        public static string Переместить {
            get {
                return ResourceManager.GetString("Переместить", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить выделенные элементы на задний план.
        /// </summary>
        public static string Переместить_выделенные_элементы_на_задний_план {
            get {
                return ResourceManager.GetString("Переместить_выделенные_элементы_на_задний_план", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить выделенные элементы на передний план.
        /// </summary>
        public static string Переместить_выделенные_элементы_на_передний_план {
            get {
                return ResourceManager.GetString("Переместить_выделенные_элементы_на_передний_план", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить выделенные элементы на шаг выше по Z.
        /// </summary>
        public static string Переместить_выделенные_элементы_на_шаг_выше_по_Z {
            get {
                return ResourceManager.GetString("Переместить_выделенные_элементы_на_шаг_выше_по_Z", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Переместить выделенные элементы на шаг ниже по Z.
        /// </summary>
        public static string Переместить_выделенные_элементы_на_шаг_ниже_по_Z {
            get {
                return ResourceManager.GetString("Переместить_выделенные_элементы_на_шаг_ниже_по_Z", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Повернуть.
        /// </summary>
        public static string Повернуть {
            get {
                return ResourceManager.GetString("Повернуть", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Повернуть выделенные элементы по часовой стрелке на 45&apos;.
        /// </summary>
        public static string Повернуть_выделенные_элементы_по_часовой_стрелке_на_45_ {
            get {
                return ResourceManager.GetString("Повернуть_выделенные_элементы_по_часовой_стрелке_на_45_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Повернуть выделенные элементы по часовой стрелке на 90&apos;.
        /// </summary>
        public static string Повернуть_выделенные_элементы_по_часовой_стрелке_на_90_ {
            get {
                return ResourceManager.GetString("Повернуть_выделенные_элементы_по_часовой_стрелке_на_90_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поворот на 45&apos;.
        /// </summary>
        public static string Поворот_на_45_ {
            get {
                return ResourceManager.GetString("Поворот_на_45_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поворот на 90&apos;.
        /// </summary>
        public static string Поворот_на_90_ {
            get {
                return ResourceManager.GetString("Поворот_на_90_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поместить в группу.
        /// </summary>
        public static string Поместить_в_группу {
            get {
                return ResourceManager.GetString("Поместить_в_группу", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Поместить выделенные элементы в новую группу (панель).
        /// </summary>
        public static string Поместить_выделенные_элементы_в_новую_группу__панель_ {
            get {
                return ResourceManager.GetString("Поместить_выделенные_элементы_в_новую_группу__панель_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предупреждения.
        /// </summary>
        public static string Предупреждения {
            get {
                return ResourceManager.GetString("Предупреждения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Привязка к сетке.
        /// </summary>
        public static string Привязка_к_сетке {
            get {
                return ResourceManager.GetString("Привязка_к_сетке", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Привязка положения и размера элементов к сетке.
        /// </summary>
        public static string Привязка_положения_и_размера_элементов_к_сетке {
            get {
                return ResourceManager.GetString("Привязка_положения_и_размера_элементов_к_сетке", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер сетки.
        /// </summary>
        public static string Размер_сетки {
            get {
                return ResourceManager.GetString("Размер_сетки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Распределить по верт..
        /// </summary>
        public static string Распределить_по_верт_ {
            get {
                return ResourceManager.GetString("Распределить_по_верт_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Распределить по гориз..
        /// </summary>
        public static string Распределить_по_гориз_ {
            get {
                return ResourceManager.GetString("Распределить_по_гориз_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Распределить элементы по вертикали.
        /// </summary>
        public static string Распределить_элементы_по_вертикали {
            get {
                return ResourceManager.GetString("Распределить_элементы_по_вертикали", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Распределить элементы по горизонтали.
        /// </summary>
        public static string Распределить_элементы_по_горизонтали {
            get {
                return ResourceManager.GetString("Распределить_элементы_по_горизонтали", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим выбора элементов. В этом режиме элементы выбираются по клику мыши. Возможно перемещение элементов за тело и связывание подэлементов перетаскиванием. При перетаскивании (начатом на пустом месте) отображается рамка выделения..
        /// </summary>
        public static string Режим_выбора_элементов__В_этом_режиме_элементы_выбираются_по_клику_мыши__Возможно_перемещение_элементов_за_тело_и_связывание_подэлементов_перетаскиванием__При_перетаскивании__начатом_на_пустом_месте___отображается_рамка_выделения_ {
            get {
                return ResourceManager.GetString("Режим_выбора_элементов__В_этом_режиме_элементы_выбираются_по_клику_мыши__Возможно_перемещение_элементов_за_тело_и_связывание_подэлементов_перетаскиванием__При_перетаскивании__начатом_на_пустом_месте___отображается_рамка_выделения_", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Режим масштабирования рамкой. В этом режиме элементы выбираются по клику мыши. При перетаскивании (начатом на любом месте) производится масштабирование рамкой. Перетаскивание элементов за тело и связывание подэлементов отключено. Данный режим можно временно установить при нажатой кнопке Shift, после отпускания Shift будет возвращен старый режим выделения..
        /// </summary>
        public static string Режим_масштабирования_рамкой__В_этом_режиме_элементы_выбираются_по_клику_мыши__При_перетаскивании__начатом_на_любом_месте_производится_масштабирование_рамкой__Перетаскивание_элементов_за_тело_и_связывание_подэлементов_отключено__Данный_режим_можно_временно_установить_при_нажатой_кнопке_Shift__после_отпускания_Shift_будет_возвращен_старый_режим_выделения_ {
            get {
                return ResourceManager.GetString("Режим_масштабирования_рамкой__В_этом_режиме_элементы_выбираются_по_клику_мыши__При_перетаскивании__начатом_на_любом_месте_производится_масштабирование_рамкой__Перетаскивание_элементов_за_тело_и_связывание_подэлементов_отключено__Данный_режим_можно_временно_установить_при_нажатой_кнопке_Shift__после_отпускания_Shift_будет_возвращен_старый_режим_выделения_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим связывания.
        /// </summary>
        public static string Режим_связывания {
            get {
                return ResourceManager.GetString("Режим_связывания", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим связывания переменных. Если режим отключен, связывание переменных невозможно.
        /// </summary>
        public static string Режим_связывания_переменных__Если_режим_отключен___связывание_переменных_невозможно {
            get {
                return ResourceManager.GetString("Режим_связывания_переменных__Если_режим_отключен___связывание_переменных_невозможно", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ресурсы.
        /// </summary>
        public static string Ресурсы {
            get {
                return ResourceManager.GetString("Ресурсы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связи.
        /// </summary>
        public static string Связи {
            get {
                return ResourceManager.GetString("Связи", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Силовые линии.
        /// </summary>
        public static string Силовые_линии {
            get {
                return ResourceManager.GetString("Силовые_линии", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Силовые элементы.
        /// </summary>
        public static string Силовые_элементы {
            get {
                return ResourceManager.GetString("Силовые_элементы", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скомпилированный код.
        /// </summary>
        public static string Скомпилированный_код {
            get {
                return ResourceManager.GetString("Скомпилированный_код", resourceCulture);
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
        ///   Ищет локализованную строку, похожую на Тип.
        /// </summary>
        public static string Тип {
            get {
                return ResourceManager.GetString("Тип", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить закладку.
        /// </summary>
        public static string Удалить_закладку {
            get {
                return ResourceManager.GetString("Удалить_закладку", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Управление активностью слоя. Элементы неактивных слоев не реагируют на действия мыши.
        /// </summary>
        public static string Управление_активностью_слоя__Элементы_неактивных_слоев_не_реагируют_на_действия_мыши {
            get {
                return ResourceManager.GetString("Управление_активностью_слоя__Элементы_неактивных_слоев_не_реагируют_на_действия_мыши", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Управление видимостью слоя. Невидимый слой не отображается в редакторе.
        /// </summary>
        public static string Управление_видимостью_слоя__Невидимый_слой_не_отображается_в_редакторе {
            get {
                return ResourceManager.GetString("Управление_видимостью_слоя__Невидимый_слой_не_отображается_в_редакторе", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Управление отображением сетки.
        /// </summary>
        public static string Управление_отображением_сетки {
            get {
                return ResourceManager.GetString("Управление_отображением_сетки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Условия.
        /// </summary>
        public static string Условия {
            get {
                return ResourceManager.GetString("Условия", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Элементы схемы.
        /// </summary>
        public static string Элементы_схемы {
            get {
                return ResourceManager.GetString("Элементы_схемы", resourceCulture);
            }
        }
    }
}
