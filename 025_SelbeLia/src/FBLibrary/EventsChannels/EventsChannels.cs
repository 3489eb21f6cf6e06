/*
 * Declares a native COM interface that hosts an event channel in a window and managed interfaces
 * for reading and editing channel filter settings.
 */
using System;
using System.Windows;
using SelbeLia.Hlp.Events;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using SelbeLia.Hlp;

namespace FBLibrary.EventsChannels
{
    #region COM
    /// <summary>
    /// With ComImport and an IUnknown layout, member order sets the vtable slots, so members must
    /// not be reordered or inserted.
    /// </summary>
    [ComImport]
    [Guid("AF9F7AC2-38A9-4F6B-9056-CE48B5EFE85F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWinChannel
    {
        /// <summary>
        /// Указать окно 
        /// </summary>
        void put_HostWnd(IntPtr hWnd);

        /// <summary>
        /// Имя канала
        /// </summary>
        string Name { get;}

        /// <summary>
        /// Указать форму для новой вкладки
        /// </summary>
        void put_Categories([MarshalAs(UnmanagedType.IUnknown)] object value);

        /// <summary>
        /// The alarm manager is passed as a raw IUnknown pointer.
        /// </summary>
        void put_AlarmManager([MarshalAs(UnmanagedType.IUnknown)] object value);

        /// <summary>
        /// Установка настроек. Создает канал.
        /// </summary>
        string Settings { get; set; }

        /// <summary>
        /// The host item is marshaled as IUnknown in both directions.
        /// </summary>
        object HostItem { [return: MarshalAs(UnmanagedType.IUnknown)] get;  [param: MarshalAs(UnmanagedType.IUnknown)] set; }
    }
    #endregion

    #region Интерфейс c++ клиента
    public interface IChannelSettings
    {
        EventFilterData FilterData { get;}
    }

    public interface IChannelFilterService
    {
        IChannelSettings GetSettings(string settings);
        /// <summary>
        /// Returns the result of editing and gives the edited settings string through outSettings.
        /// </summary>
        bool EditFilter(ITreeItemHlp item, string settings, out string outSettings);
    }
    #endregion


    
}
