/*
 * Editor for a list of OPC UA server addresses, kept in step with the IOpcUaConnectionSettings
 * data context. Each address is a two-column Grid row in HostGrid, with a caption on the left and
 * an editable address box on the right. When the data context changes, a row is built for each
 * HostCollection entry. The add button appends a captioned row and registers it with AddHost,
 * typing reports the caption and new text through HostChanged, and the delete button drops the
 * last row via DeleteLastHost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlvaVio.Framework.UI.Controls;
using Opc.Ua;

namespace SelbeLia.Controllers.UI.OPCUA.Client.DT.Controls
{
    /// <summary>
    /// Логика взаимодействия для OpcUaConnectionSettingsControl.xaml
    /// </summary>
    public sealed partial class OpcUaConnectionSettingsControl : UserControl
    {
        /// <summary>
        /// Cached settings object; replaced on each DataContextChanged and used by the text-change
        /// and button handlers.
        /// </summary>
        private IOpcUaConnectionSettings _dataContext;

        public OpcUaConnectionSettingsControl()
        {
            InitializeComponent();
            _dataContext = (IOpcUaConnectionSettings)DataContext;
            // With no DataContext yet the comparison is against null, which gives false, so the
            // button starts disabled.
            DeleteHostBtn.IsEnabled = _dataContext?.HostCollection.Count > 1;
            DataContextChanged += (sebder, e) =>
            {
                _dataContext = (IOpcUaConnectionSettings)DataContext;
                // Rows are appended to those already in HostGrid; passing false keeps the stored
                // captions and avoids registering the entries in the settings a second time.
                if (_dataContext?.HostCollection.Count > 0)
                    foreach (var host in _dataContext.HostCollection)              
                        AddHost(CreateHost(host.Key, host.Value, false));
                            
            };
        }

        public void AddHost(Grid hostGrid)
        {
           
            HostGrid.RowDefinitions.Add(new RowDefinition());
            HostGrid.Children.Add(hostGrid);
            // Puts the row into the row definition just added, e.g. the third host goes to row
            // index 2.
            Grid.SetRow(hostGrid, HostGrid.RowDefinitions.Count-1);
            DeleteHostBtn.IsEnabled = HostGrid.Children.Count > 1;
        }

        private void AddHostBtn_OnClick(object sender, RoutedEventArgs e)
        {
            var hostGrid = CreateHost();
            AddHost(hostGrid);
            DeleteHostBtn.IsEnabled = HostGrid.Children.Count > 1;
        }

        private Grid CreateHost(string head = "Сервер", string host = "opc.tcp://localhost:55000" ,bool @new = true)
        {
            Grid hostGrid = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(){Width = new GridLength(200, GridUnitType.Pixel)},
                    new ColumnDefinition(){Width = new GridLength(1, GridUnitType.Star)}
                }
            };
                   
            // A new row's caption is the head plus the row count before adding: with two rows
            // present the default caption is "Сервер 2".
            var textBlock = @new
                ? new StiLightTextBlock() {Text = $"{head} {HostGrid.Children.Count}"}
                : new StiLightTextBlock() {Text = head ?? ""};
            var textBox = new TextBox()
            {
                Text = host ?? "", 
                BorderThickness = new Thickness(0, 1, 0, 1),
                Foreground = Brushes.Gray,
            };
            // Finds the row whose Grid holds the edited box and uses its caption as the key; if no
            // row matches, an empty name goes to HostChanged.
            textBox.TextChanged += (sender, e) =>
            {
                var name = string.Empty;
                foreach (var row in HostGrid.Children)
                {
                    if (((Grid) row).Children.Contains((TextBox)sender))
                    {
                        var text = ((Grid) row).Children.OfType<StiLightTextBlock>().FirstOrDefault();
                        if(text == null)
                            break;
                        name = text.Text;
                        break;
                    }       
                }
                var t = (TextBox) sender;
                _dataContext.HostChanged(name,t.Text);
            };
            hostGrid.Children.Add(textBlock);
            hostGrid.Children.Add(textBox);
            Grid.SetColumn(textBlock, 0);
            Grid.SetColumn(textBox, 1);

            // Only new rows are registered; rows built from HostCollection are already there.
            if(@new)
                _dataContext.AddHost(textBlock.Text, textBox.Text);

            return hostGrid;
        }

        private void DeleteHostBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // The caption is read before the row is removed so DeleteLastHost knows which entry to
            // drop; a row without a caption is left in place.
            var gridLast = (Grid) HostGrid.Children[HostGrid.Children.Count - 1];
            var tb = gridLast.Children.OfType<StiLightTextBlock>().FirstOrDefault();
            if(tb == null)
                return;
            HostGrid.Children.Remove(HostGrid.Children[HostGrid.Children.Count - 1]);
            _dataContext.DeleteLastHost(tb.Text);
            // The button stays enabled only with at least two rows, so the first row cannot be
            // removed here.
            DeleteHostBtn.IsEnabled = HostGrid.Children.Count > 1;
        }
    }
}
