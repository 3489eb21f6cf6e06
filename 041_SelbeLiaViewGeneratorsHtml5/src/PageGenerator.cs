/*
 * Turns an AdaptedRoot model into one HTML page string built from custom elements. Process copies
 * the root's role map, element lookup and adaptation flag into fields, fills the lookup tables,
 * then BuildPage writes three parts: the head, with a template per window and per typed SVG
 * resource; the body, with one window; and a module script that imports and registers the
 * components for the roles in use. Each element is rendered by looking up its role in
 * contentHolder. Each renderer turns the element's known parameters into lowercase attributes and
 * its events into on-handlers. The tables are filled with Add, so an instance can run Process only
 * once.
 */
using SelbeLia.View.Generators.Html5.Adapter;
using SelbeLia.View.Model.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace SelbeLia.View.Generators.Html5
{

    
    /// <summary>
    /// Holds per-page state in instance fields, so one instance serves one page.
    /// </summary>
    class PageGenerator
    {
        // набор полезных для построения страницы хэш таблиц ===>
        Dictionary<string, getAttribute> attributesHolder = new Dictionary<string, getAttribute>();
        /// <summary>
        /// Maps a role name to the function that renders an element of that role; an element whose
        /// role has no entry renders as nothing.
        /// </summary>
        Dictionary<string, getHTML> contentHolder = new Dictionary<string, getHTML>();
        // типы окон нашего приложения, ищутся по Uid 
        Dictionary<string, string> rolesId = new Dictionary<string, string>();
        /// <summary>
        /// Element lookup by id, taken from the root's ParentalList; frames find the window they
        /// embed here, and progress bars read a missing Orientation from their type here.
        /// </summary>
        Dictionary<string, AdaptedElement> typesDictionary = new Dictionary<string, AdaptedElement>();
        /// <summary>
        /// Distinct role names in use: the values of RolesId plus Window. CreateScriptBlock walks
        /// it twice, so each import and define line is written at most once. A role that only
        /// appears as an element's own Role and never as a RolesId value gets no import or define
        /// line.
        /// </summary>
        HashSet<string> roles;
        /// <summary>
        /// Role name to the ES module import line for that role's component class.
        /// </summary>
        Dictionary<string, string> importDict = new Dictionary<string, string>();
        /// <summary>
        /// Role name to the customElements.define call that registers that role's tag.
        /// </summary>
        Dictionary<string, string> defineDict = new Dictionary<string, string>();

        /// <summary>
        /// Turns a parameter value into attribute text; every registered converter is just
        /// ToString.
        /// </summary>
        delegate string getAttribute(object x);
        /// <summary>
        /// Renders one element to markup.
        /// </summary>
        delegate StringBuilder getHTML(AdaptedElement x);


        /// <summary>
        /// When true, sizes are written relative to the parent (percent) or the viewport (vh)
        /// instead of in pixels; a null PageAdaptation counts as false.
        /// </summary>
        bool mainScreenAdaptation;

        /// <summary>
        /// Entry point. The fields must be set before FillDictionaries and BuildPage run, because
        /// rendering reads rolesId, typesDictionary, roles and mainScreenAdaptation throughout.
        /// </summary>
        public string Process(AdaptedRoot root)
        {
            rolesId = root.RolesId;
            roles = new HashSet<string>(rolesId.Values);
            // Added unconditionally so the window component is always imported and registered,
            // since CreateBody always writes an ms-window.
            roles.Add("Window"); // для тех которые "типизированы" и по этому роль не подсмотреть у них
            typesDictionary = root.ParentalList;
            mainScreenAdaptation = root.PageAdaptation ?? false;
            // Must precede BuildPage: every renderer and the script block read the tables filled
            // here.
            FillDictionaries();
            return BuildPage(root);
        }

        /// <summary>
        /// Gives the main screen its box. With adaptation on, the height is fixed at 100vh and the
        /// width keeps the aspect ratio: 1920 by 1080 gives width 177.77…vh. With adaptation off,
        /// the raw pixel sizes are used. A missing Width or Height falls back to 0.
        /// </summary>
        string CreateMainScreenSizes(AdaptedElement element)
        {
            double pageWidth = Convert.ToDouble(TryGetParameterValue(element, "Width", 0));
            double pageHeight = Convert.ToDouble(TryGetParameterValue(element, "Height", 0));

            if (mainScreenAdaptation)
            {
                double relation = (pageWidth / pageHeight) * 100;
                return $"style='position:absolute; width:{relation}vh; height:100vh;'";
            }
            else
            {
                return $"style='position:absolute; width:{pageWidth}px; height:{pageHeight}px;'";
            }
        }

        /// <summary>
        /// Builds a CSS style attribute: fixed positioning and clipping, then the concatenated
        /// property text, shadow, transform and box sizes, then any extra CSS passed in addivities.
        /// The result of CreateProperties is also written in front of the attribute.
        /// </summary>
        string CreateComputedStyle(AdaptedElement element, string role, bool sizeToContentFlag = false, string addivities = "")
        {
            string wordvariable = CreateProperties(element, attributesHolder);
            string shadow = GetShadow(element, role);
            string transform = GetTransform(element);
            string properties = CreateProperties(element, attributesHolder);
            string elementSizes = GetSizes(element, sizeToContentFlag);
            return wordvariable + $" style='position:absolute; overflow:hidden; background-size:100% 100%; " + properties + shadow + transform + elementSizes + addivities + "'";
        }

        // атрибуты типа задаются из проперти

        string CreateProperties(AdaptedElement type, Dictionary<string, getAttribute> propsDict)
        {
            string result = "";
            foreach (KeyValuePair<string, Parameter> parameter in type.Parameters)
            {
                if (propsDict.TryGetValue(parameter.Key, out getAttribute functionResult))
                {
                    if (!String.IsNullOrEmpty(parameter.Value.Value))
                        result += functionResult(parameter.Value.Value);
                }
            }
            return result;
        }

        // ==========================================================
        string GetBackground(string property)
        {
            // если задается как градиент, то разберем как обработать список цветов
            string[] data = property.Split(' ');

            // A single token is a plain color. Several tokens mean a direction keyword followed by
            // the colors, for example "TopGradient #FF000000 #FFFFFFFF".
            if (data.Length == 1)
                return ConvertAlfaColor(data[0]);
            string background = string.Empty;
            // Each direction keyword names the side the gradient starts from, so the CSS direction
            // is the opposite side: TopGradient becomes "to bottom".
            switch (data[0])
            {
                case "TopGradient":
                    background = "linear-gradient(to bottom,";
                    break;
                case "BottomGradient":
                    background = "linear-gradient(to top,";
                    break;
                case "RightGradient":
                    background = "linear-gradient(to left,";
                    break;
                case "LeftGradient":
                    background = "linear-gradient(to right,";
                    break;
                case "BottomRightGradient":
                    background = "linear-gradient(to top left,";
                    break;
                case "TopLeftGradient":
                    background = "linear-gradient(to bottom right,";
                    break;
                case "TopRightGradient":
                    background = "linear-gradient(to bottom left,";
                    break;
                case "BottomLeftGradient":
                    background = "linear-gradient(to top right,";
                    break;
                case "RadialGradient":
                    // Radial form: tokens 3 and 4 are the center as fractions of the box, and
                    // tokens 5 and 6 are the radii. Colors start at token 7. relation is 100 minus
                    // 100 divided by the color count, using integer division. With two colors that
                    // is 100 - 50 = 50, so a radius token of 0.8 becomes 40%.
                    double relation = Math.Ceiling((double)(100 - (100 / (data.Length - 7)))); // оставшаяся заполняемая зона в процентах
                    string rgb = String.Join(",", data.Skip(7).Select(x => ConvertAlfaColor(x)));
                    // Center fractions are scaled to percent, so 0.5 becomes 50.
                    string cx = ((Convert.ToDouble(data[3])) * 100).ToString();
                    string cy = ((Convert.ToDouble(data[4])) * 100).ToString();
                    string rx = (Convert.ToDouble(data[5]) * relation).ToString();
                    string ry = (Convert.ToDouble(data[6]) * relation).ToString();
                    // The radial branch returns here with a trailing semicolon; unlike the linear
                    // branch, it never reaches the shared color join below.
                    return "radial-gradient(" + rx + "% " + ry + "% at " + cx + "% " + cy + "%, " + rgb + ");";
            }
            // Tokens after the direction keyword are the color stops, each converted from
            // alpha-first to alpha-last order.
            string colors = String.Join(",", data.Skip(1).Select(x => ConvertAlfaColor(x)));
            return background + " " + colors + ")";
        }

        /// <summary>
        /// Moves the alpha byte of a nine-character #AARRGGBB color to the end, giving the CSS
        /// #RRGGBBAA form: #80FF0000 becomes #FF000080. Any other string, including a color without
        /// #, is returned unchanged.
        /// </summary>
        string ConvertAlfaColor(string color)
        {
            if (color.Length == 9 && color[0] == '#') // значит в MS передадут без оформления так что, это будет правильно
            {
                string alfa = "" + color[1] + color[2];
                return "#" + color.Substring(3) + alfa;
            }
            else
                return color;
        }
        // ==============================
        string GetShadow(AdaptedElement element, string role)
        {
            // A missing ShadowSize reads as "0", and then no shadow CSS is produced. The test is
            // textual, so only the exact string "0" disables the shadow.
            string size = TryGetParameterValue(element, "ShadowSize", "0").ToString();
            if (size != "0")
            {
                string shadowColor = TryGetParameterValue(element, "ShadowColor", "FFF0F0F0").ToString();
                // The default is not transparent, so an element with no BackgroundColor gets a
                // box-shadow rather than a text-shadow.
                string backroundColor = TryGetParameterValue(element, "BackgroundColor", "FFF5F0F5").ToString();
                if (role == "SVG")
                {
                    // SVG elements get a drop-shadow filter. A disabled element is also fully
                    // desaturated: grayscale is 100% when IsEnabled is false and 0% otherwise.
                    bool enabled = Convert.ToBoolean(TryGetParameterValue(element, "IsEnabled", true));
                    string saturation = enabled ? "0" : "100";
                    return $"filter: drop-shadow({size}px {size}px 1px {shadowColor}) grayscale({saturation}%);";
                }
                else
                {
                    // The colors are compared as written in the parameters, without the alpha
                    // reordering that ConvertAlfaColor applies.
                    if (backroundColor == "#00000000" || backroundColor.ToLower() == "transparent") //если нет фона у объекта и выбирается тень - значит только для текста так и делаем
                        return "text-shadow: " + shadowColor + " " + size + "px " + size + "px " + 1 + "px;";
                    else
                        return "box-shadow: " + shadowColor + " " + size + "px " + size + "px " + 1 + "px;";
                }
            }
            else
                return "";
        }

        /// <summary>
        /// Emits a transform only when Angle, ScaleX or ScaleY differs from its default. The
        /// comparison is textual, so a ScaleX of "1.0" still emits a transform.
        /// </summary>
        string GetTransform(AdaptedElement element)
        {
            string angle = TryGetParameterValue(element, "Angle", "0").ToString();
            string scaleX = TryGetParameterValue(element, "ScaleX", "1").ToString();
            string scaleY = TryGetParameterValue(element, "ScaleY", "1").ToString();

            if (angle != "0" || scaleX != "1" || scaleY != "1")
                return $@"transform: scale({scaleX},{scaleY}) rotate({angle}deg);";
            else
                return "";
        }

        /// <summary>
        /// Writes width, height, left and top. With adaptation on, and no request to size to
        /// content, each value is a percentage of the parent's Width or Height. A parent 800 wide
        /// with a child of width 200 at X 100 gives width 25% and left 12.5%. An element with no
        /// parent fills its container. Otherwise the raw values are written in pixels.
        /// </summary>
        string GetSizes(AdaptedElement element, bool sizeToContentFlag = false)
        {
            object width = TryGetParameterValue(element, "Width", "");
            object height = TryGetParameterValue(element, "Height", "");
            object X = TryGetParameterValue(element, "X", "");
            object Y = TryGetParameterValue(element, "Y", "");

            if (mainScreenAdaptation && !sizeToContentFlag)
            {
                var parent = element.Parent;
                if (parent != null)
                {
                    double parentWidth = Convert.ToDouble(TryGetParameterValue(parent, "Width", 0d));
                    double parentHeight = Convert.ToDouble(TryGetParameterValue(parent, "Height", 0d));

                    string width_relative = GetRelativeMeasure(parentWidth, width);
                    string height_relative = GetRelativeMeasure(parentHeight, height);

                    string X_relative = GetRelativeMeasure(parentWidth, X);
                    string Y_relative = GetRelativeMeasure(parentHeight, Y);

                    return "width:" + width_relative + "; height:" + height_relative + "; left:"
                            + X_relative + "; top:" + Y_relative + ";";
                }
                else
                    return "width:100%; height:100%; left:0%; top:0%;";
            }

            else 
                return $@"width:{width}px;height:{height}px;left:{X}px;top:{Y}px;";
        }

        /// <summary>
        /// Returns element/parent*100 followed by %. When the parent measure is 0 or the element
        /// value is empty, the text "0%;" is returned instead.
        /// </summary>
        private string GetRelativeMeasure(double parentMeasure, object elementMeasure)
        {
            if (!(parentMeasure == 0 || elementMeasure.ToString() == ""))
                return (Convert.ToDouble(elementMeasure) / parentMeasure * 100).ToString() + "%";
            return "0%;";
        }

        /// <summary>
        /// Returns the parameter's Value when the key exists, otherwise the default unchanged. The
        /// default can be of any type, so callers either ToString or Convert the result.
        /// </summary>
        private object TryGetParameterValue(AdaptedElement element, string property, object defaultValue)
        {
            if (!element.Parameters.TryGetValue(property, out Parameter param))
                return defaultValue;
            return param.Value;
        }

        /// <summary>
        /// Uses the file name of the first resource as the skin path. Without a Resources
        /// collection, or without a file name, the result is empty.
        /// </summary>
        private string GetResourcePath(AdaptedElement element)
        {
            if (element.Resources != null)
                return element.Resources.FirstOrDefault().FileNameToSave ?? "";
            else return "";
        }

        /// <summary>
        /// Fills the lookup tables. attributesHolder lists which parameter names become attributes
        /// at all, since every converter is plain ToString. Dictionary.Add throws on a key that
        /// already exists, so a second call on the same instance fails.
        /// </summary>
        void FillDictionaries()
        {
            // что генерируется для каждого атрибута
            attributesHolder.Add("Angle", x => x.ToString());
            attributesHolder.Add("IsEnabled", x => x.ToString());
            attributesHolder.Add("Width", x => x.ToString());
            attributesHolder.Add("Height", x => x.ToString());
            attributesHolder.Add("X", x => x.ToString());
            attributesHolder.Add("Y", x => x.ToString());
            attributesHolder.Add("Z", x => x.ToString());
            attributesHolder.Add("ScaleX", x => x.ToString());
            attributesHolder.Add("ScaleY", x => x.ToString());
            attributesHolder.Add("BorderThickness", x => x.ToString());
            attributesHolder.Add("BorderColor", x => x.ToString());
            attributesHolder.Add("BorderStyle", x => x.ToString());
            attributesHolder.Add("BackgroundColor", x => x.ToString());
            attributesHolder.Add("Opacity", x => x.ToString());
            attributesHolder.Add("Tooltip", x => x.ToString());
            attributesHolder.Add("Flash", x => x.ToString());
            attributesHolder.Add("ShadowSize", x => x.ToString());
            attributesHolder.Add("ShadowColor", x => x.ToString());
            attributesHolder.Add("BackgroundTile", x => x.ToString());
            attributesHolder.Add("IsVisible", x => x.ToString());
            attributesHolder.Add("DockStyle", x => x.ToString());
            attributesHolder.Add("Text", x => x.ToString());
            attributesHolder.Add("FontName", x => x.ToString());
            attributesHolder.Add("FontSize", x => x.ToString());
            attributesHolder.Add("TextHorizontalAlign", x => x.ToString());
            attributesHolder.Add("TextVerticalAlign", x => x.ToString());
            attributesHolder.Add("FontItalic", x => x.ToString());
            attributesHolder.Add("FontBold", x => x.ToString());
            attributesHolder.Add("FontMultiline", x => x.ToString());
            attributesHolder.Add("FontUnderlined", x => x.ToString());
            attributesHolder.Add("CornerRadius", x => x.ToString());
            attributesHolder.Add("TextColor", x => x.ToString());
            attributesHolder.Add("BorderGeometry", x => x.ToString());
            attributesHolder.Add("MinValue", x => x.ToString());
            attributesHolder.Add("MaxValue", x => x.ToString());
            attributesHolder.Add("Value", x => x.ToString());
            attributesHolder.Add("FillColor",  x => x.ToString());
            attributesHolder.Add("IsPressed", x => x.ToString());

            // какой HTML(точнее компонент) соотносится с данной ролью
            contentHolder.Add("TextOutput", x => CreateStandartWC(x, "ms-text"));
            contentHolder.Add("TextInput", x => CreateStandartWC(x, "ms-textinput"));
            contentHolder.Add("PasswordBox", x => CreateStandartWC(x, "ms-passinput"));
            contentHolder.Add("ToggleButton", x => CreateStandartWC(x, "ms-togglebutton"));
            contentHolder.Add("Progress", x => CreateMSProgress(x));
            contentHolder.Add("ComboBox", x => CreateMSComboBox(x));
            contentHolder.Add("Clock", x => CreateStandartWC(x, "ms-clock"));
            contentHolder.Add("NumericUpDown", x => CreateStandartWC(x, "ms-numericupdown"));

            // компоненты, которые не реализованы в Web (требующие целого типа как Window)
            contentHolder.Add("Button", x => CreateStandartWC(x, "ms-tap"));
            // These roles, like Button above, all render as the generic ms-tap element.
            // CreateScriptBlock always imports and defines ms-tap, so these roles need no
            // importDict or defineDict entries.
            contentHolder.Add("MessageIndicator", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("RadioButton", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("CheckBox", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Panel.Canvas", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Panel.Stack", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Panel.Dock", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Panel.TabControl", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("TaskBar", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("DateTimePicker", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("TimePicker", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("IntervalPicker", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Slider", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("ColorPickerButton", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Gauge", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Trend", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("Journal", x => CreateStandartWC(x, "ms-tap"));
            contentHolder.Add("DataTable", x => CreateStandartWC(x, "ms-tap"));

            // компоненты уже реализованные
            contentHolder.Add("Window", x => CreateMSWindow(x));
            // Frames embed the window they point to, and SVG elements point at a shared SVG
            // template. Oval, Geometry and Rect take their shape from the element's first resource
            // file.
            contentHolder.Add("Frame", x => CreateMSFrame(x));
            contentHolder.Add("SVG", x => CreateMSSVG(x));
            contentHolder.Add("Oval", x => CreateStandartSvg(x, "ms-oval"));
            contentHolder.Add("Geometry", x => CreateStandartSvg(x, "ms-polygon"));
            contentHolder.Add("Rect", x => CreateStandartSvg(x, "ms-rect"));
            contentHolder.Add("Image", x => CreateStandartWC(x, "ms-image"));


            // для такого рода роли подключаем определенный класс
            importDict.Add("Window", "import { MSWindow } from './controls/window/window.js'");
            // Keys must be the same role names used in contentHolder and roles, or the lookup in
            // CreateScriptBlock finds nothing.
            importDict.Add("ToggleButton", "import { MSToggleButton } from './controls/togglebutton/togglebutton.js'");
            importDict.Add("Oval", "import {MSOval} from './controls/oval/oval.js'");
            importDict.Add("SVG", "import {MSSvg} from './controls/svg/svg.js'");
            importDict.Add("TextOutput", "import { MSText } from './controls/text/text.js'");
            importDict.Add("TextInput", "import { MSTextInput } from './controls/textinput/textinput.js'");
            importDict.Add("PasswordBox", "import { MSPassInput } from './controls/passinput/passinput.js'");
            importDict.Add("Geometry", "import { MSPolygon } from './controls/polygon/polygon.js'");
            importDict.Add("Progress", "import { MSProgressBar } from './controls/progressbar/progressbar.js'");
            importDict.Add("Rect", "import { MSRect } from './controls/rect/rect.js'");
            importDict.Add("Image", "import {Basic} from './controls/basic.js'");
            importDict.Add("ComboBox", "import { MSComboBox } from './controls/combobox/combobox.js'");
            importDict.Add("Clock", "import { MSClock } from './controls/clock/clock.js'");
            importDict.Add("NumericUpDown", "import { MSNumericUpDown } from './controls/numericupdown/numericupdown.js'");
            importDict.Add("Frame", "import { MSFrame } from './controls/frame/frame.js'");

            // и регистрируем его
            defineDict.Add("Window", "window.customElements.define('ms-window', MSWindow);");
            // The tag registered for a role must equal the tag its renderer writes, or the browser
            // never upgrades those elements. For example, CreateMSProgress writes ms-progress and
            // Progress registers ms-progress here.
            defineDict.Add("Frame", "window.customElements.define('ms-frame', MSFrame);");
            defineDict.Add("ToggleButton", "window.customElements.define('ms-togglebutton', MSToggleButton);");
            defineDict.Add("Oval", "window.customElements.define('ms-oval', MSOval);");
            defineDict.Add("SVG", "window.customElements.define('ms-svg', MSSvg);");
            defineDict.Add("TextOutput", "window.customElements.define('ms-text', MSText);");
            defineDict.Add("TextInput", "window.customElements.define('ms-textinput', MSTextInput);");
            defineDict.Add("PasswordBox", "window.customElements.define('ms-passinput', MSPassInput);");
            defineDict.Add("Geometry", "window.customElements.define('ms-polygon', MSPolygon);");
            defineDict.Add("Progress", "window.customElements.define('ms-progress', MSProgressBar);");
            defineDict.Add("Rect", "window.customElements.define('ms-rect', MSRect);");
            defineDict.Add("Image", "window.customElements.define('ms-image', Basic);");
            defineDict.Add("ComboBox", "window.customElements.define('ms-combobox', MSComboBox);");
            defineDict.Add("Clock", "window.customElements.define('ms-clock', MSClock);");
            defineDict.Add("NumericUpDown", "window.customElements.define('ms-numericupdown', MSNumericUpDown);");
        }

        /// <summary>
        /// The script block goes after the body, inside html; the templates must sit in the head
        /// for the components to find them by id.
        /// </summary>
        string BuildPage(AdaptedRoot root)
        {
            StringBuilder page = new StringBuilder("<html>");
            page.Append(CreateHeadersBlock(root));
            page.Append(CreateBody(root));
            // The script block has no element parameter; which components it imports depends only
            // on the roles set filled in Process.
            page.Append(CreateScriptBlock());
            page.Append("</html>");
            return page.ToString();
        }

        StringBuilder CreateHeadersBlock(AdaptedRoot root)
        {
            StringBuilder head = new StringBuilder("<head><meta charset=\"utf-8\">");
            head.AppendLine("<link rel=\"stylesheet\" href=\"./styles/main.css\">");
            head.Append(GetTemplates(root));
            head.Append(GetSvgTemplates(root.TypedSvgResources));
            head.Append("</head>");
            return head;
        }

        StringBuilder CreateBody(AdaptedRoot root)
        {
            StringBuilder body = new StringBuilder("<body style='position:relative;margin:0;'>");
            // Only the window at index 1 of root.Windows is written directly into the body, so the
            // list needs at least two entries or the indexer throws. The other windows appear only
            // as head templates or inside frames.
            body.Append(CreateMSWindow(root.Windows[1]));
            // The popup is always present, which is why CreateScriptBlock always imports and
            // defines MSPopUpWindow.
            body.Append("<ms-popup id='service-popup' dragable='true' isvisible='true'><div>Нет соединения с сервером </div></ms-popup>");
            body.Append("</body>");
            return body;
        }

        StringBuilder CreateScriptBlock()
        {
            // Module scripts run in strict mode by themselves; the directive string is written
            // anyway.
            StringBuilder script = new StringBuilder("<script type='module'>\n'use strict';");
            // These four imports are unconditional: enums and mainWorker are used below, ms-popup
            // is always in the body, and ms-tap renders every role mapped to it in contentHolder.
            script.AppendLine("import { enums } from './controls/enums.js'");
            script.AppendLine("import { mainWorker } from './main.js'");
            script.AppendLine("import { MSPopUpWindow } from './controls/popup_window/popup_window.js'");
            script.AppendLine("import { MSTap } from './controls/tap/tap.js'");
            foreach (var item in roles)
            {
                if (importDict.TryGetValue(item, out String import))
                    script.AppendLine(import);
            }

            // window._enums is assigned before mainWorker is constructed on the following lines.
            script.AppendLine("window._enums = new enums();");
            script.AppendLine("window.customElements.define('ms-popup', MSPopUpWindow);");
            script.AppendLine("const main = new mainWorker();");
            script.AppendLine("window.customElements.define('ms-tap', MSTap);");
            // Second pass over the same roles set, writing the define line for each role that has
            // one.
            foreach (var item in roles)
            {
                if (defineDict.TryGetValue(item, out String define))
                    script.AppendLine(define);
            }
            script.AppendLine("</script>");
            return script;
        }

        /// <summary>
        /// A window with children becomes a template named t_ plus its Id, holding the rendered
        /// children. A window without children yields null and so no template, because appending a
        /// null builder adds nothing.
        /// </summary>
        StringBuilder CreateTemplate(AdaptedElement window)
        {
            if (window.Childs != null && window.Childs.Count != 0)
            {
                StringBuilder element = new StringBuilder();

                // CreateMSWindow references templates by t_ plus the TypeId, or plus the Id for an
                // untyped window, so those names must line up with the Ids used here.
                element.AppendFormat("<template id='t_{0}' style='position:absolute'>", window.Id);

                foreach (AdaptedElement wrappedElement in window.Childs)
                {
                    // Children go through CreateWebComponent, so nested elements render by role; a
                    // nested window or frame renders further windows.
                    element.Append(CreateWebComponent(wrappedElement));
                }
                element.Append("</template>");
                return element;
            }
            else
                return null;
        }

        StringBuilder GetTemplates(AdaptedRoot root)
        {
            StringBuilder windowsTemplates = new StringBuilder();
            foreach (AdaptedElement window in root.Windows)
            {
                windowsTemplates.Append(CreateTemplate(window));
            }
            return windowsTemplates;
        }

        /// <summary>
        /// One template per typed SVG resource. A null or empty collection returns null, which the
        /// caller's Append ignores.
        /// </summary>
        StringBuilder GetSvgTemplates(Dictionary<string, Resource> typedSvgResources)
        {
            if (typedSvgResources != null && typedSvgResources.Count != 0)
            {
                StringBuilder svgResourceCollection = new StringBuilder();
                foreach (var item in typedSvgResources.Values)
                {
                    svgResourceCollection.Append(CreateSvgTemplate(item));
                }
                return svgResourceCollection;
            }
            return null;
        }

        /// <summary>
        /// Wraps one SVG resource in a template named t_ plus the ItemID of the resource's parent.
        /// CreateMSSVG points at the same t_ prefix plus the element's TypeId.
        /// </summary>
        StringBuilder CreateSvgTemplate(Resource svg)
        {
            StringBuilder svgTemplate = new StringBuilder();
            svgTemplate.AppendFormat("<template id='t_{0}' style='position:absolute'>", svg.Parent?.ItemID);

            // The resource bytes are read as UTF-8 text.
            string svgString = Encoding.UTF8.GetString(svg.Value);
            int indStart = svgString.IndexOf("<svg");
            int indFinish = svgString.LastIndexOf("</svg>");
            // Keeps everything from the first "<svg" up to the last "</svg>". The closing tag
            // itself is excluded, and both tags must be present for Substring to succeed.
            string svgData = svgString.Substring(indStart, indFinish - indStart);

            int tagStart = svgData.IndexOf("<defs");

            // When the SVG has both defs and a style block, ids referenced from the style through
            // url(#…) are given a {id} prefix in both places. Several copies of one template can
            // then carry distinct ids.
            if (tagStart != -1 && svgData.IndexOf("<style") != -1)
            {
                int tagFinish = svgData.LastIndexOf("</defs>");
                // Ids are only prefixed when a style element exists alongside defs.
                int styleStart = svgData.IndexOf("<style");
                int styleFinish = svgData.LastIndexOf("</style>");

                // Both slices stop before their closing tags; they are later used as search text
                // when swapping in the edited versions.
                string defsTagData = svgData.Substring(tagStart, tagFinish - tagStart);
                string styleTagData = svgData.Substring(styleStart, styleFinish - styleStart);

                List<string> keys = new List<string>();

                string res1 = string.Empty;
                string res2 = string.Empty;

                string toModify = styleTagData;
                string pattern = ":url(#";

                // Collects each id referenced as ":url(#key)". Every match is broken in the
                // scratch copy by inserting "spoil" at offset 3, turning ":url(#" into
                // ":urspoill(#", so the next search finds the following reference and the loop
                // ends. Only toModify is altered; the real style text is untouched.
                while (toModify.Contains(pattern))
                {
                    int ind = toModify.IndexOf(pattern);
                    string partial = toModify.Substring(ind);

                    int ind2 = partial.IndexOf(")");
                    // The key is the text between "#" and the next ")": for "fill:url(#grad1)" it
                    // is "grad1".
                    string selectorKey = partial.Substring(pattern.Length, ind2 - pattern.Length);
                    toModify = toModify.Insert(ind + 3, "spoil");

                    keys.Add(selectorKey);
                }

                res1 = defsTagData;
                res2 = styleTagData;

                if (keys.Count != 0)
                {
                    foreach (string key in keys)
                    {
                        // In defs, only id attributes that start with the key are prefixed, so
                        // id="grad1" becomes id="{id}grad1". In the style, every occurrence of the
                        // key is prefixed, so url(#grad1) becomes url(#{id}grad1).
                        res1 = res1.Replace("id=\"" + key, "id=\"{id}" + key);
                        res2 = res2.Replace(key, "{id}" + key);
                    }
                }

                // The original defs and style text are swapped for the edited versions within the
                // SVG markup.
                svgData = svgData.Replace(defsTagData, res1).Replace(styleTagData, res2);
            }
            svgTemplate.Append(svgData);
            svgTemplate.Append("</template>");
            return svgTemplate;
        }

        /// <summary>
        /// Renders one element by its role and returns an empty builder when the role has no
        /// renderer.
        /// </summary>
        StringBuilder CreateWebComponent(AdaptedElement element)
        {
            string role = string.Empty;
            StringBuilder wc = new StringBuilder();

            // Role comes first from the element's type, then from its own Role. An element with
            // neither type nor role throws, because a null role fails.
            if (element.TypeId != null)
                rolesId.TryGetValue(element.TypeId, out role);
            else
                role = null;

            if (role == null)
                role = element.Role;
            if (contentHolder.TryGetValue(role, out getHTML funcResult))
                wc.Append(funcResult(element));

            return wc;
        }

        /// <summary>
        /// Writes an ms-window element whose template and typeid attributes both use the TypeId, or
        /// the Id when there is none. Its children are not written inline; they are expected to
        /// come from that template.
        /// </summary>
        StringBuilder CreateMSWindow(AdaptedElement window)
        {
            StringBuilder mswindow = new StringBuilder();
            string id = window.Id;
            string typeId;
            StringBuilder style = CreateComputedMSStyle(window);
            StringBuilder eventsStr = GetElementEvents(window);
            if (window.TypeId != null)
                typeId = window.TypeId;
            else
                typeId = window.Id;

            // Placeholders are filled as 0 = attributes, 1 = id, 2 = type or id, 3 = events; a
            // null events builder formats as empty text.
            mswindow.AppendFormat("<ms-window {3} style='position:absolute' {0} id='{1}' template='t_{2}' typeid='{2}'></ms-window>",
                style, id, typeId, eventsStr);
            return mswindow;
        }

        /// <summary>
        /// A frame with a DataSource parameter gets a datasource attribute when the value is
        /// non-empty. It also embeds the window that the parameter's first connection targets, when
        /// that target's ItemID is a key of typesDictionary. Without DataSource the frame is empty.
        /// </summary>
        StringBuilder CreateMSFrame(AdaptedElement element)
        {
            StringBuilder msframe = new StringBuilder();
            string id = element.Id;
            StringBuilder style = CreateComputedMSStyle(element);
            StringBuilder eventsStr = GetElementEvents(element);

            // A missing SizeToContent is written as "10".
            object sizeToContent = TryGetParameterValue(element, "SizeToContent", "10");
            // The start tag is left open here; each branch below closes it, with or without a
            // datasource attribute.
            msframe.AppendFormat("<ms-frame id='{0}' style='position: absolute;' {1} sizetocontent='{3}' {2} ", id, style, eventsStr, sizeToContent);
            string src = string.Empty;
            if (element.Parameters.TryGetValue("DataSource", out Parameter parameter))
            {
                if (!String.IsNullOrEmpty(parameter.Value))
                {
                    src = parameter.Value;
                    msframe.AppendFormat(" datasource='{0}'>", src);
                }
                else
                {
                    msframe.Append(">");
                }
                // The embedded window is chosen by the connection target even when the DataSource
                // value is empty.
                src = parameter.Connections?.FirstOrDefault()?.Target?.ItemID.ToString();
                
                if (src != null && typesDictionary.TryGetValue(src, out AdaptedElement window))
                {
                    var winHTML = CreateMSWindow(window);
                    msframe.Append(winHTML);
                }
                msframe.Append("</ms-frame>");
            }
            else
            {
                msframe.Append("></ms-frame>");
            }

            return msframe;
        }

        /// <summary>
        /// The skinresource points at the SVG template of the element's type: TypeId T gives
        /// "#t_T", the id that CreateSvgTemplate gives a resource whose parent's ItemID is T.
        /// </summary>
        StringBuilder CreateMSSVG(AdaptedElement element)
        {
            StringBuilder mssvg = new StringBuilder();
            string id = element.Id;
            StringBuilder style = CreateComputedMSStyle(element);
            StringBuilder eventsStr = GetElementEvents(element);
            string typeId = "t_" + element.TypeId;
            StringBuilder parameters = GetSvgParameters(element);
            mssvg.AppendFormat("<ms-svg style='position:absolute' id='{0}' skinresource='#{1}' {2} {3} {4}></ms-svg>", id, typeId, style, parameters, eventsStr);
            return mssvg;
        }

        /// <summary>
        /// Parameters whose names start with "_" become an initsvg attribute. Each entry is written
        /// as "path:value", where path is the Path of the first connection's target. Two such
        /// parameters give initsvg='["p1:v1","p2:v2"]'. With none, null is returned and no
        /// attribute is written.
        /// </summary>
        StringBuilder GetSvgParameters(AdaptedElement element)
        {
            var res = element.Parameters.Where(x => x.Key.StartsWith("_")).ToList();
            if (res.Count != 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("initsvg='[");
                foreach (var param in res)
                {
                    string key = param.Value.Connections?.FirstOrDefault()?.Target?.Path;
                    string value = param.Value.Value;
                    sb.AppendFormat(@"""{0}:{1}"",", key, value);
                }
                // Drops the comma left after the last entry; the list is known to be non-empty
                // here.
                sb.Remove(sb.Length - 1, 1);
                sb.Append("]'");
                return sb;
            }
            else
                return null;
        }

        /// <summary>
        /// Shape elements such as ms-oval, ms-polygon and ms-rect take their skin file from the
        /// element's first resource.
        /// </summary>
        StringBuilder CreateStandartSvg(AdaptedElement element, string tag)
        {
            StringBuilder svg = new StringBuilder();
            string id = element.Id;
            StringBuilder style = CreateComputedMSStyle(element);
            StringBuilder eventsStr = GetElementEvents(element);
            string resource = GetResourcePath(element);

            svg.AppendFormat("<{4} {3} style='position:absolute' id='{0}' skinresource='{1}' {2}></{4}>",
                id, resource, style, eventsStr, tag);
            return svg;
        }

        /// <summary>
        /// Progress bars get an orientation attribute from the element's own Orientation or,
        /// failing that, from its type.
        /// </summary>
        StringBuilder CreateMSProgress(AdaptedElement element)
        {
            StringBuilder mswc = new StringBuilder();
            string id = element.Id;
            StringBuilder style = CreateComputedMSStyle(element);
            StringBuilder eventsStr = GetElementEvents(element);
            string orientation = GetProgressOrientation(element);
            mswc.AppendFormat("<ms-progress {3} style='position:absolute' {0} orientation='{2}' id='{1}' ></ms-progress>",
                style, id, orientation, eventsStr);
            return mswc;
        }

        /// <summary>
        /// The combo box items and selection are passed as attributes built by GetComboboxStrings.
        /// </summary>
        StringBuilder CreateMSComboBox(AdaptedElement element)
        {
            StringBuilder cb = new StringBuilder();
            string id = element.Id;
            StringBuilder style = CreateComputedMSStyle(element);
            StringBuilder eventsStr = GetElementEvents(element);
            StringBuilder items = GetComboboxStrings(element);
            cb.AppendFormat("<ms-combobox style='position:absolute' {0} id='{1}' {2} {3}></ms-combobox>", style, id, items, eventsStr);
            return cb;
        }
            /// <summary>
            /// Attributes are emitted only when they have text; a single quote is written as &#39;.
            /// </summary>
            private StringBuilder GetComboboxStrings(AdaptedElement element)
        {
            StringBuilder strings = new StringBuilder();
            // Missing values read as empty strings and then produce no attribute.
            string itemsSource = TryGetParameterValue(element, "ItemsSource", "").ToString();
            string selectedItem = TryGetParameterValue(element, "SelectedItem", "").ToString();
            if (!String.IsNullOrEmpty(itemsSource))
            {
                strings.AppendFormat(" itemssource='{0}'", itemsSource.Replace("'", "&#39;"));
            }
            if (!String.IsNullOrEmpty(selectedItem))
            {
                strings.AppendFormat(" selecteditem='{0}'", selectedItem.Replace("'", "&#39;"));
            }

            return strings;
        }

        /// <summary>
        /// Generic renderer for every role that needs only the tag name, the parameter attributes,
        /// the id and the events.
        /// </summary>
        StringBuilder CreateStandartWC(AdaptedElement element, string tag)
        {
            StringBuilder wc = new StringBuilder();
            string id = element.Id;
            StringBuilder style = CreateComputedMSStyle(element);
            StringBuilder eventsStr = GetElementEvents(element);

            wc.AppendFormat("<{2} {3} style='position:absolute' {0} id='{1}' ></{2}>", style, id, tag, eventsStr);
            return wc;
        }

        /// <summary>
        /// Uses the element's own Orientation when present. Otherwise it reads the Orientation of
        /// the element's type, which needs a TypeId that is a key of typesDictionary. A type
        /// without Orientation yields null, and that writes orientation=''.
        /// </summary>
        string GetProgressOrientation(AdaptedElement element)
        {
            if (element.Parameters.TryGetValue("Orientation", out Parameter parameter))
            {
                return parameter.Value;
            }
            else
            {
                string typeId = element.TypeId;
                // The indexer throws when TypeId is null or missing from typesDictionary.
                typesDictionary[typeId].Parameters.TryGetValue("Orientation", out parameter);
                return parameter?.Value;
            }
        }

        /// <summary>
        /// Each known parameter becomes a lowercase HTML attribute with its raw value, for example
        /// BackgroundColor becomes backgroundcolor='...'. A single quote in a value is written as
        /// &#39;.
        /// </summary>
        StringBuilder CreateComputedMSStyle(AdaptedElement element)
        {
            StringBuilder msstyle = new StringBuilder();
            foreach (KeyValuePair<string, Parameter> parameter in element.Parameters)
            {
                // Only names present in attributesHolder become attributes; all other parameters
                // are left out.
                if (attributesHolder.TryGetValue(parameter.Key, out getAttribute funcResult))
                {
                    // Empty or null values are skipped, so no empty attribute is written.
                    if (!String.IsNullOrEmpty(parameter.Value.Value))
                        msstyle.AppendFormat(" {0}='{1}'", parameter.Key.ToLower(), funcResult(parameter.Value.Value).Replace("'", "&#39;"));
                }
            }
            return msstyle;
        }

        /// <summary>
        /// Each event becomes an on&lt;EventType&gt; attribute that calls CallActionManager with
        /// the event's actions joined by commas. An event of type click with actions a and b gives
        /// onclick='CallActionManager([a,b])'. Without an EventsHolder, null is returned, and
        /// callers' AppendFormat writes it as nothing.
        /// </summary>
        public StringBuilder GetElementEvents(AdaptedElement element)
        {
            if(element.EventsHolder != null)
            {
                StringBuilder events = new StringBuilder();
                foreach (AdaptedEvent adEvent in element.EventsHolder)
                {
                    // The actions are joined as they convert to text, without quotes, so they land
                    // as bare array items in the handler.
                    string actions = string.Join(",", adEvent.Actions);
                    events.AppendFormat(" on{0}='CallActionManager([{1}])' ", adEvent.EventType, actions);
                }
                return events;
            }
            return null;
        }
    }
}
