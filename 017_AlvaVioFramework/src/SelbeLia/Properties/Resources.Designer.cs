namespace AlvaVio.Framework.SelbeLia.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlvaVio.Framework.SelbeLia.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на &quot;extract&quot;.
        /// </summary>
        public static string but10_CommandParameter {
            get {
                return ResourceManager.GetString("but10_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;open&quot;.
        /// </summary>
        public static string but100_CommandParameter {
            get {
                return ResourceManager.GetString("but100_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;documents&quot;.
        /// </summary>
        public static string but101_CommandParameter {
            get {
                return ResourceManager.GetString("but101_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;link&quot;.
        /// </summary>
        public static string but102_CommandParameter {
            get {
                return ResourceManager.GetString("but102_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;check-clock&quot;.
        /// </summary>
        public static string but103_CommandParameter {
            get {
                return ResourceManager.GetString("but103_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;check-equality&quot;.
        /// </summary>
        public static string but104_CommandParameter {
            get {
                return ResourceManager.GetString("but104_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;arrows-h&quot;.
        /// </summary>
        public static string but105_CommandParameter {
            get {
                return ResourceManager.GetString("but105_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;letter-arial-a&quot;.
        /// </summary>
        public static string but106_CommandParameter {
            get {
                return ResourceManager.GetString("but106_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;puzzle&quot;.
        /// </summary>
        public static string but107_CommandParameter {
            get {
                return ResourceManager.GetString("but107_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;globe2&quot;.
        /// </summary>
        public static string but108_CommandParameter {
            get {
                return ResourceManager.GetString("but108_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;print&quot;.
        /// </summary>
        public static string but11_CommandParameter {
            get {
                return ResourceManager.GetString("but11_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;execute&quot;.
        /// </summary>
        public static string but12_CommandParameter {
            get {
                return ResourceManager.GetString("but12_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;arrow-up&quot;.
        /// </summary>
        public static string but2_CommandParameter {
            get {
                return ResourceManager.GetString("but2_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;chart-line&quot;.
        /// </summary>
        public static string but25_CommandParameter {
            get {
                return ResourceManager.GetString("but25_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;arrow-right&quot;.
        /// </summary>
        public static string but3_CommandParameter {
            get {
                return ResourceManager.GetString("but3_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;trend-down&quot;.
        /// </summary>
        public static string but301_CommandParameter {
            get {
                return ResourceManager.GetString("but301_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;trend-up&quot;.
        /// </summary>
        public static string but303_CommandParameter {
            get {
                return ResourceManager.GetString("but303_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;camera-tag&quot;.
        /// </summary>
        public static string but304_CommandParameter {
            get {
                return ResourceManager.GetString("but304_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;point-updates&quot;.
        /// </summary>
        public static string but305_CommandParameter {
            get {
                return ResourceManager.GetString("but305_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;arrow-down&quot;.
        /// </summary>
        public static string but32_CommandParameter {
            get {
                return ResourceManager.GetString("but32_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;copy&quot;.
        /// </summary>
        public static string but4_CommandParameter {
            get {
                return ResourceManager.GetString("but4_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;edit-file&quot;.
        /// </summary>
        public static string but5_CommandParameter {
            get {
                return ResourceManager.GetString("but5_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;all-in&quot;.
        /// </summary>
        public static string but6_CommandParameter {
            get {
                return ResourceManager.GetString("but6_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;dechart&quot;.
        /// </summary>
        public static string but7_CommandParameter {
            get {
                return ResourceManager.GetString("but7_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;schedule&quot;.
        /// </summary>
        public static string but8_CommandParameter {
            get {
                return ResourceManager.GetString("but8_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;qrcode&quot;.
        /// </summary>
        public static string but9_CommandParameter {
            get {
                return ResourceManager.GetString("but9_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;substation_driver&quot;.
        /// </summary>
        public static string butDigitalSubstation_CommandParameter {
            get {
                return ResourceManager.GetString("butDigitalSubstation_CommandParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Ссылка&quot;.
        /// </summary>
        public static string ChannelType_Reference_Ссылка {
            get {
                return ResourceManager.GetString("ChannelType_Reference_Ссылка", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Значение&quot;.
        /// </summary>
        public static string ChannelType_Value_Значение {
            get {
                return ResourceManager.GetString("ChannelType_Value_Значение", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Не задана&quot;.
        /// </summary>
        public static string PlatformTypes_NoType_Не_задана {
            get {
                return ResourceManager.GetString("PlatformTypes_NoType_Не_задана", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Пример 1&quot;.
        /// </summary>
        public static string Быстрый_старт__Пример_1 {
            get {
                return ResourceManager.GetString("Быстрый_старт__Пример_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Пример 2&quot;.
        /// </summary>
        public static string Быстрый_старт__Пример_2 {
            get {
                return ResourceManager.GetString("Быстрый_старт__Пример_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Пример 3&quot;.
        /// </summary>
        public static string Быстрый_старт__Пример_3 {
            get {
                return ResourceManager.GetString("Быстрый_старт__Пример_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Видеоуроки&quot;.
        /// </summary>
        public static string Видеоуроки {
            get {
                return ResourceManager.GetString("Видеоуроки", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;Открыть страницу с видеоуроками SelbeLia&quot;.
        /// </summary>
        public static string Открыть_страницу_с_видеоуроками {
            get {
                return ResourceManager.GetString("Открыть_страницу_с_видеоуроками", resourceCulture);
            }
        }
    }
}
