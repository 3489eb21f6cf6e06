/*
 * Recursively converts a model element and its nested elements into bridge IElement objects for
 * HTML5 rendering. The element's role, or the role of its type from root.Types when it has none,
 * selects the element class, with WindowElement as the fallback. Each result gets its identity
 * fields copied and Id and RoleAttribute entries in ChangedProperties. It is registered in
 * ctx.Elements before its parameters, children and events are processed. Parameters go to
 * ParametersProcessor.SetParameter with the shared resource and connection dictionaries, and
 * events go to EventsProcessor, whose results are gathered in the actions dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using TranslatorST.Metadata;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Charts;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Core.Elements.Journal;
using BelvaLia.Interpreters.Core.Elements.Actions;
using Action = SelbeLia.View.Model.DataModel.Action;
using Operation=BelvaLia.Interpreters.Core.Operation;
using Event = SelbeLia.View.Model.DataModel.Event;
using Element = SelbeLia.View.Model.DataModel.Element;
using DataTable = BelvaLia.Interpreters.Core.Elements.DataTable;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    /// <summary>
    /// Процессор объектов
    /// </summary>
    public class ElementsProcessor
    {
        /// <summary>
        /// Returns the built element with its subtree. The same actions, resource and connection
        /// dictionaries and ctx are passed down every level of recursion, so entries from all
        /// descendants accumulate in them.
        /// </summary>
        public static IElement Process(Element element, Root root, Dictionary<IEvent, IList<Action>> actions, Dictionary<string, Tuple<string, System.Windows.Size>> resourceFiles, IDictionary<string, Tuple<string, System.Windows.Size>> rootResources, Dictionary<IRenderable, List<Tuple<Parameter, Model.DataModel.Connection>>> elementsConnectionDictionary, Html5ModelBridge bridge, ProcessingContext ctx)
        {
            IElement resultElement = null;
            Element elementType = null;

            // The type is matched by ItemID alone. SingleOrDefault yields null when no type
            // matches and throws when several do.
            if (element.TypeID != null)
                elementType = root.Types.SingleOrDefault(x => x.ID.ItemID == element.TypeID.ItemID);

            // The element's own Role takes precedence, and the type's Role is used only when the
            // element has none. A null or unlisted role produces a WindowElement.
            switch (element.Role ?? (elementType == null ? null : elementType.Role))
            {
                case "Button":
                    resultElement = new ButtonElement();
                    break;
                case "Image":
                    resultElement = new ImageElement();
                    break;
                case "Panel":
                case "TabItemPanel":
                case "Panel.Canvas":
                    resultElement = new PanelElement();
                    break;
                case "Slider":
                    resultElement = new SliderElement();
                    break;
                case "Progress":
                    resultElement = new ProgressBarElement();
                    break;
                case "TextInput":
                    resultElement = new TextBoxElement();
                    break;
                case "TextOutput":
                    resultElement = new LabelElement();
                    break;
                case "Clock":
                    resultElement = new ClockElement();
                    break;
                case "Hyperlink":
                    resultElement = new HyperlinkElement();
                    break;
                case "Table":
                case "Panel.Grid":
                    resultElement = new TableElement();
                    break;
                case "CheckBox":
                    resultElement = new CheckBoxElement();
                    break;
                case "ComboBox":
                    resultElement = new ComboBoxElement();
                    break;
                case "PasswordBox":
                    // A password box is an ordinary text box whose InputType is set to Password.
                    var passwordBox = new TextBoxElement();
                    passwordBox.InputType = TextBoxElementTypes.Password;
                    resultElement = passwordBox;
                    break;
                case "ToggleButton":
                    resultElement = new ToggleButtonElement();
                    break;
                case "Geometry":
                case "Rect":
                case "Oval":
                    resultElement = new GeometryElement();
                    break;
                case "NumericUpDown":
                    resultElement = new NumericUpDownElement();
                    break;
                case "RadioControl":
                case "RadioButton":
                    resultElement = new RadioButtonElement();
                    break;
                case "Keyboard":
                    resultElement = new ScreenKeyboardElement();
                    break;
                case "TabControl":
                case "Panel.TabControl":
                    var tabElement = new TabControlElement();
                    // Tab pages are built here by recursion. Each child gets a Text changed
                    // property holding its ShortName before it is added to the tab control.
                    if (element.Elements != null && element.Elements.Length > 0)
                    {
                        foreach (Element el in element.Elements)
                        {
                            var child_elem = Process(el, root, actions, resourceFiles, rootResources, elementsConnectionDictionary,bridge, ctx);
                            child_elem.ChangedProperties.Add("Text", el.ShortName, 4L, "STRING");
                            tabElement.Children.Add(child_elem);
                        }
                    }
                    resultElement = tabElement;
                    break;
                case "Video":
                    resultElement = new VideoElement();
                    break;
                case "Line":
                    resultElement = new LineElement();
                    break;
                case "DateTimePicker":
                    resultElement = new DateTimePickerElement();
                    break;
                case "Frame":
                    resultElement = new FrameElement();
                    break;
                case "Panel.Stack":
                    resultElement = new StackPanelElement();
                    break;
                case "Panel.Dock":
                    resultElement = new DockPanelElement();
                    break;
                case "Trend":
                    resultElement = new TrendElement();
                    break;
                case "SVG":
                    resultElement = new CustomSVGControl();
                    break;
                case "TaskBar":
                    resultElement = new TaskBarElement();
                    break;
                case "Journal":
                    resultElement = new JournalContainer();
                    break;
                case "MessageIndicator":
                    resultElement = new MessageIndicatorElement();
                    break;
                case "DataTable":
                    resultElement = new DataTable();
                    break;
                default:
                    resultElement = new WindowElement();
                    break;
            }

            // These fields are copied straight from the model element; Id and TypeId are converted
            // from model UIDs by BridgeConverter.
            resultElement.ObjectId = element.ObjectId;
            resultElement.ServerTaskId = element.ServerTaskId;
            resultElement.ShortName = element.ShortName;
            resultElement.Id = BridgeConverter.ConvertUID(element.ID);
            resultElement.TreeObject = element.TreeObject;
            resultElement.RoleAttribute = element.Role;
            resultElement.HasConnections = element.HasConnections;
            // Id is always recorded as a changed property, while RoleAttribute is recorded only
            // when it is non-empty.
            resultElement.ChangedProperties.Add("Id", resultElement.Id, 1L, "INT");
            if (!string.IsNullOrEmpty(resultElement.RoleAttribute))
                resultElement.ChangedProperties.Add("RoleAttribute", resultElement.RoleAttribute, 4L, "STRING");


            resultElement.TypeId = BridgeConverter.ConvertUID(element.TypeID);

            // ctx.Elements.Add throws ArgumentException on a duplicate element ID. Registration
            // comes before parameters and children are processed, so the element is already in
            // ctx.Elements while they run.
            ctx.Elements.Add(element.ID, resultElement);

            // Permissions are copied into a new list; a null array leaves the element's
            // Permissions untouched.
            if (element.Permissions != null)
                resultElement.Permissions = element.Permissions.ToList();

            // Each parameter is applied in model order, and its changes are written into
            // resultElement.ChangedProperties.
            if (element.Parameters != null)
                foreach (Parameter parameter in element.Parameters)
                    ParametersProcessor.SetParameter(resultElement, parameter, resourceFiles, rootResources, elementsConnectionDictionary, bridge, resultElement.ChangedProperties, ctx);

            // Nested elements are built only for element classes that
            // Html5BridgeHelper.CanHaveChild accepts; children of other classes are not processed
            // here.
            if (Html5BridgeHelper.CanHaveChild(resultElement) && element.Elements != null)
                foreach (Element fb in element.Elements)
                    resultElement.Children.Add(Process(fb, root, actions, resourceFiles, rootResources, elementsConnectionDictionary, bridge, ctx));

            // Only events with at least one action are processed. EventsProcessor fills
            // xmlActions; a returned event is attached to the element and stored in actions with
            // those model actions, while a null event is discarded.
            if (element.Events != null)
                foreach (Event evt in element.Events)
                    if (evt.Actions.Length > 0)
                    {
                        var xmlActions = new List<Action>();
                        var newEvent = EventsProcessor.Process(evt, xmlActions, resultElement, bridge, elementsConnectionDictionary, ctx);

                        if (newEvent != null)
                        {
                            actions.Add(newEvent, xmlActions);
                            resultElement.Events.Add(newEvent);
                        }
                    }
            return resultElement;
        }

    }
}
