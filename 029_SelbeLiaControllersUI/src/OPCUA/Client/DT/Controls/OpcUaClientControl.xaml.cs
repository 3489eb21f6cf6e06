/*
 * User control for the OPC UA editor. It reads its DataContext as the editor view model and
 * re-raises the group check-box events of that model's checked tree view as its own Checked and
 * Uncheked events, so a host can react to ticks without touching the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels;

namespace SelbeLia.Controllers.UI.OPCUA.Client.DT.Controls
{
    /// <summary>
    /// Логика взаимодействия для OpcUaClientControl.xaml.
    /// </summary>
    public sealed partial class OpcUaClientControl : UserControl, IDisposable
    {
        #region Свойстав
        public OpcUaEditorControlViewModel OpcUaEditorControlDc => (OpcUaEditorControlViewModel) DataContext;
        #endregion

        #region Функции

        #region Конструктор
        /// <summary>
        /// Конструктор.
        /// </summary>
        public OpcUaClientControl()
        {
            InitializeComponent();
            // The lambda reads Checked when it is raised, so handlers attached after construction
            // are still reached; with none attached nothing happens.
            OpcUaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxCheckedHandler += (sender, e) => Checked?.Invoke(sender, e);
            OpcUaEditorControlDc.CheckedTreeViewControl.GroupCheckBoxUnCheckedHandler += (sender, e) => Uncheked?.Invoke(sender, e);

        }
        #endregion

        #endregion

        #region События

        #region Делегаты
        /// <summary>
        /// Starts with an empty handler, so raising it never meets a null delegate.
        /// </summary>
        public event Action Close = () => { };
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Uncheked;
        #endregion

        #region Реализация IDisposable

        /// <summary>
        /// Ресурсов для освобождения нет.
        /// </summary>
        public void Dispose()
        {
            
        }

        #endregion

        #endregion
    }
}
