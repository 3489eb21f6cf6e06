/*
 * Collects the function blocks one task runs, in execution order, in the inherited _items list,
 * whose index is each entry's Number. ScanItem is called for each tree object. Data, algorithm and
 * OPC-tag items, and visualization pins, each become an FBConfig. Their tree pins, visual pins and
 * event pins are registered as controller-wide global pins with _config.AddGlobalPin, then as task
 * pins with AddTaskPin, and the returned task pin index is linked into the FBConfig. Assign
 * actions, and repeaters that feed initial values, become extra entries in the same list.
 * _fbConfigByItemID maps tree item IDs to their FBConfig for the lookup methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using SelbeLia.Hlp;
using SelbeLia.Common;
using FB;
using System.Runtime.InteropServices;
using SelbeLiaLib;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using SelbeLia.Interfaces;
using Controllers.Configuration.SpecialFBConfigs;

namespace Controllers.Configuration
{
    public class TaskFB : TaskConfig 
    {
        public TaskFB() { }

        public TaskFB(ControllerConfig config)
            : base(config)
        {
            TaskType = TaskTypes.FB;
        }

        /// <summary>
        /// Objects of any other type, and pins not hosted by visualization, are ignored. Items are
        /// scanned through their FB object. Visualization pins are scanned the same way, and
        /// Function pins and boolean FB inputs also have their actions scanned.
        /// </summary>
        public override void ScanItem(SelbeLia.Hlp.ITreeObjectHlp treeObject)
        {
            if (treeObject.ObjectType == EObjectType.DA ||
                treeObject.ObjectType == EObjectType.Algorithm ||
                treeObject.ObjectType == EObjectType.OPCTags)
            {
                ITreeItemHlp treeItem = (ITreeItemHlp)treeObject;
                ScanFB(treeItem, treeItem.FBObject);
                return;
            } 
            else if(treeObject is ITreePinHlp)
            {
                ITreePinHlp pin = (ITreePinHlp)treeObject;
                if(pin.HostType == HostItemType.Visualization)
                {
                    ScanFB(pin, pin.FBObject);
                    if(pin.ObjectType == EObjectType.Function || 
                        (pin.ObjectType == EObjectType.otFBPin && pin.DesignType == typeof(bool)))
                    {
                        ScanActions(pin);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a name to an ActionType by its position in s_actionNames, so the array order must
        /// match the enum. For example, the name at index 5 gives Assign. Unknown names give None.
        /// </summary>
        private static ActionType GetActionFromName(string name)
        {
            int idx =  Array.IndexOf<string>(s_actionNames, name);
            if(idx < 0)
                return ActionType.None;
            else
                return (ActionType)idx;
        }

        /// <summary>
        /// Only Assign actions become configuration; other action types are skipped. sProp1 names
        /// the destination pin among the pin's siblings. sProp2 either names a source sibling after
        /// a leading "=", or holds a literal value.
        /// </summary>
        private void ScanActions(ITreePinHlp pin)
        {
            IEventActions evActions = (IEventActions)pin.Properties.GetProperty(CatID.Events, 0);
            if (evActions == null) 
                return;

            // Shared by all actions of this pin, so each assign input gets its own number in the
            // pin's ID space. For example, two Assign actions use numbers 2 and 3, then 4 and 5.
            int fbPinNum = 2;
            for (int i = 0, count = evActions.Count; i < count; i++)
            {
                int connected;
                string name, sProp1, sProp2;
                evActions.Item(i, out name, out sProp1, out sProp2, out connected);
                ActionType actionType = GetActionFromName(name);
                if(actionType == ActionType.Assign)
                {
                    try
                    {
                        
                        // Any failure here, such as a missing sibling or a failed cast, is caught
                        // per action, so the remaining actions are still processed.
                        ITreePinHlp destPin = (ITreePinHlp)pin.GetParent(EParentType.Any).GetChild(sProp1);
                        ITreePinHlp valuePin = null;
                        if(sProp2.StartsWith("="))
                        {
                            valuePin = (ITreePinHlp)pin.GetParent(EParentType.Any).GetChild(sProp2.Substring(1));
                        }

                        Type designType = destPin.DesignType;
                        PinIDInItem destPinID;
                        // A destination that is an FB input is written through its visual pin 1
                        // rather than through its own pin ID.
                        if(destPin.ObjectType == EObjectType.otFBPin)
                        {
                            destPinID = new PinIDInItem(destPin.ID, 1, PinTypes.Value, ItemPinType.Visual);
                        } 
                        else
                        {
                            destPinID = destPin.GetPinIDInItem();
                        }

                        // The assign block is appended after the FBs already scanned, and its
                        // Number is set to its index.
                        FBConfig assignFB = new AssignFBConfig(this, destPinID, pin);
                        _items.Add(assignFB);
                        assignFB.Number = _items.Count - 1;
                        assignFB.AddPin(-1, new PinIDInItem(pin.ID, fbPinNum++, PinTypes.Value, ItemPinType.Input), designType, pin);
                        if(valuePin != null)
                        {
                            assignFB.AddPin(-1, new PinIDInItem(pin.ID, fbPinNum++, PinTypes.Value, ItemPinType.Input), designType, valuePin);
                        } else {
                            // A literal value is converted to the destination's design type. It is
                            // stored as the initial value of an unnamed global pin, added to the
                            // task as not writable.
                            GlobalPinDef valuePinDef = _config.AddGlobalPin(PinIDInItem.Null, designType, false, (ITreeObjectHlp)pin);
                            valuePinDef.InitialValue = ConversionUtils.Convert(sProp2, designType);
                            int valuePinIdx = AddTaskPin(valuePinDef, PinIDInItem.Null, false);
                            assignFB.AddPin(valuePinIdx, new PinIDInItem(pin.ID, fbPinNum++, PinTypes.Value, ItemPinType.Input), designType, null);
                        }
                    } 
                    catch(Exception e)
                    {
                        TimedTrace.WriteException(false, e, pin.DisplayName, i);
                    }                    
                }
            }
        }

        /// <summary>
        /// Returns false when the object does not implement IFBEvents, or when it reports zero
        /// events.
        /// </summary>
        bool IsFBWithEvents(Object objFB)
        {
            IFBEvents fbEvents = objFB as IFBEvents;
            if (fbEvents == null) 
                return false;
            int eventsCnt;
            fbEvents.get_EventCount(out eventsCnt);
            return eventsCnt > 0;
        }

        /// <summary>
        /// When this runs from ScanItem, the new fb is the last entry of _items while its pins are
        /// scanned. Any exception is reported to the project error tracer and traced, and the fb is
        /// removed, so a failing block leaves no entry in the list or the ID map.
        /// </summary>
        private void ScanFB(ITreeObjectHlp treeObject, object objFB)
        {
            FBConfig fb = null;

            try
            {
                fb = AddFBToItems(objFB, treeObject);

                ScanFBPins(fb, treeObject);

                fb.AddInvisiblePins();

                AddVisualFBPins(fb, treeObject, objFB);

                if (IsFBWithEvents(objFB))
                {
                    if (_config.Instance.DoArchiving)
                    {
                        // With archiving on, three archiving event pins are added at indices 3, 1
                        // and 2. The first two start at 0 and the third has no initial value.
                        AddArchivingEventPin(fb, treeObject, 3, 0);
                        AddArchivingEventPin(fb, treeObject, 1, 0);
                        AddArchivingEventPin(fb, treeObject, 2, null);
                    }
                    // The two warning pins are marked as external references only when archiving
                    // is off.
                    AddEventPin(fb, treeObject, PinTypes.PT_EVENT, !_config.Instance.DoArchiving);
                    AddEventPin(fb, treeObject, PinTypes.Value, !_config.Instance.DoArchiving);
                }

                // Interleaving comes from property 8, default 1, only while property 0 is true,
                // which is also its default. Otherwise it is 1.
                if (treeObject.Properties.GetBoolProperty(CatID.ObjectTaskControl, 0, true))
                    fb.Interleaving = (ushort)treeObject.Properties.GetIntProperty(CatID.ObjectTaskControl, 8, true, 1);
                else
                    fb.Interleaving = 1;
            }
            catch (Exception e)
            {
                treeObject.Project.ErrorTracer.ReportError($"{treeObject.DisplayName}: {e}");
                TimedTrace.WriteException(false, e, treeObject.DisplayName);
                if (fb != null)
                {
                    _items.Remove(fb);
                    // The map entry is removed only when it still points to this fb, so an entry
                    // that another FBConfig holds for the same item ID stays in place.
                    if (fb.HasItemId && ReferenceEquals(_fbConfigByItemID[fb.ItemId], fb))
                        _fbConfigByItemID.Remove(fb.ItemId);
                }
            }
        }

        /// <summary>
        /// Сканирует указанное множество выводов
        /// </summary>
        private void ScanFBPins(FBConfig fb, ITreeObjectHlp treeObject)
        {
            // A pin is configured directly and any error is rethrown with its display name. An
            // item is walked recursively through all its children, so nested pins all attach to
            // the same fb.
            if(treeObject is ITreePinHlp)
            {
                ITreePinHlp pin = (ITreePinHlp)treeObject;
                try
                {
                    AddPinConfigToFB(fb, pin);
                }
                catch(Exception e)
                {
                    throw new Exception("Ошибка при формировании конфигурации для " + pin.DisplayName, e);
                }
            }
            else
            {
                ITreeItemHlp treeItem = (ITreeItemHlp)treeObject;
                foreach (ITreeObjectHlp child in treeItem.EnumHlpChilds(TreeItemMask.All))
                    ScanFBPins(fb, child);
            }
        }

        private FBConfig AddFBToItems(Object objFB, ITreeObjectHlp treeObject)
        {
            FBConfig fbConfig = null;

            // When the controller instance keeps a stored values configuration, an FBConfig built
            // from the stored copy for this tree ID is used instead of the live FB object.
            if (_config.ControllerHost != null && _config.ControllerHost.ControllerInstance.StoreValuesConfig)
            {
                FBConfig storeVarFBConfig = _config.ControllerHost.GetOriginFBConfig(treeObject.ID);
                if (storeVarFBConfig != null)
                    fbConfig = new FBConfig(this, storeVarFBConfig);
            }
        
            if(fbConfig == null)
                fbConfig = new FBConfig(this, objFB, treeObject);

            _items.Add(fbConfig);
            fbConfig.Number = _items.Count - 1;

            // A later FBConfig with the same item ID replaces the earlier one in the map.
            if (fbConfig.HasItemId)
                _fbConfigByItemID[fbConfig.ItemId] = fbConfig;

            return fbConfig;
        }

        #region Поиск ФБ

        [XmlIgnore]
        public int NumberOfFB
        {
            get
            {
                // Counts every entry of _items, including repeater and assign entries.
                return _items.Count;
            }
        }

        private Hashtable _fbConfigByItemID = new Hashtable();

        public bool HasItem(int itemID)
        {
            return _fbConfigByItemID.ContainsKey(itemID);
        }

        /// <summary>
        /// Throws when the item ID was never registered, or when its entry was removed after a scan
        /// failure.
        /// </summary>
        public int GetFbNumber(int itemID)
        {
            if (!HasItem(itemID))
                throw new Exception("Не могу найти fb c itemID=" + itemID);

            return ((FBConfig)_fbConfigByItemID[itemID]).Number;
        }

        /// <returns>Если все ФБ пустые выбрасывает исключение</returns>
        public int GetNextScadaFBNumber(int fbNumber)
        {
            FBConfig fb = null;
            // Walks forward from fbNumber and wraps past the end until it reaches an entry with
            // HasFB, or comes back to fbNumber. For example, with five entries, a start of 3, and
            // entries 3 and 4 without an FB, it visits 3, 4 and 0, and returns entry 0's Number.
            for (int i = fbNumber; fb == null || !fb.HasFB && i != fbNumber; i = (i + 1) % _items.Count)
            {
                if (i == _items.Count)
                    i = 0;//reset
                fb = (FBConfig)_items[i];
            }
            if (!fb.HasFB)
                throw new Exception("Не могу найти не рабочий ФБ для номера: " + fbNumber);
            return fb.Number;
        }

        public ITreeObjectHlp GetFb(int fbNumber)
        {
            // The Number returned by GetNextScadaFBNumber is used directly as an index into
            // _items.
            return ((FBConfig)_items[GetNextScadaFBNumber(fbNumber)]).FB;
        }

        /// <summary>
        /// Возвращает номер текущей задачи в пользовательских задачах проекта.
        /// Для задачи с номером 2 - вернет 0.
        /// </summary>
        [XmlIgnore]
        public int UserTaskNumber
        {
            // The position of this task in the configuration's user task list. The setter only
            // throws NotSupportedException.
            get { return _config.UserTasks.IndexOf(this); }
            set { throw new NotSupportedException(); }
        }

        #endregion

        private void AddVisualFBPins(FBConfig fb, ITreeObjectHlp treeObject, object objFB)
        {
            // FBs without a visual pin space add nothing. The pin space is read either from a
            // managed FBDesignBase or through the COM IBrowseFBImport interface. Any other object
            // makes the cast throw, and ScanFB catches the exception.
            IVisualFBInternal visualFB = objFB as IVisualFBInternal;
            if (visualFB == null)
                return;

            int itemNum = treeObject.ID;

            object pinsObject;
            visualFB.GetVisualPinSpace(out pinsObject);

            FBDesignBase fbDesign = pinsObject as FBDesignBase;

            if (fbDesign != null)
            {
                int pinNum = 0;
                foreach (PinDef pinDef in fbDesign.Root.Items)
                {
                    Type pinType = pinDef.ValueType;
                    object pinValue = pinDef.DefaultValue;
                    // Unsupported pin types are configured as int with no initial value, so the
                    // pin still gets its slot and number.
                    if (!ControllerConfig.IsTypeSupported(pinType))
                    {
                        pinType = typeof(int);
                        pinValue = null;
                    }
                    PinIDInItem pinID = new PinIDInItem(itemNum, pinNum, (PinTypes)((ItemDef)pinDef).PTType, ItemPinType.Visual);
                    GlobalPinDef pinDesc = _config.AddGlobalPin(pinID, pinType, false, treeObject);
                    pinDesc.InitialValue = pinValue;
                    // Only Pin and InputOutput definitions are writable from the task.
                    bool writeable = (pinDef.Type == PinType.Pin || pinDef.Type == PinType.InputOutput);
                    int taskPinIndex = AddTaskPin(pinDesc, pinID, writeable);
                    fb.AddPin(taskPinIndex, pinID, pinType, null);
                    pinNum++;
                }
            
            }
            else
            {
                IBrowseFBImport bfbi = (IBrowseFBImport)pinsObject;

                uint count;
                IntPtr pItemDefs;
                // BrowseIDs returns the count and a buffer; GetItemDefs fills the FBITEMDEF
                // structures that the loop reads one by one.
                bfbi.BrowseIDs(out count, out pItemDefs);
            
                // pItemDefs is advanced inside the loop, so the start address is kept here for
                // freeing after the loop.
                IntPtr pOrigItemDefs = pItemDefs;

                IntPtr pItemDefsEnd;
                bfbi.GetItemDefs(count, pItemDefs, out pItemDefsEnd);

                IntPtr pOrigItemDefsEnd = pItemDefsEnd;

                for(int pinNum = 0; pinNum < (int)count; pinNum++)
                {
                    FBITEMDEF fbItemDef = (FBITEMDEF)Marshal.PtrToStructure(pItemDefs, typeof(FBITEMDEF));

                    IntPtr pName = Marshal.ReadIntPtr(pItemDefs, Marshal.OffsetOf(typeof(FBITEMDEF), "bstrName").ToInt32());
                    // Each definition's name string is freed right away, because only its type,
                    // pin type and default value are used.
                    Marshal.FreeBSTR(pName);
                    
                    pItemDefs = pItemDefs + Marshal.SizeOf(typeof(FBITEMDEF));

                    Type pinType = COM.GetTypeFromVarType(fbItemDef.vt);
                    object pinValue = fbItemDef.varDef.ToObject();
                    if (!ControllerConfig.IsTypeSupported(pinType))
                    {
                        pinType = typeof(int);
                        pinValue = null;
                    }

                    PinIDInItem pinID = new PinIDInItem(itemNum, pinNum, (PinTypes)fbItemDef.pt, ItemPinType.Visual);
                    GlobalPinDef pinDesc = _config.AddGlobalPin(pinID, pinType, false, treeObject);
                    pinDesc.InitialValue = pinValue;
                    // On the native side, Input and InputOutput pins are the writable ones.
                    bool writeable = (fbItemDef.pt == NativePinTypes.Input || fbItemDef.pt == NativePinTypes.InputOutput);
                    int taskPinIndex = AddTaskPin(pinDesc, pinID, writeable);
                    fb.AddPin(taskPinIndex, pinID, pinType, null);
                }
                Marshal.FreeCoTaskMem(pOrigItemDefs);
                Marshal.FreeCoTaskMem(pOrigItemDefsEnd);
            }
        }

        /// <summary>
        /// Adds a warning pin at index 0 of the item, as an int starting at 0. Only the PT_EVENT
        /// variant is writable.
        /// </summary>
        private void AddEventPin(FBConfig fb, ITreeObjectHlp treeObject, PinTypes pinType, bool externalReference)
        {
            PinIDInItem pinID = new PinIDInItem(treeObject.ID, 0, pinType, ItemPinType.Warning);
            GlobalPinDef pinDesc = _config.AddGlobalPin(pinID, typeof(int), externalReference, treeObject);
            pinDesc.InitialValue = 0;
            bool writeable = (pinType == PinTypes.PT_EVENT);
            int taskPinIndex = AddTaskPin(pinDesc, pinID, writeable);
            fb.AddPin(taskPinIndex, pinID, typeof(int), null);
        }

        /// <summary>
        /// Archiving event pins go to the events archive and are always writable. Their index and
        /// initial value come from the caller.
        /// </summary>
        private void AddArchivingEventPin(FBConfig fb, ITreeObjectHlp treeObject, int index, object initialValue)
        {
            PinIDInItem pinID = new PinIDInItem(treeObject.ID, index, PinTypes.PT_EVENT, ItemPinType.Warning);
            GlobalPinDef pinDesc = _config.AddGlobalPin(pinID, typeof(int), false, treeObject, ControllerArchiveType.EventsArchive);   
            pinDesc.InitialValue = initialValue;
            int taskPinIndex = AddTaskPin(pinDesc, pinID, true);
            fb.AddPin(taskPinIndex, pinID, typeof(int), null);
        }

        #region Работа с пинами

        /// <param name="fb">null означает что нужно добавлять к последнему</param>
        private void AddPinConfigToFB(FBConfig fb, ITreePinHlp pin)
        {
            // A null fb attaches the pin to the last entry of _items.
            if (fb == null)
                fb = (FBConfig)_items[_items.Count - 1];

            Type pinType = pin.DesignType;
            // Runtime values are included in initial values only when the instance asks for them
            // and does not keep a stored values configuration.
            object initialValue = pin.GetInitialValue(_config.Instance.IncludeRTValuesInConfig && !_config.Instance.StoreValuesConfig);
            PinScanType pinScanType = pin.ScanType;

            // An unsupported type is an error for visualization-hosted pins. Pins from any other
            // host are skipped without adding anything.
            if (!ControllerConfig.IsTypeSupported(pinType))
            {
                //такое может быть для выходов других контроллеров
                if (pin.HostType == HostItemType.Visualization)
                    throw new ArgumentException("Переменная имеет тип, который не поддерживается для данного узла");
                else
                    return;
            }

            EObjectType type = pin.ObjectType;
            if (type == EObjectType.otFBPin || type == EObjectType.otFBPout || type == EObjectType.ConstIn)
            {
                // The value source is the first connection for an FB input. For an FB output or a
                // constant, it is the pin's first output, but only when the pin can be written.
                ITreePinHlp valuePin = null;
                if (pin.ObjectType == EObjectType.otFBPin)
                {
                    IConnect conn = (IConnect)pin.TreePin;
                    if (conn.Count > 0)
                        valuePin = ITreePinHlp.CreateTreePinHlp((ITreePin)conn.GetConnection(-1));
                }
                else
                {
                    valuePin = pinScanType == PinScanType.ScanCanWrite ? pin.PoutsForPin.GetFirstElem() : null;
                }
                int valuePinIndex = -1;
                // When there is an initial value, an unnamed writable task pin holds it. A
                // repeater, inserted at fb's position, copies the source into that task pin.
                // Because the insertion pushes fb one place later, fb.Number is incremented so it
                // still equals fb's index.
                if (initialValue != null)
                {
                    GlobalPinDef valuePinDef = _config.AddGlobalPin(PinIDInItem.Null, pinType, false, (ITreeObjectHlp)pin);
                    valuePinDef.InitialValue = initialValue;
                    valuePinIndex = AddTaskPin(valuePinDef, PinIDInItem.Null, true);

                    //перебрасываем валуе пин в свой репитер
                    FBConfig repeaterFB = new FBConfig(this, StandardFBConfigs.RepeaterConfig);
                    _items.Insert(fb.Number, repeaterFB);
                    fb.Number++;
                    repeaterFB.AddPin(-1, new PinIDInItem(pin.ID, 0, PinTypes.Value, ItemPinType.Input), pinType, valuePin);
                    repeaterFB.AddPin(valuePinIndex, PinIDInItem.Null, pinType, null);
                }

                // Without an initial value, valuePinIndex stays -1, and the FB pin is given only
                // its source pin.
                fb.AddFBPin(valuePinIndex, new PinIDInItem(pin.ID, 0, PinTypes.Value, ItemPinType.Input), pinType, valuePin, pin.FBID);
            } 

            if (pin.ObjectType != EObjectType.ConstIn)
            {
                PinIDInItem pinID = new PinIDInItem(pin.ID, 0, PinTypes.PT_EVENT, ItemPinType.Input);
                // Function pins are archived as events without an index when archiving is on.
                // Every other pin passes the -1 value as its archive type.
                bool archiving = (pin.ObjectType == EObjectType.Function && _config.Instance.DoArchiving);
                GlobalPinDef pinDesc = _config.AddGlobalPin(pinID, pinType, _config.HasExternalConnections(pin), pin,
                     archiving ? ControllerArchiveType.EventsArchiveWithoutIndex
                         : (ControllerArchiveType)(-1));
                // FB outputs keep no initial value on their event pin.
                if(pin.ObjectType != EObjectType.otFBPout)
                    pinDesc.InitialValue = initialValue;
                int taskPinIndex = AddTaskPin(pinDesc, pinID, true);
                // The task pin is always created. For any pin other than an output that cannot be
                // written by scanning, the FB is linked to DummyPinIndex instead.
                if (pin.ObjectType != EObjectType.otFBPout && pinScanType != PinScanType.ScanCanWrite)
                    taskPinIndex = DummyPinIndex;
                fb.AddFBPin(taskPinIndex, pinID, pinType, null, pin.FBID);
            }

            //inner pins
            foreach(InnerPinHlp inner in pin.GetInnerPins(0))
            {
                // Inner pins are linked with index -1, FB ID -1 and their first connected item as
                // the source, and are checked for links to other controllers like the outer pin.
                fb.AddFBPin(-1, inner.GetPinIDInItem(), inner.DesignType, (ITreeObjectHlp)inner.FirstConnectedItem, -1);
                AddOtherControllerConnections(inner);
            }

            AddOtherControllerConnections(pin);
        }

        private void AddOtherControllerConnections(ITreePinHlp pin)
        {
            // Records each incoming connection that comes from another controller, that the pin
            // actually receives data from, and that the controller host can connect directly.
            // Sources with no parent above the main tree, or under this controller, are skipped.
            foreach(ITreePinHlp fromPin in pin.GetConnections(EConnectionTypeMask.InFromPins | EConnectionTypeMask.InFromExternalPins))
            {
                ITreeItemHlp parentItem = (ITreeItemHlp)fromPin.GetParent(EParentType.UpperThanMainTreeParents);
                if(parentItem == null || parentItem.ID == _config.ControllerTreeItem.ID)
                    continue;
                
                if (!pin.ReceiveDataFrom(fromPin))
                    continue;

                if (!_config.ControllerHost.CanDirectConnect(parentItem))
                    continue;

                _config.OtherControllerConnections.AddOtherPin(parentItem.ID, pin, fromPin);
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Each position maps to the ActionType member with the same index through
        /// GetActionFromName, so any change here must keep the two orders aligned.
        /// </summary>
        static string[] s_actionNames = new string[]{"Открыть", "Закрыть", "Просмотр", "Печать", 
                                                        "Сохранить", "Присвоить", 
                                                        "Экспорт", "ReconnectRT", "Callback", "Выдать импульс", 
                                                        "Вернуться", "Выполнить", "Открыть сохраненные", "Системное" };

        /// <summary>
        /// The member order mirrors s_actionNames. None has no name entry and is returned for
        /// unknown names.
        /// </summary>
        public enum ActionType
        {
            /// <summary>
            /// открыть
            /// </summary>
            Open,
            /// <summary>
            /// закрыть
            /// </summary>
            Close,
            /// <summary>
            /// показать
            /// </summary>
            Preview,
            /// <summary>
            /// печать
            /// </summary>
            Print,
            /// <summary>
            /// сохранить
            /// </summary>
            Save,
            /// <summary>
            /// присвоить
            /// </summary>
            Assign,
            /// <summary>
            /// экспорт
            /// </summary>
            atExport,
            /// <summary>
            /// переподключить RT
            /// </summary>
            ReconnectRT,
            /// <summary>
            /// обратный вызов
            /// </summary>
            Callback,
            /// <summary>
            /// выдать импульс
            /// </summary>
            AssignReset,
            /// <summary>
            /// вернуться
            /// </summary>
            GoBack,
            /// <summary>
            /// выполнить
            /// </summary>
            Execute,
            /// <summary>
            /// открыть сохраненные
            /// </summary>
            OpenSaved,
            /// <summary>
            /// системное
            /// </summary>
            System,
            /// <summary>
            /// отсутствует действие
            /// </summary>
            None,
        }

        #endregion

    }
}
