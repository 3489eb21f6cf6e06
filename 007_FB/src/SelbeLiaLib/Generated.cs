namespace SelbeLiaLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Коды операций корневого объекта дерева.
    /// </summary>
    public enum ETreeOperationCode
    {

        /// <summary>
        /// Members carry no explicit values, so they are numbered from 0 in declaration order:
        /// tocCopy is 0, tocPaste 1, and so on up to tocChangeValueType at 5. CanPerformOperation
        /// passes the code across COM as a 4-byte integer, so inserting or reordering members
        /// changes the number the other side receives.
        /// </summary>
        tocCopy,

        /// <summary>
        /// Value 1.
        /// </summary>
        tocPaste,

        /// <summary>
        /// Value 2.
        /// </summary>
        tocDelete,

        /// <summary>
        /// Value 3.
        /// </summary>
        tocRename,

        /// <summary>
        /// Value 4.
        /// </summary>
        tocChangeOrder,

        /// <summary>
        /// Value 5, the highest code. A new member added after it would get 6.
        /// </summary>
        tocChangeValueType,
    }
    /// <summary>
    /// Receiver for device status changing events
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("55C81AA9-7B49-4561-B97C-1ED8C60F3DA0")]
    public interface IAlarmReceiver
    {
        /// <summary>
        /// Обработка сообщения для кадра
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnFBEvent([In()] [MarshalAs(UnmanagedType.U4)] uint dwAlarmID, [In()] [MarshalAs(UnmanagedType.LPWStr)] string wszMsg, [In()] int nEvent, [In()] short nEventStatus, [In()] [MarshalAs(UnmanagedType.U4)] uint dwValidity);
    }
    /// <summary>
    /// Интерфейс контроля кадрами получения управления для выбора дополнительных управляющих элементов в дереве проекта. E.g., график или мнемосхема
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("F98B5D70-903E-44C0-B3A3-6FB2C9343127")]
    public interface IControlChooser
    {
        /// <summary>
        /// Возвращает выбранные доп. управляющие компоненты
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object ChooseControl([In()] [MarshalAs(UnmanagedType.I4)] int bRButton, [In()] [MarshalAs(UnmanagedType.I4)] int wndHost);
    }
    /// <summary>
    /// FBContent interface. This is basic interface for objects that are contained
    /// inside other FBContent objects (content objects) or FBControls (control objects)
    /// </summary>
    [ComImport()]
    [Guid("6C212726-6ECE-4AB7-9316-C3322101E814")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFBContentControl
    {
        /// <summary>
        /// Возвращает список доступных дочерних элементов
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_AvailableChilds([In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pChildItem);
        /// <summary>
        /// Создает дочерний элемент
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void CreateChild([In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pChildItem, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName);
        /// <summary>
        /// Переименовывает дочерний элемент
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RenameChild([In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pChildItem, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrNewName);
        /// <summary>
        /// Удаляет дочерний элемент
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void DeleteChild([In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pChildItem);
        /// <summary>
        /// Копирует указанный дочерний объект в буфер обмена
        /// </summary>
        /// <param name="pChildItem">объект для которого выполняется команда</param>
        /// <param name="pbstrTargetCLSID">CLSID объекта, для которого вставляется объект</param>
        /// <returns>Копируемая запись</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string CopyChildToBuf([In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pChildItem, [Out()] [MarshalAs(UnmanagedType.BStr)] out string pbstrTargetCLSID);
        /// <summary>
        /// Вставляет указанный дочерний объект из буфера обмена в данный FBContent
        /// </summary>
        /// <param name="pChildItem">элемент с которым выполняется операция</param>
        /// <param name="bstrTargetCLSID">класс FB</param>
        /// <param name="bstrBuf">буфер</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PasteChildFromBuf([In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pChildItem, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrTargetCLSID, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrBuf);
        /// <summary>
        /// Устанавливает новый тип ValueType данному дочернему элементу
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetChildValueType([In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pChildItem, [In()] [MarshalAs(UnmanagedType.U2)] ushort vtType);
    }
    /// <summary>
    /// DocTemplate interface.
    /// It provides access to  interface FBControl.
    /// </summary>
    [ComImport()]
    [Guid("4441F4A9-DA67-459B-A1A8-EC17BCBA419B")]
    public interface IFBControl
    {
        /// <summary>
        /// This interface has no InterfaceType attribute, so it is dual by default. Its vtable
        /// slots follow the IDispatch methods in declaration order, so members must not be
        /// reordered, inserted or removed, and each DispId must match the type library. No member
        /// uses PreserveSig, so a failing HRESULT surfaces as an exception instead of a return
        /// code.
        /// </summary>
        [DispId(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int get_ItemCount([In()] int nGroup);
        
        /// <summary>
        /// This method addresses a pin by group and index, not by ID. The name, value type and
        /// default come back through out parameters, and the default arrives as a VARIANT.
        /// </summary>
        [DispId(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_ItemDef([In()] int nGroup, [In()] int nIndex, [Out()] out int pnID, [Out()] [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [Out()] out ushort pvt, [Out()] [MarshalAs(UnmanagedType.Struct)] out object pvarDefault);
        
        /// <summary>
        /// This maps a pin ID to its index. Use it to go from the ID-based members (RemoveItem,
        /// get_ItemShortName) to the index-based ones (get_ItemDef, put_ItemDef, get_ItemSource).
        /// </summary>
        [DispId(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int get_ItemIndex([In()] int nID);
        
        [DispId(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ClearGroup([In()] int nGroup);
        
        /// <summary>
        /// The caller supplies the ID, which is separate from the index the item gets inside the
        /// group.
        /// </summary>
        [DispId(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int AddItem([In()] int nGroup, [In()] int nID);
        
        /// <summary>
        /// This takes only the ID, with no group, unlike AddItem.
        /// </summary>
        [DispId(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RemoveItem([In()] int nID);
        
        /// <summary>
        /// The parameters are declared ref, so each argument travels as a pointer to the value,
        /// even though [In] restricts marshaling to the inbound direction. Keep ref here, because
        /// changing to by-value alters the native call.
        /// </summary>
        [DispId(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_ItemDef([In()] int nGroup, [In()] int nIndex, [In()] [MarshalAs(UnmanagedType.BStr)] ref string pbstrName, [In()] ref ushort pvt, [In()] [MarshalAs(UnmanagedType.Struct)] ref object pvarDefault);
        
        [DispId(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void RefreshTree();
        
        [DispId(9)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int CreateID([In()] int nGroup);
        
        [DispId(10)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int FindItem([In()] int nGroup, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// This is index-based like get_ItemDef. The source string comes back as a BSTR through the
        /// out parameter.
        /// </summary>
        [DispId(11)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_ItemSource([In()] int nGroup, [In()] int nIndex, [Out()] [MarshalAs(UnmanagedType.BStr)] out string pbstrSource);
        
        /// <summary>
        /// The source is passed ref, as a pointer to a BSTR, like the arguments of put_ItemDef.
        /// </summary>
        [DispId(12)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_ItemSource([In()] int nGroup, [In()] int nIndex, [In()] [MarshalAs(UnmanagedType.BStr)] ref string pbstrSource);
        
        /// <summary>
        /// Установить указатель дерева по элементу дерева
        /// </summary>
        [DispId(13)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_TreeItem([In()] [MarshalAs(UnmanagedType.IUnknown)] object pUnkTreeItem);
        
        /// <summary>
        /// Вернуть указатель на дерево по элементу дерева
        /// </summary>
        [DispId(14)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object get_TreeItem();
        
        /// <summary>
        /// Выполняет инициализацию. Окно FBControls получает дескриптор открытого Рантайма, для чего отправляет сообщение всем открытым окнам. Каждое окно должно распознать это сообщение и вернуть резултат
        /// </summary>
        [DispId(15)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitSession();
        
        /// <summary>
        /// Выполняет при создании нового объекта. Устаревший
        /// </summary>
        [DispId(16)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void _oldOnInsertInProject();
        
        /// <summary>
        /// Выполняет до запуска в рантайме
        /// </summary>
        [DispId(17)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void PrepareToRuntime();
        
        /// <summary>
        /// Возвращает количество групп переменных
        /// </summary>
        [DispId(18)]
        int GroupCount
        {
            // The property getter repeats the property's DispId. In the vtable it takes its place
            // in declaration order, between PrepareToRuntime and SetArchivingOnSources.
            [DispId(18)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        [DispId(19)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetArchivingOnSources();
        

        /// <summary>
        /// This property is read-only because only a getter is declared. It comes back as an
        /// unsigned 32-bit value.
        /// </summary>
        [DispId(20)]
        uint FBOptions
        {
            // This getter keeps the vtable slot after SetArchivingOnSources, so it must stay in
            // this position.
            [DispId(20)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Возвращает краткое имя элемента (пина)
        /// </summary>
        [DispId(21)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_ItemShortName([In()] int nPinID, [Out()] [MarshalAs(UnmanagedType.BStr)] out string pbstrShortName);
        
        /// <summary>
        /// Устанавливает краткое имя элемента (пина)
        /// </summary>
        [DispId(22)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_ItemShortName([In()] int nPinID, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrShortName);
        
        /// <summary>
        /// Возвращает индекс элемента в наборе пинов класса
        /// </summary>
        [DispId(23)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int get_ItemGlobalIndex([In()] int nPinID);
        
        /// <summary>
        /// Событие - изменен статус компонента
        /// </summary>
        [DispId(24)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnObjectSateChanged([In()] int nObjectStateId);
    }

    /// <summary>
    /// Обеспечивает интерфейс для работы с событиями кадра
    /// </summary>
    [ComImport()]
    [Guid("F69E7F3A-DC7F-4EDA-ABFD-09FCDFAE93AD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFBEvents
    {
        /// <summary>
        /// Устанавливает обработчик событий
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAlarmManager([In()] [MarshalAs(UnmanagedType.IUnknown)] object newVal, [In()] [MarshalAs(UnmanagedType.U4)] uint dwAlarmID);
        
        /// <summary>
        /// Возвращает число доступных событий
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_EventCount([Out()] out int pnCount);
        
        /// <summary>
        /// Возвращает информацию о заданном событии
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_Event([In()] int nEvent, [Out()] [MarshalAs(UnmanagedType.BStr)] out string pbstrName, [Out()] out int pnDefCategory, [Out()] out uint pdwFlags);
        
        /// <summary>
        /// The interface is IUnknown-only, so the DispId plays no part in calls. The getter is
        /// called as the fourth method after IUnknown's, following SetAlarmManager, get_EventCount
        /// and get_Event.
        /// </summary>
        [DispId(1610678275)]
        uint AlarmID
        {
            // This property has no setter. The ID that SetAlarmManager takes is passed there as a
            // separate argument.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
    }
    /// <summary>
    /// Функциональный блок
    /// </summary>
    [ComImport()]
    [Guid("55795F27-E1B1-11D2-95EA-000000000000")]
    public interface IFunkBlock
    {
        /// <summary>
        /// Возвращает или задает имя функционального блока
        /// </summary>
        [DispId(1)]
        string Name
        {
            // The getter and setter share DispId 1, acting as property get and property put. In
            // the dual vtable the getter comes first, so they must stay in this order.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            // The name is passed in as a BSTR. The [param: In] attribute means nothing is copied
            // back to the caller.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Число доступных имен
        /// </summary>
        [DispId(2)]
        int Count
        {
            // This property is read-only. It is declared as the count of names, which the
            // EnumNames overload can narrow by item type.
            [DispId(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Метод для реализации перечислителя (для цикла for each...)
        /// </summary>
        [DispId(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object _NewEnum();
        
        /// <summary>
        /// Возвращает перечислитель заданного вида (тип элемента nItemType)
        /// </summary>
        [DispId(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object EnumNames([In()] short nItemType);
    
        /// <summary>
        /// Метод для получения элемента по имени (для свойства Item)
        /// </summary>
        [DispId(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Item([In()] [MarshalAs(UnmanagedType.BStr)] string bstrName);
    }


    /// <summary>
    /// This interface is IUnknown-only, so only declaration order fixes which slot each call uses.
    /// In CanPerformOperation the bool return marshals as VARIANT_BOOL, the COM interop default,
    /// and the enum parameter marshals as a 4-byte integer.
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6A79EC7E-E83A-4509-86FB-73B28D1693B1")]
    public interface IObjectOperationControl
    {

        /// <summary>
        /// Запускается при создании нового кадра
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void OnInsertInProject();
        
        /// <summary>
        /// Проверка возможности выбранной операции. Операции - см. в коде функции
        /// </summary>
        /// <param name="nOperation">код операции</param>
        /// <param name="bstrTargetCLSID">класс доп. элемента</param>
        /// <param name="pTargetItem">Запись дерева доп. элемента</param>
        /// <returns>true или false</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool CanPerformOperation([In()] SelbeLiaLib.ETreeOperationCode nOperation, [In()] [MarshalAs(UnmanagedType.BStr)] string bstrTargetCLSID, [In()] [MarshalAs(UnmanagedType.Interface)] SelbeLiaLib.ITreeObject pTargetItem);
    }
    /// <summary>
    /// Интерфейс групп элементов доступа к инсталляции
    /// </summary>
    [ComImport()]
    [Guid("3B6A5B1E-E213-11D2-95EB-000000000000")]
    public interface IPinGroup
    {
        /// <summary>
        /// Имя группы
        /// </summary>
        [DispId(1)]
        string NamePinGrp
        {
            // The getter and setter share DispId 1 as property get and put, in that vtable order.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            // The new group name is passed in as a BSTR. [In] keeps it one-way.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Число элементов в группе
        /// </summary>
        [DispId(2)]
        int CountPinGrp
        {
            // This is read-only. It is the number of items the group holds.
            [DispId(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        

        /// <summary>
        /// This returns the enumerator as a bare IUnknown. The caller has to query it for the
        /// enumeration interface it needs.
        /// </summary>
        [DispId(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object _NewEnumPinGrp();
        
        /// <summary>
        /// This has the same shape as IFunkBlock.EnumNames and takes a 16-bit item type. Passing a
        /// wider value needs a cast to short.
        /// </summary>
        [DispId(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object EnumNamesPinGrp([In()] short nItemType);
        
        /// <summary>
        /// Возвращает указатель на элемент включения по заданному имени
        /// </summary>
        [DispId(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object ItemPinGrp([In()] [MarshalAs(UnmanagedType.BStr)] string bstrName);
        
        /// <summary>
        /// Возвращает тип элемента включения
        /// </summary>
        [DispId(6)]
        int ItemTypePinGrp
        {
            // This is read-only and carries no argument, so it gives one type for the whole group,
            // not one per item.
            [DispId(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// This is read-only and returned as IDispatch, so late-bound callers can use it directly.
        /// </summary>
        [DispId(7)]
        object Host
        {
            [DispId(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }
    /// <summary>
    /// Редактируемый проект
    /// </summary>
    [ComImport()]
    [Guid("D3462027-D53F-11D2-95C3-000000000000")]
    public interface IProject
    {

        /// <summary>
        /// This is the only member declared. Under the dual default its getter and setter take the
        /// first two slots after IDispatch's, in that order.
        /// </summary>
        [DispId(7)]
        object CurrentItem
        {
            // The value comes back as IDispatch.
            [DispId(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;

            // The setter expects an object that exposes IDispatch, because it marshals as
            // UnmanagedType.IDispatch.
            [DispId(7)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.IDispatch)]
            set;
        }
    }
    /// <summary>
    /// Runtime interface for AlarmObjects
    /// </summary>
    [ComImport()]
    [Guid("1C0F0D86-298F-410B-B3E9-5B45E15856E0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRTObject
    {
        /// <summary>
        /// Возвращает режим дизайна
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void get_DesignMode([Out()] [MarshalAs(UnmanagedType.I4)] out int pbDesignMode);
        
        /// <summary>
        /// Устанавливает режим дизайна
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void put_DesignMode([In()] [MarshalAs(UnmanagedType.I4)] int bDesignMode);
    }
    /// <summary>
    /// Обеспечивает свойство перерисовки
    /// </summary>
    [ComImport()]
    [Guid("CCF7B4FD-5A9C-40E0-BEEC-847835807735")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRedrawControl
    {
        /// <summary>
        /// Способ перерисовки
        /// </summary>
        [DispId(1)]
        RedrawKindEnum RedrawKind
        {
            // The value's type is RedrawKindEnum, so it crosses COM as that enum's underlying
            // integer.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            // The setter follows the getter in the vtable. Keep both in this order.
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            set;
        }

        /// <summary>
        /// Период перерисовки, мс
        /// </summary>
        [DispId(2)]
        int RedrawPeriod
        {
            // The value is in milliseconds, a 32-bit signed integer. For example, 500 means two
            // redraws per second.
            [DispId(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;

            // The value is sent as I4. Negative values are representable in this type, so the
            // declaration alone does not rule them out.
            [DispId(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }
    }
}
