/*
 * Converts the action children of a view item into a list of runtime action models, one for each
 * recognised action type, as part of the partial TranslateHelper class. GetActions picks a branch
 * by each child's type name and builds the matching model with an ID from GetUID. It fills the
 * model's type-specific fields through TranslateIndividualParameter and
 * GetConnectedSourceElementUID and records which sub-type children those fields consumed. A shared
 * second pass turns the remaining children into input or result parameters. While comparing them
 * with the opened window's own parameters, it temporarily raises the class's
 * skipAddConnectionsDict flag. Last, it decides whether the call may run asynchronously by
 * checking whether a later sibling action reads one of its results, then adds the action.
 */
using System.Linq;

namespace SelbeLia.View.Helpers
{
    public partial class TranslateHelper : System.IDisposable
    {
        /// <summary>
        /// Returns models in the order of actionsParent's ordered action children. A child is left
        /// out if its type matches no branch below or if a target it needs cannot be resolved.
        /// parent supplies the owner ID given to every constructor and, for full-screen entry, the
        /// event role. parentMnemo is the scope for relative UIDs and for the same-window check of
        /// method calls. ownerControl and ancestorControl feed the connection lookups. objInstance,
        /// when given, supplies ObjectId for dialogs not opened from an object instance.
        /// </summary>
        private System.Collections.Generic.List<SelbeLia.View.Model.DataModel.Action> GetActions(AlvaVio.Framework.Core.DataModel.Instances.ItemInstance actionsParent, AlvaVio.Framework.Core.DataModel.Instances.ItemInstance ownerControl, AlvaVio.Framework.Core.DataModel.Instances.ItemInstance ancestorControl, AlvaVio.Framework.Core.DataModel.Instances.ItemInstance parentMnemo, SelbeLia.View.Model.DataModel.BaseIDElement parent, AlvaVio.Framework.Core.DataModel.Instances.ItemInstance objInstance = null)
        {
            // Local aliases of the arguments; the loop reads actionsParent only through
            // sourceActionsParent, and Tag at the end records its Id.
            AlvaVio.Framework.Core.DataModel.Instances.ItemInstance sourceActionsParent = actionsParent;
            SelbeLia.View.Model.DataModel.BaseIDElement parentElement = parent;
            System.Collections.Generic.List<SelbeLia.View.Model.DataModel.Action> actions = new System.Collections.Generic.List<SelbeLia.View.Model.DataModel.Action>();
            // The false argument to OfType is passed through unchanged. Each action child starts
            // with a null model, and a model still null after the branch chain means the child is
            // skipped without adding anything.
            foreach (var actionInst in sourceActionsParent.OrderedChilds.OfType(SelbeLia.View.Common.ViewTypes.Action, false))
            {
                SelbeLia.View.Model.DataModel.Action action = null;
                AlvaVio.Framework.Core.DataModel.Instances.ItemInstance windowActionElement = null;
                // Sub-type names already turned into typed fields; the generic pass below excludes
                // these children so they do not also become parameters. For example, an OpenUrl
                // action with children Address, OpenNew, FrameID and one extra child yields a
                // single generic parameter, from the extra child.
                System.Collections.Generic.List<string> translatedSubTypes = new System.Collections.Generic.List<string>();
                // Login, logout, forward, backward, exit-full-screen, status and close-window
                // actions carry only the owner ID and their own UID, so every child they have goes
                // through the generic parameter pass.
                if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.LoginAction.TypeName)
                {
                    SelbeLia.View.Model.DataModel.LoginAction act = new SelbeLia.View.Model.DataModel.LoginAction(parentElement.ID);
                    act.ID = GetUID(actionInst);
                    action = act;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.LogoutAction.TypeName)
                {
                    SelbeLia.View.Model.DataModel.LogoutAction act = new SelbeLia.View.Model.DataModel.LogoutAction(parentElement.ID);
                    act.ID = GetUID(actionInst);
                    action = act;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.ImpulseAction.TypeName)
                {
                    SelbeLia.View.Model.DataModel.ImpulseAction act = new SelbeLia.View.Model.DataModel.ImpulseAction(parentElement.ID);
                    act.ID = GetUID(actionInst);
                    action = act;
                    SelbeLia.View.Model.DataModel.ImpulseAction act_cast = (SelbeLia.View.Model.DataModel.ImpulseAction)action;
                    // The Impulse child becomes a typed field, so it is recorded and kept out of
                    // the generic pass.
                    act_cast.Impulse = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Impulse"), parentMnemo, action);
                    translatedSubTypes.Add("Impulse");
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.ForwardAction.TypeName)
                {
                    SelbeLia.View.Model.DataModel.ForwardAction act = new SelbeLia.View.Model.DataModel.ForwardAction(parentElement.ID);
                    act.ID = GetUID(actionInst);
                    action = act;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.BackwardAction.TypeName)
                {
                    SelbeLia.View.Model.DataModel.BackwardAction act = new SelbeLia.View.Model.DataModel.BackwardAction(parentElement.ID);
                    act.ID = GetUID(actionInst);
                    action = act;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.EnterFullScreen.TypeName)
                {
                    // Full-screen entry is refused only when the owner is an Event whose Role is
                    // MouseMove, MouseEnter or ContextMenuOpening; a warning is logged against the
                    // action and the loop moves on. Any other owner, including one that is not an
                    // Event, gets the action.
                    var act = parentElement as SelbeLia.View.Model.DataModel.Event;
                    if (act != null)
                    {
                        if (act.Role == "MouseMove" || act.Role == "MouseEnter" || act.Role == "ContextMenuOpening")
                        {
                            WriteCodeGeneratorLog(new SelbeLia.View.Model.DataModel.ModelBridgeMessageEventArgs("Действие полноэкранный режим недоступно для событий Перемещение мыши, Захват мыши и Открытие меню. Действие будет проигнорировано", SelbeLia.View.Model.DataModel.ModelBridgeMessageTypes.Warning,
                            actionInst.Id));
                            continue;
                        }
                    }

                    SelbeLia.View.Model.DataModel.EnterFullScreenAction act_parent = new SelbeLia.View.Model.DataModel.EnterFullScreenAction(parentElement.ID);
                    act_parent.ID = GetUID(actionInst);
                    action = act_parent;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.ExitFullScreen.TypeName)
                {
                    SelbeLia.View.Model.DataModel.ExitFullScreenAction act_parent = new SelbeLia.View.Model.DataModel.ExitFullScreenAction(parentElement.ID);
                    act_parent.ID = GetUID(actionInst);
                    action = act_parent;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.OpenPrintDialog.TypeName)
                {
                    // The print dialog needs both a resolved window element and its UID; if either
                    // lookup returns null the model stays null and the action is dropped with no
                    // log entry.
                    var windowIdInst = GetInstBySubType(actionInst, "WindowID");
                    var sourceOpenWindowElement = SelbeLia.Scheme.Helper.CompileHelper.GetConnectedSourceElement(ownerControl, windowIdInst, ancestorControl);

                    if (sourceOpenWindowElement != null)
                    {
                        //действие будет обрабатываться в родительском элементе
                        var sourceOpenWindowElementUid = GetConnectedSourceElementUID(ownerControl, GetInstBySubType(actionInst, "WindowID"), parentMnemo, ancestorControl);
                        if (sourceOpenWindowElementUid != null)
                        {
                            // Remembered so the generic pass can compare the leftover children
                            // with this window's declared parameters.
                            windowActionElement = sourceOpenWindowElement;
                            SelbeLia.View.Model.DataModel.OpenPrintDialogAction act_parent = new SelbeLia.View.Model.DataModel.OpenPrintDialogAction(parentElement.ID);
                            act_parent.ID = GetUID(actionInst);
                            action = act_parent;
                            SelbeLia.View.Model.DataModel.OpenPrintDialogAction act = (SelbeLia.View.Model.DataModel.OpenPrintDialogAction)action;
                            act.WindowID = sourceOpenWindowElementUid;

                            act.Width = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Width"), parentMnemo, action);
                            act.Height = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Height"), parentMnemo, action);
                            translatedSubTypes.Add("WindowID");
                            translatedSubTypes.Add("Width");
                            translatedSubTypes.Add("Height");
                        }
                    }
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.OpenUrl.TypeName)
                {
                    SelbeLia.View.Model.DataModel.OpenUrlAction act_parent = new SelbeLia.View.Model.DataModel.OpenUrlAction(parentElement.ID);
                    act_parent.ID = GetUID(actionInst);
                    action = act_parent;
                    SelbeLia.View.Model.DataModel.OpenUrlAction act = (SelbeLia.View.Model.DataModel.OpenUrlAction)action;
                    // Address and OpenNew are translated as values, while FrameID is resolved as a
                    // connected element UID; FrameID is assigned even when that lookup returns
                    // null, and the action is still produced.
                    act.Address = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Address"), parentMnemo, action);
                    act.OpenNew = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "OpenNew"), parentMnemo, action);
                    act.FrameID = GetConnectedSourceElementUID(ownerControl, GetInstBySubType(actionInst, "FrameID"), parentMnemo, ancestorControl);

                    translatedSubTypes.Add("Address");
                    translatedSubTypes.Add("FrameID");
                    translatedSubTypes.Add("OpenNew");
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.ShowStatusAction.TypeName)
                {
                    SelbeLia.View.Model.DataModel.ShowStatusAction act_parent = new SelbeLia.View.Model.DataModel.ShowStatusAction(parentElement.ID);
                    act_parent.ID = GetUID(actionInst);
                    action = act_parent;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.CloseWindowAction.TypeName)
                {
                    SelbeLia.View.Model.DataModel.CloseWindowAction act_parent = new SelbeLia.View.Model.DataModel.CloseWindowAction(parentElement.ID);
                    act_parent.ID = GetUID(actionInst);
                    action = act_parent;
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.OpenWindowAction.TypeName)
                {
                    // Same resolution as the print dialog: without a resolvable window element and
                    // UID the action is silently dropped. The WindowID child is fetched once here
                    // and reused for both lookups.
                    var winIdInst = GetInstBySubType(actionInst, "WindowID");
                    var sourceOpenWindowElement = SelbeLia.Scheme.Helper.CompileHelper.GetConnectedSourceElement(ownerControl, winIdInst, ancestorControl);
                    if (sourceOpenWindowElement != null)
                    {
                        //действие будет обрабатываться в родительском элементе
                        var sourceOpenWindowElementUid = GetConnectedSourceElementUID(ownerControl, winIdInst, parentMnemo, ancestorControl);
                        if (sourceOpenWindowElementUid != null)
                        {
                            windowActionElement = sourceOpenWindowElement;
                            SelbeLia.View.Model.DataModel.OpenWindowAction act_parent = new SelbeLia.View.Model.DataModel.OpenWindowAction(parentElement.ID);
                            act_parent.ID = GetUID(actionInst);
                            action = act_parent;
                            SelbeLia.View.Model.DataModel.OpenWindowAction act = (SelbeLia.View.Model.DataModel.OpenWindowAction)action;
                            act.WindowID = sourceOpenWindowElementUid;
                            // OpenNew is a translated value and FrameID a connected UID, handled
                            // the same way as in the URL action.
                            act.OpenNew = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "OpenNew"), parentMnemo, action);
                            act.FrameID = GetConnectedSourceElementUID(ownerControl, GetInstBySubType(actionInst, "FrameID"), parentMnemo, ancestorControl);

                            translatedSubTypes.Add("WindowID");
                            translatedSubTypes.Add("FrameID");
                            translatedSubTypes.Add("OpenNew");
                        }
                    }
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.OpenDialogAction.TypeName)
                {
                    // Unlike the window action, a dialog whose target element cannot be found is
                    // skipped at once with continue, before any model is built.
                    var winIdInst = GetInstBySubType(actionInst, "WindowID");
                    var sourceOpenWindowElement = SelbeLia.Scheme.Helper.CompileHelper.GetConnectedSourceElement(ownerControl, winIdInst, ancestorControl);
                    if (sourceOpenWindowElement == null)
                        continue;
                    action = new SelbeLia.View.Model.DataModel.OpenDialogAction(parentElement.ID);
                    action.ID = GetUID(actionInst);
                    SelbeLia.View.Model.DataModel.OpenDialogAction act = (SelbeLia.View.Model.DataModel.OpenDialogAction)action;
                    // When the target is a view declared inside an object instance, ObjectId comes
                    // from the enclosing ObjectInstance found before the replacement. The element
                    // is then replaced by the result of ItemXPath.FindSame, so the window ID below
                    // is computed from that element instead. If FindSame yields null, the dialog
                    // is skipped.
                    if (sourceOpenWindowElement.ItemType.Is(SelbeLia.View.Common.ViewTypes.ViewDeclarationInObjectInstance))
                    {
                        //это объект инстанс, нужно получить uid объекта
                        var sourceOpenWindowObjInstance = sourceOpenWindowElement.FindParent(AlvaVio.Framework.SelbeLia.Common.SelbeLiaTypes.ObjectInstance);
                        sourceOpenWindowElement = AlvaVio.Framework.Core.Services.Base.ItemXPath.FindSame(sourceOpenWindowElement, AlvaVio.Framework.SelbeLia.Common.SelbeLiaTypes.ObjectInstance);
                        if (sourceOpenWindowElement == null)
                        {
                            //не нашли прототип
                            continue;
                        }

                        act.ObjectId = sourceOpenWindowObjInstance.Id;
                        act.ServerTaskId = 0;
                    }
                    else if (objInstance != null)
                    {
                        act.ObjectId = objInstance.Id;
                        act.ServerTaskId = 0;
                    }
                    // The dialog's WindowID is a UID relative to parentMnemo, computed from the
                    // possibly replaced element, rather than one taken from
                    // GetConnectedSourceElementUID as in the other window actions.
                    var id = GetRelativeUID(sourceOpenWindowElement, parentMnemo);

                    windowActionElement = sourceOpenWindowElement;
                    act.WindowID = id;
                    // Each dialog option is translated from the child with the matching sub type.
                    // Header text is read from the Text child, and every sub type read here is
                    // added to translatedSubTypes below.
                    act.CanResize = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "CanResize"), parentMnemo, action);
                    act.CanMinimize = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "CanMinimize"), parentMnemo, action);
                    act.CanClose = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "CanClose"), parentMnemo, action);
                    act.Width = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Width"), parentMnemo, action);
                    act.Height = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Height"), parentMnemo, action);
                    act.SizeToContent = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "SizeToContent"), parentMnemo, action);
                    act.HeaderText = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Text"), parentMnemo, action);
                    act.HeaderBackground = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "HeaderBackgroundColor"), parentMnemo, action);
                    act.OpenDialogPoint = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "OpenDialogPoint"), parentMnemo, action);

                    translatedSubTypes.Add("WindowID");
                    translatedSubTypes.Add("CanResize");
                    translatedSubTypes.Add("CanMinimize");
                    translatedSubTypes.Add("Width");
                    translatedSubTypes.Add("Height");
                    translatedSubTypes.Add("SizeToContent");
                    translatedSubTypes.Add("Text");
                    translatedSubTypes.Add("HeaderBackgroundColor");
                    translatedSubTypes.Add("CanClose");
                    translatedSubTypes.Add("OpenDialogPoint");

                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.CallEventAction.TypeName)
                {
                    //получаем uid узла с вызываемым клиентским событием
                    var eventIdInst = GetInstBySubType(actionInst, "EventID");
                    // A null UID means no event is connected; a warning is logged against the
                    // EventID child and the action is skipped.
                    var sourceCallEventUid = GetConnectedSourceElementUID(ownerControl, eventIdInst, parentMnemo, ancestorControl);
                    if (sourceCallEventUid == null)
                    {
                        //не нашли пишем лог и продолжаем, действие будет проигнорировано
                        WriteCodeGeneratorLog(new SelbeLia.View.Model.DataModel.ModelBridgeMessageEventArgs($"Событие для вызова не задано и действие {actionInst.FullNameWithIdType} будет проигнорировано", SelbeLia.View.Model.DataModel.ModelBridgeMessageTypes.Warning,
                            eventIdInst.Id));

                        continue;
                    }

                    // The resolved UID is set as EventID at construction; no other child is read,
                    // so any remaining children go through the generic pass.
                    SelbeLia.View.Model.DataModel.CallEventAction act_parent = new SelbeLia.View.Model.DataModel.CallEventAction(parentElement.ID) { EventID = sourceCallEventUid };
                    act_parent.ID = GetUID(actionInst);
                    action = act_parent;

                    translatedSubTypes.Add("EventID");
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.CallProgramAction.TypeName)
                {
                    var progIdInst = GetInstBySubType(actionInst, "ProgramID");
                    var sourceCallProgramUid = GetConnectedSourceElementUID(ownerControl, progIdInst, parentMnemo, ancestorControl);
                    // A program that cannot be resolved is logged only when typeTranslation is
                    // false; either way the model stays null and the action is not added.
                    if (sourceCallProgramUid == null)
                    {
                        if (!typeTranslation)
                        {
                            //не нашли пишем лог и продолжаем, действие будет проигнорировано
                            WriteCodeGeneratorLog(new SelbeLia.View.Model.DataModel.ModelBridgeMessageEventArgs($"Программа для вызова не задана и действие {actionInst.FullNameWithIdType} будет проигнорировано", SelbeLia.View.Model.DataModel.ModelBridgeMessageTypes.Warning,
                                progIdInst.Id));
                        }
                    }
                    else
                    {
                        SelbeLia.View.Model.DataModel.CallProgramAction act_parent = new SelbeLia.View.Model.DataModel.CallProgramAction(parentElement.ID) { ProgramID = sourceCallProgramUid };
                        act_parent.ID = GetUID(actionInst);
                        action = act_parent;

                        // Program actions build their own Parameters and Results from every child
                        // except ProgramID. Children whose access type is In become parameters and
                        // all others become results, each named by the transliterated display
                        // name. Unlike the generic pass, this loop does not merge entries by Role,
                        // compare them with a window, or set ContiniuosUpdate.
                        System.Collections.Generic.List<SelbeLia.View.Model.DataModel.Parameter> pars = new System.Collections.Generic.List<SelbeLia.View.Model.DataModel.Parameter>();
                        System.Collections.Generic.List<SelbeLia.View.Model.DataModel.Parameter> results = new System.Collections.Generic.List<SelbeLia.View.Model.DataModel.Parameter>();
                        foreach (var param in actionInst.OrderedChilds)
                        {
                            if (param.GetPropertyValue<string>(AlvaVio.Framework.Core.Common.CommonProperties.SubTypeName) != "ProgramID")
                            {
                                var accessType = param.GetPropertyValue<SelbeLia.Types.InOutAccessTypes>(SelbeLia.Scheme.Common.SchemeProperties.InOutAccessTypes);
                                if (accessType == SelbeLia.Types.InOutAccessTypes.In)
                                    pars.Add(TranslateIndividualParameter(null, param, parentMnemo, action, null, TransliteIdent(param.DisplayName)));
                                else
                                    results.Add(TranslateIndividualParameter(null, param, parentMnemo, action, null, TransliteIdent(param.DisplayName)));
                            }
                        }

                        ((SelbeLia.View.Model.DataModel.CallProgramAction)action).Parameters = pars.ToArray();
                        ((SelbeLia.View.Model.DataModel.CallProgramAction)action).Results = results.ToArray();
                    }

                    translatedSubTypes.Add("ProgramID");

                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.CallMethodAction.TypeName)
                {
                    // A method call needs three things in turn: a connected control,
                    // HasParent(parentMnemo, true) being true for that control, and a non-empty
                    // method name in the MethodID child's InitialValue. The first failure logs a
                    // warning and leaves the model null.
                    var elementIdInst = GetInstBySubType(actionInst, "ControlID");
                    var sourceCallProgramUid = GetConnectedSourceElementUID(ownerControl, elementIdInst, parentMnemo, ancestorControl);
                    if (sourceCallProgramUid == null)
                    {
                        //не нашли пишем лог и продолжаем, действие будет проигнорировано
                        WriteCodeGeneratorLog(new SelbeLia.View.Model.DataModel.ModelBridgeMessageEventArgs("Элемент для вызова метода не задан и действие " + actionInst.FullNameWithIdType + " будет проигнорировано", SelbeLia.View.Model.DataModel.ModelBridgeMessageTypes.Warning,
                            elementIdInst.Id));
                    }
                    else
                    {
                        // The resolved UID's ItemID is looked up in the project instance to get
                        // the control item for the same-window check.
                        var sourceElement = _projectInstance.ItemById(sourceCallProgramUid.ItemID, AlvaVio.Framework.Core.DataModel.Instances.RequestMode.NoRequest);
                        var controlParent = sourceElement.HasParent(parentMnemo, true);
                        if (!controlParent)
                        {
                            //не нашли пишем лог и продолжаем, действие будет проигнорировано
                            WriteCodeGeneratorLog(new SelbeLia.View.Model.DataModel.ModelBridgeMessageEventArgs("Элемент для вызова метода должен быть в том же окне, что и действие. Действие " + actionInst.FullNameWithIdType + " будет проигнорировано", SelbeLia.View.Model.DataModel.ModelBridgeMessageTypes.Warning,
                            elementIdInst.Id));
                        }
                        else
                        {
                            var method = GetInstBySubType(actionInst, "MethodID");
                            var methodName = method.GetPropertyValue<string>(SelbeLia.Scheme.Common.SchemeProperties.InitialValue);
                            if (string.IsNullOrEmpty(methodName))
                            {
                                WriteCodeGeneratorLog(new SelbeLia.View.Model.DataModel.ModelBridgeMessageEventArgs("Имя метода не задано и действие " + actionInst.FullNameWithIdType + " будет проигнорировано", SelbeLia.View.Model.DataModel.ModelBridgeMessageTypes.Warning,
                                method.Id));
                            }
                            else
                            {
                                // The method name is passed through TransliteIdent, as parameter
                                // names are elsewhere in this method.
                                SelbeLia.View.Model.DataModel.CallMethodAction act_parent = new SelbeLia.View.Model.DataModel.CallMethodAction(parentElement.ID) { ElementID = sourceCallProgramUid, MethodName = TransliteIdent(methodName) };
                                act_parent.ID = GetUID(actionInst);
                                action = act_parent;
                            }
                        }

                    }
                    translatedSubTypes.Add("ControlID");
                    translatedSubTypes.Add("MethodID");
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.SetParameterAction.TypeName)
                {
                    // TranslateSetter builds the whole setter model from the Source, Target and
                    // Operation children, which are then kept out of the generic pass; only the ID
                    // is set here.
                    action = TranslateSetter(actionInst, parentElement, parentMnemo);
                    action.ID = GetUID(actionInst);
                    translatedSubTypes.Add("Source");
                    translatedSubTypes.Add("Target");
                    translatedSubTypes.Add("Operation");
                }
                else if (actionInst.ItemType.TypeName == SelbeLia.View.Common.ViewTypes.ShowMessageAction.TypeName)
                {
                    // The message text is the translated Message child.
                    SelbeLia.View.Model.DataModel.ShowMessageAction act_parent = new SelbeLia.View.Model.DataModel.ShowMessageAction(parentElement.ID);
                    act_parent.ID = GetUID(actionInst);
                    action = act_parent;
                    ((SelbeLia.View.Model.DataModel.ShowMessageAction)action).Text = TranslateIndividualParameter(null, GetInstBySubType(actionInst, "Message"), parentMnemo, action);

                    translatedSubTypes.Add("Message");
                }
                // Every model that survived its branch is completed here with parameters, the
                // async flag, names and tag.
                if (action != null)
                {
                    // The generic pass runs only when neither Parameters nor Results has been set,
                    // so the program-call branch, which sets both, skips it.
                    if (action.Parameters == null && action.Results == null)
                    {

                        // A service is looked up only for window and dialog actions, which set
                        // windowActionElement; for all other actions no comparison happens and
                        // every leftover child is kept.
                        SelbeLia.View.Services.ViewService windowActionViewService = null;
                        if (windowActionElement != null)
                        {
                            windowActionViewService = windowActionElement.GetService<SelbeLia.View.Services.ViewService>();
                        }

                        // Keyed by Role so that two children translating to the same role yield
                        // one entry; the first one met in OrderedChilds is kept.
                        System.Collections.Generic.Dictionary<string, SelbeLia.View.Model.DataModel.Parameter> pars =
                            new System.Collections.Generic.Dictionary<string, SelbeLia.View.Model.DataModel.Parameter>();
                        System.Collections.Generic.Dictionary<string, SelbeLia.View.Model.DataModel.Parameter> results =
                            new System.Collections.Generic.Dictionary<string, SelbeLia.View.Model.DataModel.Parameter>();
                        foreach (var child in actionInst.OrderedChilds)
                        {
                            //умолчательно параметры в метод запуска действия добавляются все которые не входят в транслируемые
                            var translatedSubType = translatedSubTypes.FirstOrDefault(c => c == child.SubTypeName);
                            // A null match means the child's sub type was not consumed by a typed
                            // field above.
                            if (translatedSubType == null)
                            {
                                var accessType = child.GetPropertyValue<SelbeLia.Types.InOutAccessTypes>(SelbeLia.Scheme.Common.SchemeProperties.InOutAccessTypes);

                                // Named by the transliterated display name, the same name given to
                                // the comparison parameter below.
                                var parameter = TranslateIndividualParameter(null, child, parentMnemo, action, null, TransliteIdent(child.DisplayName));

                                // The window's matching parameter is found by equal SubTypeName
                                // among the children of its service's ParametersNode.
                                var paramToCompare = windowActionViewService != null ? windowActionViewService.ParametersNode.Childs.FirstOrDefault(c => c.SubTypeName == child.SubTypeName) : null;

                                if (paramToCompare != null)
                                {
                                    try
                                    {
                                        // The flag is raised only while translating the window's
                                        // own parameter, which serves only for comparison. It is
                                        // lowered in finally so that a failing translation does
                                        // not leave it set for later calls.
                                        skipAddConnectionsDict = true;
                                        // Translated in the window's own scope,
                                        // windowActionViewService.ItemInstance, instead of
                                        // parentMnemo.
                                        var parameterToCompare = TranslateIndividualParameter(null, paramToCompare, windowActionViewService.ItemInstance, action, null, TransliteIdent(child.DisplayName));
                                        // если параметры кнопки и окна абсолютно равны, то при трансляции они не добавляются в действие
                                        if (parameterToCompare != null && parameterToCompare.Value.Equals(parameter.Value) && parameter.Connections.Length == parameterToCompare.Connections.Length)
                                        {
                                            // Equal values and equal connection counts are checked
                                            // first; then connections are matched pairwise by
                                            // position on ItemID. For example, connections with
                                            // ItemIDs [5, 9] against [5, 9] match and the child is
                                            // skipped, while [5, 9] against [9, 5] differ at index
                                            // 0 and the child is kept.
                                            bool isEqualsParam = true;
                                            if (parameter.Connections.Length != 0)
                                            {

                                                for (int i = 0; i < parameter.Connections.Length; i++)
                                                {
                                                    if (parameter.Connections[i].ID.ItemID != parameterToCompare.Connections[i].ID.ItemID)
                                                    {
                                                        isEqualsParam = false;
                                                        break;
                                                    }
                                                }
                                            }

                                            // continue moves to the next child, and the finally
                                            // block still resets the flag.
                                            if (isEqualsParam)
                                                continue;
                                        }
                                    }
                                    finally
                                    {
                                        skipAddConnectionsDict = false;
                                    }
                                }

                                // Only parameters kept by the generic pass get ContiniuosUpdate,
                                // taken from the child's ContiniousUpdate property.
                                parameter.ContiniuosUpdate = child.GetPropertyValue<bool>(SelbeLia.Scheme.Common.SchemeProperties.ContiniousUpdate);
                                // Only the In access type yields an input; every other access type
                                // is treated as a result.
                                if (accessType == SelbeLia.Types.InOutAccessTypes.In)
                                {
                                    if (pars.ContainsKey(parameter.Role) == false)
                                        pars.Add(parameter.Role, parameter);
                                }
                                else
                                {
                                    if (results.ContainsKey(parameter.Role) == false)
                                        results.Add(parameter.Role, parameter);
                                }
                            }
                        }

                        // Both arrays come from the dictionaries' values, so they hold at most one
                        // parameter per Role.
                        action.Parameters = pars.Values.ToArray();
                        action.Results = results.Values.ToArray();
                    }

                    // Asynchronous by default; switched off below if any result is read by a later
                    // sibling action.
                    action.AsyncCall = true;
                    // For each result, its consumers are found by following OutLink from the
                    // result's item and then InLink from each item reached, collecting everything
                    // at the far end.
                    foreach (var par in action.Results)
                    {
                        // Each result's item is fetched from the project by the ItemID of its ID.
                        var resultInst = _projectInstance.ItemById(par.ID.ItemID, AlvaVio.Framework.Core.DataModel.Instances.RequestMode.NoRequest);
                        System.Collections.Generic.List<AlvaVio.Framework.Core.DataModel.Instances.ItemInstance> resultInstLinks = new System.Collections.Generic.List<AlvaVio.Framework.Core.DataModel.Instances.ItemInstance>();
                        foreach (var resultInstLink in resultInst.FollowLink(SelbeLia.Scheme.Common.SchemeLinks.OutLink))
                        {
                            resultInstLinks.AddRange(resultInstLink.FollowLink(SelbeLia.Scheme.Common.SchemeLinks.InLink));
                        }

                        bool needAsyncChange = false;
                        foreach (var parNext in resultInstLinks)
                        {
                            // A consumer counts only if its enclosing action shares actionInst's
                            // parent and has a larger SiblingIndex. For example, if this action is
                            // at index 0 and its result feeds an input of the action at index 2 in
                            // the same list, AsyncCall becomes false. A consumer at a lower index,
                            // or in another list, leaves it true.
                            var actionInstLink = parNext.FindParent(SelbeLia.View.Common.ViewTypes.Action, false);
                            if(actionInstLink.Parent == actionInst.Parent && actionInstLink.SiblingIndex > actionInst.SiblingIndex)
                            {
                                needAsyncChange = true;
                                break;
                            }
                        }

                        if (needAsyncChange)
                        {
                            action.AsyncCall = false;
                            // One such consumer is enough, so the outer loop over results stops
                            // too.
                            break;
                        }
                    }

                    // Both names are the action instance's Id as text, and Tag holds the Id of the
                    // item whose actions are being read.
                    action.Name = actionInst.Id.ToString();
                    action.ShortName = actionInst.Id.ToString();
                    action.Tag = sourceActionsParent.Id;

                    actions.Add(action);
                }

            }

            // The list is empty when actionsParent has no action children or every one was
            // skipped.
            return actions;
        }
    }
}
