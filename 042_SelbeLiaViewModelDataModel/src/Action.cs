using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Действие, вызываемое событием или триггером.
    /// </summary>
    [XmlInclude(typeof(CallProgramAction)), XmlInclude(typeof(SetParameterAction)), XmlInclude(typeof(OpenWindowAction)), XmlInclude(typeof(OpenUrlAction)), XmlInclude(typeof(CloseWindowAction)), XmlInclude(typeof(OpenDialogAction))]
    [XmlInclude(typeof(LoginAction)), XmlInclude(typeof(LogoutAction)), XmlInclude(typeof(ForwardAction)), XmlInclude(typeof(BackwardAction)), XmlInclude(typeof(EnterFullScreenAction)), XmlInclude(typeof(ExitFullScreenAction))]
    [XmlInclude(typeof(ShowStatusAction)), XmlInclude(typeof(ShowMessageAction)), XmlInclude(typeof(CallEventAction)), XmlInclude(typeof(CallMethodAction)), XmlInclude(typeof(OpenPrintDialogAction)), XmlInclude(typeof(ImpulseAction))]
    public class Action : BaseIDElement
    {
        /// <summary>
        /// Входные параметры действия.
        /// </summary>
        public Parameter[] Parameters;

        /// <summary>
        /// Результаты действия.
        /// </summary>
        public Parameter[] Results;

        [XmlAttribute]
        public bool AsyncCall;

        public Action(UID parent)
            : base(parent)
        {
        }

        public Action()
        {
        }

        /// <summary>
        /// Действия равны, если совпадают тип и входные параметры.
        /// </summary>
        public bool IsEqual(Action other)
        {
            if (other == null || other.GetType() != GetType())
                return false;
            if ((Parameters?.Length ?? 0) != (other.Parameters?.Length ?? 0))
                return false;
            for (int i = 0; i < (Parameters?.Length ?? 0); i++)
            {
                if (!Parameters[i].IsEqual(other.Parameters[i]))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Вызов программы (POU).
    /// </summary>
    public class CallProgramAction : Action
    {
        public UID ProgramID;

        public CallProgramAction(UID parent) : base(parent) { }

        public CallProgramAction() { }
    }

    /// <summary>
    /// Установка значения параметра: Target = Source с операцией Operation.
    /// </summary>
    public class SetParameterAction : Action
    {
        public Parameter Source;

        public Parameter Target;

        /// <summary>
        /// Имя операции (BelvaLia.Interpreters.Core.Operation) в Value.
        /// </summary>
        public Parameter Operation;

        public SetParameterAction(UID parent) : base(parent) { }

        public SetParameterAction() { }
    }

    /// <summary>
    /// Открытие окна.
    /// </summary>
    public class OpenWindowAction : Action
    {
        public UID WindowID;

        public Parameter OpenNew;

        public UID FrameID;

        public OpenWindowAction(UID parent) : base(parent) { }

        public OpenWindowAction() { }
    }

    /// <summary>
    /// Открытие адреса.
    /// </summary>
    public class OpenUrlAction : Action
    {
        public Parameter Address;

        public Parameter OpenNew;

        public UID FrameID;

        public OpenUrlAction(UID parent) : base(parent) { }

        public OpenUrlAction() { }
    }

    /// <summary>
    /// Закрытие окна (диалога).
    /// </summary>
    public class CloseWindowAction : Action
    {
        public CloseWindowAction(UID parent) : base(parent) { }

        public CloseWindowAction() { }
    }

    /// <summary>
    /// Открытие диалога.
    /// </summary>
    public class OpenDialogAction : Action
    {
        public UID WindowID;

        public Parameter CanResize;

        public Parameter CanMinimize;

        public Parameter CanClose;

        public Parameter Width;

        public Parameter Height;

        public Parameter SizeToContent;

        public Parameter HeaderText;

        public Parameter HeaderBackground;

        public Parameter OpenDialogPoint;

        public long ObjectId;

        public int ServerTaskId = -1;

        public OpenDialogAction(UID parent) : base(parent) { }

        public OpenDialogAction() { }
    }

    public class LoginAction : Action
    {
        public LoginAction(UID parent) : base(parent) { }

        public LoginAction() { }
    }

    public class LogoutAction : Action
    {
        public LogoutAction(UID parent) : base(parent) { }

        public LogoutAction() { }
    }

    public class ForwardAction : Action
    {
        public ForwardAction(UID parent) : base(parent) { }

        public ForwardAction() { }
    }

    public class BackwardAction : Action
    {
        public BackwardAction(UID parent) : base(parent) { }

        public BackwardAction() { }
    }

    public class EnterFullScreenAction : Action
    {
        public EnterFullScreenAction(UID parent) : base(parent) { }

        public EnterFullScreenAction() { }
    }

    public class ExitFullScreenAction : Action
    {
        public ExitFullScreenAction(UID parent) : base(parent) { }

        public ExitFullScreenAction() { }
    }

    /// <summary>
    /// Показ панели задач.
    /// </summary>
    public class ShowStatusAction : Action
    {
        public ShowStatusAction(UID parent) : base(parent) { }

        public ShowStatusAction() { }
    }

    /// <summary>
    /// Показ сообщения с текстом Text.
    /// </summary>
    public class ShowMessageAction : Action
    {
        public Parameter Text;

        public ShowMessageAction(UID parent) : base(parent) { }

        public ShowMessageAction() { }
    }

    /// <summary>
    /// Вызов события EventID.
    /// </summary>
    public class CallEventAction : Action
    {
        public UID EventID;

        public CallEventAction(UID parent) : base(parent) { }

        public CallEventAction() { }
    }

    /// <summary>
    /// Вызов метода MethodName элемента ElementID.
    /// </summary>
    public class CallMethodAction : Action
    {
        public UID ElementID;

        [XmlAttribute]
        public string MethodName;

        public CallMethodAction(UID parent) : base(parent) { }

        public CallMethodAction() { }
    }

    /// <summary>
    /// Печать окна WindowID.
    /// </summary>
    public class OpenPrintDialogAction : Action
    {
        public UID WindowID;

        public Parameter Width;

        public Parameter Height;

        public OpenPrintDialogAction(UID parent) : base(parent) { }

        public OpenPrintDialogAction() { }
    }

    /// <summary>
    /// Импульс.
    /// </summary>
    public class ImpulseAction : Action
    {
        public Parameter Impulse;

        public ImpulseAction(UID parent) : base(parent) { }

        public ImpulseAction() { }
    }
}
