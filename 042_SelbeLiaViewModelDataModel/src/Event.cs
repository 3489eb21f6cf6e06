using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Событие.
    /// </summary>
    public class Event : BaseIDElement
    {
        /// <summary>
        /// Событие: Щелчок.
        /// </summary>
        public const string ClickEvent = "Click";

        /// <summary>
        /// Событие: Двойной щелчок.
        /// </summary>
        public const string DoubleClickEvent = "DoubleClick";

        /// <summary>
        /// Событие: Захвата фокуса ввода
        /// </summary>
        public const string FocusEvent = "Focus";

        /// <summary>
        /// Событие: Потери фокуса ввода
        /// </summary>
        public const string LostFocusEvent = "LostFocus";

        /// <summary>
        /// Событие: Клавиша нажата
        /// </summary>
        public const string KeyPressEvent = "KeyPress";

        /// <summary>
        /// Событие: Клавиша опущена
        /// </summary>
        public const string KeyDownEvent = "KeyDown";

        /// <summary>
        /// Событие: Клавиша отжата
        /// </summary>
        public const string KeyUpEvent = "KeyUp";

        /// <summary>
        /// Событие: Кнопка мыши нажата
        /// </summary>
        public const string MouseDownEvent = "MouseDown";

        /// <summary>
        /// Событие: Кнопка мыши отпущена
        /// </summary>
        public const string MouseUpEvent = "MouseUp";

        /// <summary>
        /// Событие: Курсор мыши над элементом
        /// </summary>
        public const string MouseEnterEvent = "MouseEnter";

        /// <summary>
        /// Событие: Курсор мыши уходит за приделы элемента
        /// </summary>
        public const string MouseLeaveEvent = "MouseLeave";

        /// <summary>
        /// Событие: Курсор мыши движется над элементом
        /// </summary>
        public const string MouseMoveEvent = "MouseMove";

        /// <summary>
        /// Событие: Когда нажата кнопка контекстного меню
        /// </summary>
        public const string ContextMenuOpening = "ContextMenuOpening";

        /// <summary>
        /// Роль события
        /// </summary>
        [XmlAttribute]
        public string Role;

        /// <summary>
        /// Действия, вызываемые событием
        /// </summary>
        [XmlElement("CallProgramAction", typeof(CallProgramAction)),
         XmlElement("SetParameterAction", typeof(SetParameterAction)),
         XmlElement("OpenWindowAction", typeof(OpenWindowAction)),
         XmlElement("OpenUrlAction", typeof(OpenUrlAction)),
         XmlElement("CloseWindowAction", typeof(CloseWindowAction)),
         XmlElement("OpenDialogAction", typeof(OpenDialogAction)),
         XmlElement("LoginAction", typeof(LoginAction)),
         XmlElement("LogoutAction", typeof(LogoutAction)),
         XmlElement("ForwardAction", typeof(ForwardAction)),
         XmlElement("BackwardAction", typeof(BackwardAction)),
         XmlElement("EnterFullScreenAction", typeof(EnterFullScreenAction)),
         XmlElement("ExitFullScreenAction", typeof(ExitFullScreenAction)),
         XmlElement("ShowStatusAction", typeof(ShowStatusAction)),
         XmlElement("ShowMessageAction", typeof(ShowMessageAction)),
         XmlElement("CallEventAction", typeof(CallEventAction)),
         XmlElement("CallMethodAction", typeof(CallMethodAction)),
         XmlElement("OpenPrintDialogAction", typeof(OpenPrintDialogAction))]
        public Action[] Actions;


        /// <summary>
        /// результаты окна редактора // #SERVER нужно для событий сервера
        /// </summary>
        public Parameter[] Results;

        /// <summary>
        /// Lets a null Results compare as an empty array, so null and empty are equal.
        /// </summary>
        private static readonly Parameter[] EmptyParams = new Parameter[0];

        public Event(UID parent) : base(parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Parameterless constructor for XML deserialization.
        /// </summary>
        public Event()
        {
        }
        
        /// <summary>
        /// Precondition: otherEvent and both Actions arrays are non-null; Results may be null on
        /// either side.
        /// </summary>
        public bool IsEqual(Event otherEvent)
        {

            if (this.Role != otherEvent.Role)
                return false;

            // Matching is order-free: each action needs some equal action on the other side, but
            // one action may match several. With equal counts, [A, A, B] against [A, B, B] passes.
            if (this.Actions.Length != otherEvent.Actions.Length)
                return false;

            foreach (Action action in this.Actions)
            {
                var equal = false;
                foreach (Action oppAction in otherEvent.Actions)
                {
                    if (action.IsEqual(oppAction))
                    {
                        equal = true;
                        break;
                    }
                }
                if (!equal)
                    return false;
            }

            // Results are compared the same way, order-free and without one-to-one pairing.
            if ((this.Results ?? EmptyParams).Length != (otherEvent.Results ?? EmptyParams).Length)
                return false;

            foreach (Parameter parameter in this.Results ?? EmptyParams)
            {
                var equal = false;
                foreach (Parameter oppParameter in otherEvent.Results ?? EmptyParams)
                {
                    if (parameter.IsEqual(oppParameter))
                    {
                        equal = true;
                        break;
                    }
                }
                if (!equal)
                    return false;
            }

            return true;
        }
    }

}
