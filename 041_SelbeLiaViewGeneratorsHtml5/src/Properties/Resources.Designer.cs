namespace SelbeLia.View.Generators.Html5.Properties {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelbeLia.View.Generators.Html5.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Значение цвета &apos;{0}&apos; не поддерживается. Будет использован прозрачный цвет.
        /// </summary>
        internal static string BridgeConverter_ConvertColor_Значение_цвета__0__не_поддерживается__Будет_использован_прозрачный_цвет {
            get {
                return ResourceManager.GetString("BridgeConverter_ConvertColor_Значение_цвета__0__не_поддерживается__Будет_использован_прозрачный_цвет", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Два параметра с одинаковой ролью. Последний параметр будет проигнорирован.
        /// </summary>
        internal static string EventsProcessor_Process_Два_параметра_с_одинаковой_ролью__последний_параметр_будет_проигнорирован {
            get {
                return ResourceManager.GetString("EventsProcessor_Process_Два_параметра_с_одинаковой_ролью__последний_параметр_будет_проигно" +
                        "рирован", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Для опорных точек источника в конвертации для точки {0} ({1}) должно быть задано значение..
        /// </summary>
        internal static string Html5ModelBridge_Process_Для_опорных_точек_источника_в_конвертации_для_точки__0___1___должно_быть_задано_значение_ {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Для_опорных_точек_источника_в_конвертации_для_точки__0___1___до" +
                        "лжно_быть_задано_значение_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Для опорных точек источника в конвертации для точки {0} ({1}) допустимы только численные или булевские значения..
        /// </summary>
        internal static string Html5ModelBridge_Process_Для_опорных_точек_источника_в_конвертации_для_точки__0___1___допустимы_только_численные_или_булевские_значения_ {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Для_опорных_точек_источника_в_конвертации_для_точки__0___1___до" +
                        "пустимы_только_численные_или_булевские_значения_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Для опорных точек источника в конвертации не должно быть повторяющихся значений..
        /// </summary>
        internal static string Html5ModelBridge_Process_Для_опорных_точек_источника_в_конвертации_не_должно_быть_повторяющихся_значений_ {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Для_опорных_точек_источника_в_конвертации_не_должно_быть_повторя" +
                        "ющихся_значений_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Не выбрано окно для открытия у действия открытия окна {0} / {1}! Действие будет проигнорировано.
        /// </summary>
        internal static string Html5ModelBridge_Process_Не_выбрано_окно_для_открытия_у_действия_открытия_окна__0___1____Действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Не_выбрано_окно_для_открытия_у_действия_открытия_окна__0___1___" +
                        "_Действие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Не выбрано окно для печати у действия открытия окна печати {0} / {1}! Действие будет проигнорировано.
        /// </summary>
        internal static string Html5ModelBridge_Process_Не_выбрано_окно_для_печати_у_действия_открытия_окна_печати__0___1____Действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Не_выбрано_окно_для_печати_у_действия_открытия_окна_печати__0__" +
                        "_1____Действие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Не задан приемник у действия установки параметра {0} / {1}! Действие будет проигнорировано.
        /// </summary>
        internal static string Html5ModelBridge_Process_Не_задан_приемник_у_действия_установки_параметра__0___1____Действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Не_задан_приемник_у_действия_установки_параметра__0___1____Дейст" +
                        "вие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Не задана программа у действия запуска программы {0} / {1}! Действие будет проигнорировано.
        /// </summary>
        internal static string Html5ModelBridge_Process_Не_задана_программа_у_действия_запуска_программы__0___1____Действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Не_задана_программа_у_действия_запуска_программы__0___1____Дейс" +
                        "твие_будет_проигнорировано", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Не удается найти источник значений для связи {1} - {0}! Связь будет проигнорирована.
        /// </summary>
        internal static string Html5ModelBridge_Process_Не_удается_найти_источник_значений_для_связи__1___0____Связь_будет_проигнорирована {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Не_удается_найти_источник_значений_для_связи__1___0____Связь_буд" +
                        "ет_проигнорирована", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Неизвестный тип действия {0} / {1}! Действие будет проигнорировано.
        /// </summary>
        internal static string Html5ModelBridge_Process_Неизвестный_тип_действия__0___1____Действие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Неизвестный_тип_действия__0___1____Действие_будет_проигнорирова" +
                        "но", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Неизвестный тип действия связи! Связь будет проигнорирована.
        /// </summary>
        internal static string Html5ModelBridge_Process_Неизвестный_тип_действия_связи__Связь_будет_проигнорирована {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Неизвестный_тип_действия_связи__Связь_будет_проигнорирована", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Неизвестный тип события {0} / {1}! Событие будет проигнорировано.
        /// </summary>
        internal static string Html5ModelBridge_Process_Неизвестный_тип_события__0___1____Событие_будет_проигнорировано {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Неизвестный_тип_события__0___1____Событие_будет_проигнорировано" +
                        "", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Ошибка добавления действия {0} / {1} / {2}.
        /// </summary>
        internal static string Html5ModelBridge_Process_Ошибка_добавления_действия__0___1______2_ {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Ошибка_добавления_действия__0___1______2_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную Стартовое окно не обнаружено!.
        /// </summary>
        internal static string Html5ModelBridge_Process_Стартовое_окно_не_обнаружено {
            get {
                return ResourceManager.GetString("Html5ModelBridge_Process_Стартовое_окно_не_обнаружено", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную . 
        /// </summary>
        internal static string Html5ModelBridge_SetParameter_ {
            get {
                return ResourceManager.GetString("Html5ModelBridge_SetParameter_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную . Неподдерживаемый тип параметра &apos;{0} / {1}&apos; для объекта &apos;{2} / {3}&apos;! Данный параметер будет проигнорирован..
        /// </summary>
        internal static string Html5ModelBridge_SetParameter_Неподдерживаемый_тип_параметра__0___1___для_объекта__2___3____Данный_параметер_будет_проигнорирован {
            get {
                return ResourceManager.GetString("Html5ModelBridge_SetParameter_Неподдерживаемый_тип_параметра__0___1___для_объекта__2___3" +
                        "____Данный_параметер_будет_проигнорирован", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную . Тип &apos;{0}&apos; не поддерживает параметер &apos;{1} / {2}&apos;.
        /// </summary>
        internal static string Html5ModelBridge_SetParameter_Тип__0__не_поддерживает_параметер__1__2_ {
            get {
                return ResourceManager.GetString("Html5ModelBridge_SetParameter_Тип__0__не_поддерживает_параметер__1__2_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, аналогичную . 
        /// </summary>
        internal static string Html5ModelBridge_SetPenParameters_ {
            get {
                return ResourceManager.GetString("Html5ModelBridge_SetPenParameters_", resourceCulture);
            }
        }
    }
}
