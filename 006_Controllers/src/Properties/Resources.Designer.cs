namespace Controllers.Properties {
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и снова запустите ResGen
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Controllers.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Для &quot;{0}&quot; назначено более одного протокола &quot;{1}&quot;.
        ///  Для порта допускается только один протокол.
        /// </summary>
        public static string ControllerConfigurationService_AddIOPort_Для___0___назначено_более_одного_протокола___1__ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_AddIOPort_Для___0___назначено_более_одного_протокола___1__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для &quot;{0}&quot; назначено несколько протоколов.
        ///Для данного порта допускается только один протокол..
        /// </summary>
        public static string ControllerConfigurationService_AddIOPort_Для___0___назначено_несколько_протоколов__Для_данного_порта_допускается_только_один_ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_AddIOPort_Для___0___назначено_несколько_протоколов__Для_данного_порта_допускается_только_один_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для &quot;{0}&quot; не назначен протокол..
        /// </summary>
        public static string ControllerConfigurationService_AddIOPort_Для___0___не_назначен_протокол {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_AddIOPort_Для___0___не_назначен_протокол", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;{0}&quot;: Указан недопустимый номер порта &quot;{1}&quot;.
        /// </summary>
        public static string ControllerConfigurationService_AddSerialTask__0____Указан_недопустимый_номер_порта___1__ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_AddSerialTask__0____Указан_недопустимый_номер_порта___1__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для &quot;{0}&quot; назначен неподдерживаемый протокол &quot;{1}&quot;.
        /// </summary>
        public static string ControllerConfigurationService_AddSerialTask_Для___0___назначен_неподдерживаемый_протокол___1__ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_AddSerialTask_Для___0___назначен_неподдерживаемый_протокол___1__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не определен тип программы &quot;{0}&quot;..
        /// </summary>
        public static string ControllerConfigurationService_CompileCodeSection_Не_определен_тип_программы__0__ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_CompileCodeSection_Не_определен_тип_программы__0__", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;{0}&quot; имеет больше одного отношения чтения..
        /// </summary>
        public static string ControllerConfigurationService_GenerateProgramCode__0__имеет_большего_одного_отношения_чтения_ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_GenerateProgramCode__0__имеет_большего_одного_отношения_чтения_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на нет типа.
        /// </summary>
        public static string ControllerConfigurationService_GetAtrType__нет_типа_ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_GetAtrType__нет_типа_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;{0}&quot;: имеет больше одного отношения передачи данных..
        /// </summary>
        public static string ControllerConfigurationService_GetReadAtrAttr__0__имеет_большего_одного_отношения_передачи_данных_ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_GetReadAtrAttr__0__имеет_большего_одного_отношения_передачи_данных_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В задачу узла &quot;{0}&quot; назначена программа &quot;{1}&quot; другого узла &quot;{2}&quot;..
        /// </summary>
        public static string ControllerConfigurationService_GetSTCode_В_задачу_узла__0__назначена_программа__1__другого_узла__2_ {
            get {
                return ResourceManager.GetString("ControllerConfigurationService_GetSTCode_В_задачу_узла__0__назначена_программа__1__другого" +
                        "_узла__2_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Входной регистр.
        /// </summary>
        public static string ModbusParamType_ВходнойРегистр {
            get {
                return ResourceManager.GetString("ModbusParamType_ВходнойРегистр", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дискретный вход.
        /// </summary>
        public static string ModbusParamType_ДискретныйВход {
            get {
                return ResourceManager.GetString("ModbusParamType_ДискретныйВход", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Логическая ячейка.
        /// </summary>
        public static string ModbusParamType_ЛогическаяЯчейка {
            get {
                return ResourceManager.GetString("ModbusParamType_ЛогическаяЯчейка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Регистр хранения.
        /// </summary>
        public static string ModbusParamType_РегистрХранения {
            get {
                return ResourceManager.GetString("ModbusParamType_РегистрХранения", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Беззнаковый целый.
        /// </summary>
        public static string ModbusValueType_БеззнаковыйЦелый {
            get {
                return ResourceManager.GetString("ModbusValueType_БеззнаковыйЦелый", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Беззнаковый целый (4 байта).
        /// </summary>
        public static string ModbusValueType_БеззнаковыйЦелый4Байта {
            get {
                return ResourceManager.GetString("ModbusValueType_БеззнаковыйЦелый4Байта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вещественный.
        /// </summary>
        public static string ModbusValueType_Вещественный {
            get {
                return ResourceManager.GetString("ModbusValueType_Вещественный", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вещественный (8 байт).
        /// </summary>
        public static string ModbusValueType_Вещественный8Байт {
            get {
                return ResourceManager.GetString("ModbusValueType_Вещественный8Байт", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Логический.
        /// </summary>
        public static string ModbusValueType_Логический {
            get {
                return ResourceManager.GetString("ModbusValueType_Логический", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По умолчанию.
        /// </summary>
        public static string ModbusValueType_ПоУмолчанию {
            get {
                return ResourceManager.GetString("ModbusValueType_ПоУмолчанию", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целый.
        /// </summary>
        public static string ModbusValueType_Целый {
            get {
                return ResourceManager.GetString("ModbusValueType_Целый", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целый (4 байта).
        /// </summary>
        public static string ModbusValueType_Целый4Байта {
            get {
                return ResourceManager.GetString("ModbusValueType_Целый4Байта", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на По изменению.
        /// </summary>
        public static string ModbusWriteCondition_ByChange_По_изменению {
            get {
                return ResourceManager.GetString("ModbusWriteCondition_ByChange_По_изменению", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Периодически.
        /// </summary>
        public static string ModbusWriteCondition_ByTime_Периодически {
            get {
                return ResourceManager.GetString("ModbusWriteCondition_ByTime_Периодически", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Чет.
        /// </summary>
        public static string ParityEnum_Even_Чет {
            get {
                return ResourceManager.GetString("ParityEnum_Even_Чет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет.
        /// </summary>
        public static string ParityEnum_No_Нет {
            get {
                return ResourceManager.GetString("ParityEnum_No_Нет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нечет.
        /// </summary>
        public static string ParityEnum_Odd_Нечет {
            get {
                return ResourceManager.GetString("ParityEnum_Odd_Нечет", resourceCulture);
            }
        }
    }
}
