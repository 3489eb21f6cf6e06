namespace SelbeLiaLib
{
    using System;
    using System.Runtime.InteropServices;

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
}
