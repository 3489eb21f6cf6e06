using System.Reflection;
using TranslatorST.Metadata;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SelbeLia.View.Model.DataModel.Themes;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Компонент пользовательского интерфейса.
    /// </summary>
    public class Element : BaseIDElement
    {
        /// <summary>
        /// Роль: Кнопка
        /// </summary>
        public const string ButtonElementRole = "Button";

        /// <summary>
        /// Роль: Картинка
        /// </summary>
        public const string ImageElementRole = "Image";

        /// <summary>
        /// Роль: Панель - холст
        /// </summary>
        public const string PanelCanvasElementRole = "Panel.Canvas";

        /// <summary>
        /// Роль: Панель - таблица
        /// </summary>
        public const string PanelGridElementRole = "Panel.Grid";

        /// <summary>
        /// Роль: Панель - стек
        /// </summary>
        public const string PanelStackElementRole = "Panel.Stack";

        /// <summary>
        /// Роль: Панель - док
        /// </summary>
        public const string PanelDockElementRole = "Panel.Dock";

        /// <summary>
        /// Роль: Панель - вкладки
        /// </summary>
        public const string PanelTabControlElementRole = "Panel.TabControl";

        /// <summary>
        /// Роль: Ползунок
        /// </summary>
        public const string SliderElementRole = "Slider";

        /// <summary>
        /// Роль: Строка прогресса
        /// </summary>
        public const string ProgressElementRole = "Progress";

        /// <summary>
        /// Роль: Поле ввода
        /// </summary>
        public const string TextInputElementRole = "TextInput";

        /// <summary>
        /// Роль: Поле вывода
        /// </summary>
        public const string TextOutputElementRole = "TextOutput";

        /// <summary>
        /// Роль: Часы
        /// </summary>
        public const string ClockElementRole = "Clock";

        /// <summary>
        /// Роль: Гиперссылка
        /// </summary>
        public const string HyperlinkElementRole = "Hyperlink";

        /// <summary>
        /// Роль:Видео
        /// </summary>
        public const string VideoElementRole = "Video";

        /// <summary>
        /// Роль: Флажок
        /// </summary>
        public const string CheckBoxElementRole = "CheckBox";

        /// <summary>
        /// Роль: Кнопка переключения
        /// </summary>
        public const string ToggleButtonElementRole = "ToggleButton";

        /// <summary>
        /// Роль: Геометрия
        /// </summary>
        public const string GeometryElementRole = "Geometry";

        /// <summary>
        /// Роль: Линия
        /// </summary>
        public const string LineGeometryElementRole = "LineGeometry";

        /// <summary>
        /// Роль: Кривая Безье
        /// </summary>
        public const string CustomGeometryElementRole = "CustomGeometry";

        /// <summary>
        /// Роль: Полигон
        /// </summary>
        public const string PolygonGeometryElementRole = "PolygonGeometry";

        /// <summary>
        /// Роль: ComboBox
        /// </summary>
        public const string ComboBoxElementRole = "ComboBox";

        /// <summary>
        /// Роль: Поле ввода пароля
        /// </summary>
        public const string PasswordBoxElementRole = "PasswordBox";

        /// <summary>
        /// Роль: Поле числового выбора
        /// </summary>
        public const string NumericUpDownElementRole = "NumericUpDown";

        /// <summary>
        /// Роль: Переключатель
        /// </summary>
        public const string RadioButtonElementRole = "RadioButton";

        /// <summary>
        /// Роль: Клавиатура
        /// </summary>
        public const string KeyboardElementRole = "Keyboard";

        /// <summary>
        /// Роль: Выбор даты
        /// </summary>
        public const string DateTimePickerElementRole = "DateTimePicker";

        /// <summary>
        /// роль линии
        /// </summary>
        public const string LineElementRole = "Line";

        public const string FrameElementRole = "Frame";

        public const string TrendElementRole = "Trend";

        public const string SVGRole = "SVG";

        /// <summary>
        /// Журнал событий.
        /// </summary>
        public const string JournalElementRole = "Journal";

        public const string DataTableRole = "DataTable";
        public const string MessageIndicatorRole = "MessageIndicator";
        public const string TaskBarRole = "TaskBar";


        /// <summary>
        /// When set, the element refers to a type rather than defining its own content.
        /// </summary>
        public UID TypeID; //Если задано, то это ссылка на тип (то есть создать Parameter c TypeReference=true)

        public Parameter[] Parameters;

        public Element[] Elements;

        public Event[] Events;

        public Resource[] Resources;

        public Trigger[] Triggers;

        public Method[] Methods;

        public Permission[] Permissions;

        /// <summary>
        /// Not set by either constructor, so it starts at zero.
        /// </summary>
        public long ObjectId;

        public int ServerTaskId;

        public string Role;

        public bool HasConnections;

        /// <summary>
        /// ServerTaskId starts at -1 here; the parameterless constructor leaves it at 0.
        /// </summary>
        public Element(UID parent)
            : base(parent)
        {
            Parent = parent;
            ServerTaskId = -1;
        }

        /// <summary>
        /// Parameterless constructor for XML deserialization; ServerTaskId stays 0 rather than -1.
        /// </summary>
        public Element()
        {
        }


        /// <summary>
        /// Built on first use from the role constants, each mapped to itself; the lazy set-up has
        /// no locking.
        /// </summary>
        private static Dictionary<string, string> _roles;

        private static Dictionary<string, string> Roles
        {
            get
            {
                if (_roles == null)
                {
                    _roles = new Dictionary<string, string>();
                    // Every public const string of Element becomes a known role, so adding a
                    // constant registers a role with no further change. Any other public const
                    // added here would be picked up as well.
                    FieldInfo[] roleNamesFields = typeof(Element).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    foreach (FieldInfo roleNamesField in roleNamesFields)
                    {
                        // Only const fields qualify; static readonly fields are excluded. Two
                        // constants with the same value would make Add throw.
                        if (roleNamesField.IsLiteral && !roleNamesField.IsInitOnly)
                            _roles.Add(roleNamesField.GetRawConstantValue().ToString(), roleNamesField.GetRawConstantValue().ToString());
                    }
                }
                return _roles;
            }
        }

        /// <summary>
        /// Проверяет, является ли заданная роль ролью элемента пользовательского интерфейса.
        /// </summary>
        /// <param name="role"></param>
        /// <returns>True, если заданная роль является ролью элемента пользовательского интерфейса</returns>
        public static bool IsMainRole(string role)
        {
            // Null or empty is never a role.
            if (string.IsNullOrEmpty(role))
                return false;

            // Any string containing "svg:" counts as a role, even if not declared as a constant.
            return Roles.ContainsKey(role) || role.Contains("svg:");
        }

        /// <summary>
        /// True only for the five Panel roles; any other role, or null or empty, returns false.
        /// </summary>
        public static bool IsPanel(string role)
        {
            if (string.IsNullOrEmpty(role))
                return false;

            return role == Element.PanelGridElementRole ||
                   role == Element.PanelCanvasElementRole ||
                   role == Element.PanelDockElementRole ||
                   role == Element.PanelStackElementRole ||
                   role == Element.PanelTabControlElementRole;
        }


        //необходимо для Element.Parameters
        [XmlAttribute]
        public string XType
        {
            get
            {
                // Falls back to "Pixel" when Parameters is null or has no "XType" parameter; a
                // found parameter returns its Value even if that is null.
                var param = Parameters?.FirstOrDefault(c => c.Role == "XType");
                return param == null ? "Pixel" : param.Value;
            }
        }

        /// <summary>
        /// Same rule as XType, read from the "YType" parameter.
        /// </summary>
        [XmlAttribute]
        public string YType
        {
            get
            {
                var param = Parameters?.FirstOrDefault(c => c.Role == "YType");
                return param == null ? "Pixel" : param.Value;
            }
        }

        /// <summary>
        /// true, если скрипт лежит в дереве объектов
        /// </summary>
        [XmlAttribute]
        public string TreeObject;

    }
}
