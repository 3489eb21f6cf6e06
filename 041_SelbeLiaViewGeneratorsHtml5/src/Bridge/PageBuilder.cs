/*
 * Turns a RootNode's element tree into HTML fragments. Each element's generated markup is stored
 * in its CssClass property rather than returned. Process first builds lookup tables: role names,
 * property-to-CSS and property-to-attribute converters, and role-to-generator delegates. It then
 * folds window contents into wrapping types, and finally renders every element that still has no
 * markup. A generator looks up the element's role and emits a tag with a data-control-role
 * attribute, attributes from classHolder and an absolutely positioned inline style from cssHolder;
 * panels recurse into their children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;

namespace SelbeLia.View.Generators.Html5.Bridge
{
    /// <summary>
    /// Holds lookup tables that InitDictionary rebuilds on each Process call, so each run
    /// overwrites the tables of the previous one.
    /// </summary>
    public class PageBuilder
    {
        /// <summary>
        /// Order matters. The generators read the tables InitDictionary fills, and
        /// BuildViewInstances only renders elements whose CssClass is still empty, so markup
        /// assigned while merging wrappers is kept.
        /// </summary>
        public void Process(RootNode rootNode)
        {
            InitDictionary(rootNode);
            MergeTypesForGetViewInstances(rootNode);
            BuildViewInstances(rootNode);
        }

        private void MergeTypesForGetViewInstances(RootNode root)
        {
            // Window-role merged types, keyed by Id; duplicate Ids make ToDictionary throw.
            var BaseTypes = root.MergedTypes
                .Where(x => x.RoleAttribute == "Window")
                .ToDictionary(x => x.Id, x => x);

            // A wrapping type is any type whose role contains Wrap, and its first child names, by
            // TypeId, the window it wraps.
            foreach (var type in root.MergedTypes
                .Where(x => x.RoleAttribute.Contains("Wrap"))
                .ToList()) {
                IElement value;
                var wrappedBy = type.Children.First();
                if (BaseTypes.TryGetValue(wrappedBy.TypeId, out value)) {
                    // Each child of the wrapped window gets its own markup and is appended to the
                    // wrapping type's children. The wrapping type itself takes the window's
                    // markup, so it renders as that window together with its contents.
                    foreach (var children in value.Children) {
                        children.CssClass = CreateHTMLBlock(children);
                        type.Children.Add(children);
                    }
                    type.CssClass = CreateHTMLBlock(value);
                }
            }
        }

        private void BuildViewInstances(RootNode root)
        {
            // First pass: render the children of every merged type that have no markup yet.
            foreach (var type in root.MergedTypes) {
                foreach (var view in type.Children) {
                    if (String.IsNullOrEmpty(view.CssClass)) {
                        view.CssClass = CreateHTMLBlock(view);
                    }
                }
            }
            // Windows that already carry markup are skipped entirely, children included. For the
            // rest, children are rendered before the window. The Window role maps to CreatePanel,
            // which renders the children again and overwrites what was set here.
            foreach (var window in root.Windows) {
                if (String.IsNullOrEmpty(window.CssClass)) {
                    foreach (var views in window.Children)
                    {
                        if (String.IsNullOrEmpty(views.CssClass)) {
                            views.CssClass = CreateHTMLBlock(views);
                        }
                    }
                    window.CssClass = CreateHTMLBlock(window);
                }
            }
        }

        /// <summary>
        /// The role comes from the base type matching the element's TypeId. If none matches,
        /// TryGetValue leaves role null and the element's own RoleAttribute is used. A role with no
        /// registered generator yields an empty string, so such an element gets no markup.
        /// </summary>
        private string CreateHTMLBlock(IElement defType)
        {
            string role = string.Empty;
            string result = string.Empty;
            rolesId.TryGetValue(defType.TypeId, out role);
            if (role == null) role = defType.RoleAttribute;
            getHTML round;
            if (contentHolder.TryGetValue(role, out round)) result = round(defType);
            return result;
        }

        /// <summary>
        /// getAttribute converts a raw boxed property value into text, while getHTML turns a whole
        /// element into markup.
        /// </summary>
        private delegate string getAttribute(object x);
        /// <summary>
        /// Property name to an inline CSS declaration placed inside the style attribute.
        /// </summary>
        private Dictionary<string, getAttribute> cssHolder;
        /// <summary>
        /// Property name to HTML attribute text placed outside the style attribute.
        /// </summary>
        private Dictionary<string, getAttribute> classHolder;

        private delegate string getHTML(IElement x);
        /// <summary>
        /// Role name to the generator that produces that role's markup.
        /// </summary>
        private Dictionary<string, getHTML> contentHolder;

        /// <summary>
        /// Property name to a list indexed by the property's numeric value.
        /// </summary>
        private Dictionary<string, List<string>> enumDict;
        /// <summary>
        /// Base type Id to its role name.
        /// </summary>
        private Dictionary<string, string> rolesId;

        /// <summary>
        /// Attributes from classHolder come first, then one style attribute whose whole content is
        /// HTML-encoded. Every element gets absolute positioning, hidden overflow and a stretched
        /// background ahead of its property-driven declarations, followed by shadow, transform and
        /// border.
        /// </summary>
        private string CreateComputedStyle(IElement element, string role)
        {
            string imgWidth = CreateProperties(element, classHolder);
            string shadowDec = GetShadow(element, role);
            string transform = GetTransform(element);
            string borderDec = GetBorder(element);
            string style = " style='" + WebUtility.HtmlEncode("position: absolute; overflow: hidden; background-size:100% 100%; " +
                CreateProperties(element, cssHolder) + shadowDec + transform + borderDec) + "' ";
            return imgWidth + style;
        }

        /// <summary>
        /// A property contributes only if it is in ChangedProperties, is registered in propsDict
        /// and has a non-null value. Outputs are concatenated in the order ChangedProperties
        /// enumerates them, so unchanged properties produce nothing.
        /// </summary>
        private string CreateProperties(IElement type, Dictionary<string, getAttribute> propsDict)
        {
            string CssClass = "";
            getAttribute openRound;
            foreach (KeyValuePair<string, ComplexValue> property in type.ChangedProperties)
            {
                if (propsDict.TryGetValue(property.Key, out openRound))
                    if (property.Value.Value != null)
                        CssClass += openRound(property.Value.Value);
            }
            return CssClass;
        }

        /// <summary>
        /// Text defaults to empty when no Text property is set. The text is encoded into the
        /// element body.
        /// </summary>
        private string CreateDefaultControl(IElement element, string tag, string styleClass)
        {
            string role = string.Empty;
            rolesId.TryGetValue(element.TypeId, out role);
            ComplexValue text;
            string myText = element.ChangedProperties.TryGetValue("Text", out text) ? text.Value.ToString() : "";
            string computedStyle = CreateComputedStyle(element, role);
            return "<" + tag + " data-control-role='" + WebUtility.HtmlEncode(role) + "'" + styleClass + computedStyle + ">" + WebUtility.HtmlEncode(myText) + "</" + tag + ">";
        }       
        /// <summary>
        /// IsChecked defaults to true. When it is false, the inner dot stays in the markup but is
        /// hidden with display:none. TextColor, default #000000, colors the dot.
        /// </summary>
        private string CreateRadioButton(IElement element, string styleClass)
        {
            ComplexValue text;
            ComplexValue checkstate;
            string textColor = element.ChangedProperties.TryGetValue("TextColor", out text) ? text.Value.ToString() : "#000000";
            bool ischecked = element.ChangedProperties.TryGetValue("IsChecked", out checkstate) ? (bool)checkstate.Value : true;
            string inner = string.Format("<div style = 'position: relative; left: 20%; top: 20%; width: 60%; height: 60%; border-radius: 50%; background-color:{0};{1}'></div>", WebUtility.HtmlEncode(textColor), ischecked ? "" : "display:none;");
            string computedStyle = CreateComputedStyle(element, "RadioButton");
            return "<span data-control-role='RadioButton' " + styleClass + computedStyle + ">" + inner + "</span>";
        }
        /// <summary>
        /// Draws the tick as two SVG lines, from the left middle to the bottom center and then up
        /// to the top right, stroked in TextColor. When unchecked, the group is hidden but kept.
        /// </summary>
        private string CreateCheckBox(IElement element, string styleClass)
        {
            ComplexValue text;
            ComplexValue checkstate;
            string textColor = element.ChangedProperties.TryGetValue("TextColor", out text) ? text.Value.ToString() : "#000000";
            bool ischecked = element.ChangedProperties.TryGetValue("IsChecked", out checkstate) ? (bool)checkstate.Value : true;
            string inner = string.Format("<svg width='100%' height='100%'><g stroke='{1}' style='stroke-width: 2px; {0}'><line x1='0' y1='50%' x2='50%' y2='100%'></line><line x1='50%' y1='100%' x2='100%' y2='0'></line></g></svg>", ischecked ? "" : "display:none;", WebUtility.HtmlEncode(textColor));
            string computedStyle = CreateComputedStyle(element, "CheckBox");
            return "<div data-control-role='CheckBox' " + styleClass + computedStyle + ">" + inner + "</div>";
        }


        /// <summary>
        /// The text goes into the value attribute rather than the body. PasswordBox passes its type
        /// attribute in through styleClass.
        /// </summary>
        private string CreateTextInput(IElement element, string styleClass)
        {
            string role = string.Empty;
            rolesId.TryGetValue(element.TypeId, out role);
            ComplexValue text;
            string myText = element.ChangedProperties.TryGetValue("Text", out text) ? text.Value.ToString() : "";
            string computedStyle = CreateComputedStyle(element, role);
            return "<input data-control-role='" + WebUtility.HtmlEncode(role) + "'" + styleClass + computedStyle + " value='" + WebUtility.HtmlEncode(myText) + "'>";
        }

        /// <summary>
        /// Wraps the text in a table-cell div so that vertical alignment takes effect.
        /// TextVerticalAlign is an index into enumDict with default middle; for example, 2 gives
        /// bottom.
        /// </summary>
        private string CreateTextOutput(IElement element, string tag, string styleClass)
        {
            string role = string.Empty;
            rolesId.TryGetValue(element.TypeId, out role);
            ComplexValue text;
            ComplexValue valign;
            string myText = element.ChangedProperties.TryGetValue("Text", out text) ? text.Value.ToString() : "";
            string valignValue = element.ChangedProperties.TryGetValue("TextVerticalAlign", out valign) ? ResolveEnum("TextVerticalAlign", valign.Value) : "middle";
            string innerStyle = "<div class='text-js' style = 'display:table-cell; vertical-align:" + valignValue + "; '>" + WebUtility.HtmlEncode(myText) + "</div>";
            string computedStyle = CreateComputedStyle(element, role);
            return "<" + tag + " data-control-role='" + WebUtility.HtmlEncode(role) + "' " + styleClass + computedStyle + ">" + innerStyle + "</" + tag + ">";
        }

        /// <summary>
        /// Emits an empty div for the panel itself and renders each child into its own CssClass
        /// through CreateHTMLBlock, so nested panels are handled at any depth. Children are
        /// re-rendered even if they already have markup.
        /// </summary>
        private string CreatePanel(IElement element, string styleClass)
        {
            string role = string.Empty;
            rolesId.TryGetValue(element.TypeId, out role);
            string computedStyle = CreateComputedStyle(element, role);
            
            foreach (var views in element.Children)
            {
                views.CssClass = CreateHTMLBlock(views);
            }

            return "<div data-control-role='" + WebUtility.HtmlEncode(role) + "'" + styleClass + computedStyle + "></div>";
        }

        /// <summary>
        /// The tab control yields no markup of its own; only its children are rendered.
        /// </summary>
        private string CreateTabPanel(IElement element)
        {
            foreach (var views in element.Children)
            {
                views.CssClass = CreateHTMLBlock(views);
            }
            return string.Empty;
        }

        /// <summary>
        /// The role is fixed here rather than looked up. Value defaults to 50, and the up and down
        /// buttons are empty divs identified only by their classes.
        /// </summary>
        private string CreateIncrement(IElement element, string styleClass)
        {
            string role = "NumericUpDown";
            string computedStyle = CreateComputedStyle(element, role);
            ComplexValue value;
            string innerValue = element.ChangedProperties.TryGetValue("Value", out value) ? value.Value.ToString() : "50";
            string inner = "<div style='height:100%;'>"
                            + "<div class='input_container'>"
                                + "<input type='text' class='increment_input' style='text-align:center;' value='" + WebUtility.HtmlEncode(innerValue) + "'>"
                            + "</div>"
                            + "<div class='button_container'>"
                                + "<div class='increment_button up'></div>"
                                + "<div class='increment_button down'></div>"
                            + "</div>"
                        + "</div>";
            return "<div data-control-role='" + role + "'" + styleClass + computedStyle + ">" + inner + "</div>";
        }

        /// <summary>
        /// Uses embed when the element has connections and img otherwise. The source comes from the
        /// Resource attribute supplied through classHolder.
        /// </summary>
        private string CreateSVG(IElement element)
        {
            string computedStyle = CreateComputedStyle(element, "SVG");
            string svgTag = element.HasConnections ? "embed" : "img";
            return "<" + svgTag + " data-control-role='SVG' type='image/svg+xml' svgattr='svgattr' " + computedStyle + "></" + svgTag + ">";
        }

        /// <summary>
        /// A ShadowSize of 0, or none set, gives no shadow. For SVG the shadow is a drop-shadow
        /// filter with a 1px blur, plus full grayscale when IsEnabled is false. Otherwise a
        /// background of #00000000 or transparent gives text-shadow and any other background gives
        /// box-shadow. For example, ShadowSize 3 with default colors gives box-shadow: #FFF0F0F0
        /// 3px 3px 1px;.
        /// </summary>
        private string GetShadow(IElement element, string role)
        {
            ComplexValue size;
            ComplexValue color;
            ComplexValue back;
            string shadow = element.ChangedProperties.TryGetValue("ShadowSize", out size) ? size.Value.ToString() : "0";
            string shadowColor = element.ChangedProperties.TryGetValue("ShadowColor", out color) ? color.Value.ToString() : "#FFF0F0F0";
            string backColor = element.ChangedProperties.TryGetValue("BackgroundColor", out back) ? back.Value.ToString() : "#FFF5F0F5";
            if (shadow == "0") return "";
            if (role == "SVG")
            {
                ComplexValue enabled;
                string disabledShadow = (element.ChangedProperties.TryGetValue("IsEnabled", out enabled) ? (bool)enabled.Value : true) ? "0" : "100";
                return String.Format("filter: drop-shadow({0}px {0}px {1}px {2}) grayscale({3}%);", shadow, 1, shadowColor, disabledShadow);
            }
            if (backColor == "#00000000" || backColor.ToLower() == "transparent") return String.Format("text-shadow: {0} {1}px {1}px 1px;", shadowColor, shadow);
            return String.Format("box-shadow: {0} {1}px {1}px 1px;", shadowColor, shadow);
        }

        /// <summary>
        /// Missing values default to no rotation and scale 1, and that identity case emits nothing.
        /// Example: Angle 90 with scales unset gives transform: scale(1,1) rotate(90deg);.
        /// </summary>
        private string GetTransform(IElement element)
        {
            ComplexValue angle;
            ComplexValue sx;
            ComplexValue sy;
            string a = element.ChangedProperties.TryGetValue("Angle", out angle) ? angle.Value.ToString() : "0";
            string x = element.ChangedProperties.TryGetValue("ScaleX", out sx) ? sx.Value.ToString() : "1";
            string y = element.ChangedProperties.TryGetValue("ScaleY", out sy) ? sy.Value.ToString() : "1";
            if (a == "0" && x == "1" && y == "1") return "";
            return String.Format("transform: scale({0},{1}) rotate({2}deg);", x, y, a);
        }

        /// <summary>
        /// A border is emitted only when BorderThickness is set; style and color default to solid
        /// and black. For example, thickness 2 with BorderStyle 1 gives border: 2px dashed black;.
        /// </summary>
        private string GetBorder(IElement element)
        {
            ComplexValue thk;
            ComplexValue style;
            ComplexValue clr;
            string thickness = element.ChangedProperties.TryGetValue("BorderThickness", out thk) ? thk.Value.ToString() : "";
            string brdstyle = element.ChangedProperties.TryGetValue("BorderStyle", out style) ? ResolveEnum("BorderStyle", style.Value) : "solid";
            string color = element.ChangedProperties.TryGetValue("BorderColor", out clr) ? clr.Value.ToString() : "black";
            if (thickness == "") return "";
            return String.Format("border: {0}px {1} {2};", thickness, brdstyle, color);
        }

        /// <summary>
        /// The value is space-separated. A single token is a plain color; otherwise the first token
        /// picks the gradient direction and the remaining tokens are colors.
        /// </summary>
        private string GetBackground(string property)
        {
            string[] values = property.Split(' ');
            if (values.Length == 1) return String.Format("background-color:{0};", convertAlfaColor(values[0]));
            string background = string.Empty;
            string gradientColors;
            switch (values[0])
            {
                case "TopGradient": background = "linear-gradient(to bottom,"; break;
                case "BottomGradient": background = "linear-gradient(to top,"; break;
                case "RightGradient": background = "linear-gradient(to left,"; break;
                case "LeftGradient": background = "linear-gradient(to right,"; break;
                case "BottomRightGradient": background = "linear-gradient(to top left,"; break;
                case "TopLeftGradient": background = "linear-gradient(to bottom right,"; break;
                case "TopRightGradient": background = "linear-gradient(to bottom left,"; break;
                case "BottomLeftGradient": background = "linear-gradient(to top right,"; break;
                case "RadialGradient":
                    // Radial layout: tokens 3 and 4 are the center as fractions, 5 and 6 are the
                    // size, and colors start at index 7. step uses integer division on the color
                    // count: two colors give 100-50=50, so a size of 1 becomes 50%, while three
                    // colors give 100-33=67.
                    double step = Math.Ceiling((double)(100 - (100 / (values.Length - 7))));
                    string RadGrad = String.Join(",", values.Skip(7).Select(x => convertAlfaColor(x)));
                    string RedGradx = (Convert.ToDouble(values[3]) * 100).ToString();
                    string RedGrady = (Convert.ToDouble(values[4]) * 100).ToString();
                    string RedGradsizex = (Convert.ToDouble(values[5]) * step).ToString();
                    string RedGradsizey = (Convert.ToDouble(values[6]) * step).ToString();
                    return String.Format("background: radial-gradient({0}% {1}% at {2}% {3}%, {4});", RedGradsizex, RedGradsizey, RedGradx, RedGrady, RadGrad);
            }
            // The opening parenthesis comes from the direction prefix and the closing one from the
            // format. For example, LeftGradient #FF0000 #0000FF gives
            // background:linear-gradient(to right, #FF0000,#0000FF);.
            gradientColors = String.Join(",", values.Skip(1).Select(x => convertAlfaColor(x)));
            return String.Format("background:{0} {1});", background, gradientColors);
        }

        /// <summary>
        /// Moves the alpha from the front of a nine-character #AARRGGBB color to the end, giving
        /// #RRGGBBAA; for example, #80112233 becomes #11223380. Any other string passes through
        /// unchanged.
        /// </summary>
        private string convertAlfaColor(string color)
        {
            if (color.Length == 9 && color[0] == '#')
            {
                string alfa = color[1].ToString() + color[2].ToString();
                return '#' + color.Substring(3) + alfa;
            }
            return color;
        }

        /// <summary>
        /// Rebuilds every table on each call. rolesId covers only the root's BaseTypes, keyed by
        /// Id, and duplicate Ids make ToDictionary throw.
        /// </summary>
        private void InitDictionary(RootNode rootNode)
        {
            cssHolder = new Dictionary<string, getAttribute>();
            classHolder = new Dictionary<string, getAttribute>();
            contentHolder = new Dictionary<string, getHTML>();
            rolesId = rootNode.BaseTypes.Select(x => new {Id = x.Id, RoleAttribute = x.RoleAttribute}).ToDictionary(x => x.Id, x => x.RoleAttribute);
            enumDict = new Dictionary<string, List<string>>();

            // Each list is indexed by the property's numeric value; for example, BorderStyle 1
            // gives dashed. BackgroundTile entries are whole CSS fragments rather than keywords.
            enumDict.Add("BorderStyle", new List<string>() { "solid", "dashed", "dotted", "none" });
            enumDict.Add("BackgroundTile", new List<string>() { " background-size:0px;", "background-repeat: repeat; background-size:auto;", 
                                                                "background-size: 100% 100%;", "background-position: center; background-size:auto;" });
            enumDict.Add("TextHorizontalAlign", new List<string>() { "left", "center", "right" });
            enumDict.Add("TextVerticalAlign", new List<string>() { "top", "middle", "bottom" });

            // Resource emits src only when it is non-empty. IsEnabled false adds a disabled
            // attribute here and also pointer-events: none through cssHolder.
            classHolder.Add("Id", x => " data-control-id='" + WebUtility.HtmlEncode(x.ToString()) + "' ");
            classHolder.Add("TabIndex", x => " tabindex='" + WebUtility.HtmlEncode(x.ToString()) + "' ");
            classHolder.Add("Resource", x => (x == null || x.ToString() == "") ? "" : " src='" + WebUtility.HtmlEncode(x.ToString()) + "' ");
            classHolder.Add("IsEnabled", x => ((bool)x) ? "" : " disabled='disabled' ");

            // Geometry values are written as pixels without any formatting of the number.
            cssHolder.Add("Width", x => "width: " + x.ToString() + "px; ");
            cssHolder.Add("Height", x => "height: " + x.ToString() + "px; ");
            cssHolder.Add("X", x => "left: " + x.ToString() + "px; ");
            cssHolder.Add("Y", x => "top: " + x.ToString() + "px; ");
            cssHolder.Add("Z", x => "z-index: " + x.ToString() + "; ");
            cssHolder.Add("BackgroundColor", x => GetBackground(x.ToString()));
            // Several converters emit nothing at their default value: Opacity 100, TextColor
            // #000000, FontSize 12 and FontName Tahoma. Opacity is a percentage, so 40 becomes
            // opacity: 0.4. The casts require the boxed value to be exactly double, bool or int as
            // written.
            cssHolder.Add("Opacity", x => ((double)x == 100) ? "" : " opacity: " + ((double)x / 100).ToString() + ";");
            cssHolder.Add("IsVisible", x => ((bool)x == true) ? "" : "visibility: hidden;");
            cssHolder.Add("IsEnabled", x => ((bool)x == true) ? "" : "pointer-events: none;");
            cssHolder.Add("CornerRadius", x => ((double)x != 0) ? "border-radius: " + (double)x + "px;" : "");
            cssHolder.Add("FontItalic", x => ((bool)x == true) ? "font-style:italic;" : "");
            cssHolder.Add("FontBold", x => ((bool)x == true) ? "font-weight: bold;" : "");
            cssHolder.Add("FontUnderlined", x => ((bool)x == true) ? "text-decoration-line:underline;" : "");
            cssHolder.Add("TextColor", x => (x.ToString() != "#000000") ? "color: " + x.ToString() + ";" : "");
            cssHolder.Add("FontSize", x => ((int)x != 12) ? "font-size: " + (int)x + "pt;" : "");
            cssHolder.Add("FontName", x => (x.ToString() != "Tahoma") ? "font-family: " + x.ToString() + ";" : "");
            cssHolder.Add("Flash", x => ((bool)x == true) ? "animation: FlashAnimation 1000ms infinite;" : "");
            cssHolder.Add("FontMultiline", x => ((bool)x == true) ? "" : "white-space:nowrap;");
            cssHolder.Add("BackgroundTile", x => ResolveEnum("BackgroundTile", x));
            cssHolder.Add("TextHorizontalAlign", x => "text-align: " + ResolveEnum("TextHorizontalAlign", x) + "; ");
            cssHolder.Add("TextVerticalAlign", x => "vertical-align: " + ResolveEnum("TextVerticalAlign", x) + "; ");
            
            // The three layout panels share CreatePanel with a panel class, while Window uses it
            // with no class.
            contentHolder.Add("Button", x => CreateDefaultControl(x, "button", " class='button clickable inputable' "));
            contentHolder.Add("MessageIndicator", x => CreateDefaultControl(x, "div", " class='messageindicator clickable inputable' "));
            contentHolder.Add("TextOutput", x => CreateTextOutput(x, "label", " class='label' "));
            contentHolder.Add("TextInput", x => CreateTextInput(x, " class='textinput inputable' "));
            contentHolder.Add("PasswordBox", x => CreateTextInput(x, " type='password' class='passwrd inputable' "));
            contentHolder.Add("ToggleButton", x => CreateDefaultControl(x, "button", " class='inputable tglbutton' "));
            contentHolder.Add("RadioButton", x => CreateRadioButton(x, " class='inputable radio' "));
            contentHolder.Add("CheckBox", x => CreateCheckBox(x, " class='inputable checkbox' "));
            contentHolder.Add("ComboBox", x => CreateDefaultControl(x, "select", " class='noselect inputable combobox' "));
            contentHolder.Add("Clock", x => CreateTextOutput(x, "div", " class='clock' "));
            contentHolder.Add("NumericUpDown", x => CreateIncrement(x, " class='numericinput inputable' "));
            contentHolder.Add("Panel.Canvas", x => CreatePanel(x, " class='panel'"));
            contentHolder.Add("Panel.Stack", x => CreatePanel(x, " class='panel'"));
            contentHolder.Add("Panel.Dock", x => CreatePanel(x, " class='panel'"));
            contentHolder.Add("Panel.TabControl", x => CreateTabPanel(x));
            contentHolder.Add("Window", x => CreatePanel(x, ""));
            contentHolder.Add("SVG", x => CreateSVG(x));
        }
        /// <summary>
        /// A string value falls back to the first entry; any other value is converted to an int and
        /// used as the list index.
        /// </summary>
        private string ResolveEnum(string s, object i)
        {
            if (i is string) return enumDict[s][0];
            return enumDict[s][Convert.ToInt32(i)];
        }
    }
}
