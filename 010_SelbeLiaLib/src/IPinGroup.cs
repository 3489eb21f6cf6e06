/*
 * Declares a dual COM interface for a named group of items. Its name can be read and set, its item
 * count and item type read, and its contents walked through two enumerator-returning methods. A
 * single item can be fetched by name, and the host object read.
 */
namespace SelbeLiaLib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("3B6A5B1E-E213-11D2-95EB-000000000000")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
    [ComImportAttribute()]
    public interface IPinGroup {

        /// <summary>
        /// Имя группы
        /// </summary>
        [DispId(1)]
        string NamePinGrp
        {
            [DispId(1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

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
            [DispId(2)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        
        /// <summary>
        /// The result is a bare IUnknown, so the caller must cast it to the interface it needs;
        /// nothing here wraps it as a managed IEnumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(3)]
        object _NewEnumPinGrp();
        
        /// <summary>
        /// nItemType is a 2-byte short, unlike the int that ItemTypePinGrp returns. The result is
        /// again a bare IUnknown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        [DispId(4)]
        object EnumNamesPinGrp([In] short nItemType);
        
        /// <summary>
        /// The name goes in as a BSTR and the item comes back as an IDispatch, surfaced to managed
        /// code as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [DispId(5)]
        object ItemPinGrp([In] [MarshalAs(UnmanagedType.BStr)] string bstrName);

        /// <summary>
        /// Возвращает тип элемента включения
        /// </summary>
        [DispId(6)]
        int ItemTypePinGrp
        {
            [DispId(6)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }

        /// <summary>
        /// Host is read-only here, and the runtime wraps the returned IDispatch as a plain object.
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
}
