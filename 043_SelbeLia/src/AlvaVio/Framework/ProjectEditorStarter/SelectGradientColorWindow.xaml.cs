/*
 * Edits a brush held as one space-separated string: an optional gradient type name, up to four
 * parameter tokens for a radial gradient, then one colour token per stop. UpdateVisuals rebuilds
 * the string from the type, parameters and stops. SyncStopsByText goes the other way, rebuilding
 * type, parameters and stops from the string. The shared internalChange flag makes each one return
 * at once when the other's writes come back through change handlers. StartBrush loads an initial
 * string and SelectedColor returns the edited one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Property;
using System.Windows.Markup;
using AlvaVio.Library.Windows;
using AlvaVio.Library.CustomControls;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Interaction logic for SelectGradientColorWindow.xaml
    /// </summary>
    public partial class SelectGradientColorWindow : CustomWindow
    {
        /// <summary>
        /// Stops in display order; the list box shows this collection, and every rebuild writes the
        /// stops into the string in this order.
        /// </summary>
        ObservableCollection<GrStop> GradientStops = new ObservableCollection<GrStop>();

        public SelectGradientColorWindow()
        {
            InitializeComponent();
            acceptButton.Click += acceptButton_Click;
            cancelButton.Click += cancelButton_Click;
            Picker.UpdateVisuals = UpdateVisuals;
            GradientStopBox.ItemsSource = GradientStops;
            ComboBoxType.SelectedItem = GradientType.TopGradient ;
        }
        public List<string> WebColors
        {
            get
            {
                return ColorHelper.WebColors;
            }
        }
        /// <summary>
        /// Re-entry guard shared by UpdateVisuals and SyncStopsByText; it is set for the duration
        /// of either and reset in finally, so an exception still clears it.
        /// </summary>
        private bool internalChange = false;
        public GradientType GradientType;
        /// <summary>
        /// The stop the picker edits; UpdateVisuals copies the picker colour into it before
        /// rebuilding.
        /// </summary>
        GrStop CurrentStop;
        public string SelectedColor
        {
            get { return ColorValueBox.Text; }
        }
        /// <summary>
        /// Radial parameters kept as the raw tokens from the text and written back unchanged; empty
        /// ones become 0.5, 0.5, 1 and 1.
        /// </summary>
        string RadialParam1;
        string RadialParam2;
        string RadialParam3;
        string RadialParam4;
        public string StartBrush
        {
            set
            {
                var colstops = value.Split(' ');
                GradientType result = GradientType.LeftGradient;
                // Only the type comes from the first token here; a failed parse keeps the previous
                // type.
                if (Enum.TryParse(colstops[0], out result))
                {
                    GradientType = result;
                }
                // Assigning the text lets SyncStopsByText rebuild the stops when
                // ColorValueBox_TextChanged runs; the reads of GradientStops[0] below need at
                // least one stop to exist afterwards.
                ColorValueBox.Text = value;
                // IsOpaque is set when the first stop is not fully opaque, so colours are then
                // written with an alpha byte.
                Picker.IsOpaque = GradientStops[0].Color.A != 255;
                GradientStopBox.SelectedItem = GradientStops[0];
            }
        }
        private void UpdateVisuals(object sender, EventArgs args)
        {
            // Returns while SyncStopsByText is parsing, so the type selection it sets cannot
            // rewrite the text being parsed.
            if (internalChange) return;
            internalChange = true;
            try
            {
                if (CurrentStop != null) CurrentStop.Color = Picker.SelectedColor;
                var str = GradientType.ToString();
                if (str == "Solid") str = "";
                if(GradientType == GradientType.RadialGradient)
                {
                    if (string.IsNullOrEmpty(RadialParam1)) RadialParam1 = "0.5";
                    if (string.IsNullOrEmpty(RadialParam2)) RadialParam2 = "0.5";
                    if (string.IsNullOrEmpty(RadialParam3)) RadialParam3 = "1";
                    if (string.IsNullOrEmpty(RadialParam4)) RadialParam4 = "1";
                    // Example: a radial gradient with two stops and unset parameters gives
                    // RadialGradient 0.5 0.5 1 1 followed by the two colour tokens.
                    str += " " + RadialParam1 + " " + RadialParam2 + " " + RadialParam3 + " " + RadialParam4;
                }
                foreach (var stop in GradientStops)
                {
                    // A separator is added only after earlier text, so a solid brush starts
                    // directly with its colour.
                    if (!string.IsNullOrEmpty(str)) str += " ";
                    var colorstr = SelectSolidColorWindow.ConvertColorToString(stop.Color, Picker.IsOpaque );
                    str += colorstr ;
                }
                // Any text-change handling that calls SyncStopsByText returns early, because
                // internalChange is still set.
                ColorValueBox.Text = str;
                previewPresenter.Background = ColorHelper.StringToBrush(str);
            }
            catch(Exception ex)
            {}
            finally
            {
                internalChange = false;
            }
        }
        void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Parses the text back into type, parameters and stops. Any exception is swallowed,
        /// leaving whatever was built before it.
        /// </summary>
        private void SyncStopsByText()
        {
            if (internalChange) return;
            internalChange = true;
            try
            {
                var colstops = ColorValueBox.Text.Split(' ');
                GradientType result = GradientType.LeftGradient;
                // A first token that names a GradientType means a gradient; anything else is read
                // as a single solid colour.
                if (Enum.TryParse(colstops[0], out result))
                {
                    GradientType = result;
                    GradientStops.Clear();
                    int position = 1;
                    if (result == GradientType.RadialGradient)
                    {
                        RadialParam1 = "0.5";
                        RadialParam2 = "0.5";
                        RadialParam3 = "1";
                        RadialParam4 = "1";
                        // Up to four tokens without '#' are taken as parameters, and each one
                        // moves the start of the colours right. Example: RadialGradient 0.3 0.7
                        // #FF0000 #0000FF sets the first two, keeps 1 and 1, and starts the stops
                        // at index 3.
                        if (!colstops[1].Contains("#"))
                        {
                            RadialParam1 = colstops[1];
                            position++;
                            if (!colstops[2].Contains("#"))
                            {
                                RadialParam2 = colstops[2];
                                position++;
                                if (!colstops[3].Contains("#"))
                                {
                                    RadialParam3 = colstops[3];
                                    position++;
                                    if (!colstops[4].Contains("#"))
                                    {
                                        RadialParam4 = colstops[4];
                                        position++;
                                    }
                                }
                            }
                        }
                    }
                    for (int i = position; i < colstops.Length; i++)
                    {
                        var Stop = new GrStop() { Color = ColorHelper.StringToColor(colstops[i]) };
                        GradientStops.Add(Stop);
                        // The last parsed stop ends up as the one the picker edits.
                        CurrentStop = Stop;
                    }
                }
                else
                {
                    GradientType = GradientType.Solid;
                    GradientStops.Clear();
                    // Only the first token is used; further tokens are ignored in the solid case.
                    var col = ColorHelper.StringToColor(colstops[0]);
                    GrStop Stop = new GrStop() { Color = col };
                    GradientStops.Add(Stop);
                    CurrentStop = Stop;
                }
                // Keeps the type combo box in step; the UpdateVisuals call in its handler returns,
                // because the guard is set.
                ComboBoxType.SelectedItem = GradientType;
            }
            catch { }
            finally
            {
                internalChange = false;
            }

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var Stop = new GrStop() { Color = Colors.Black };
            GradientStops.Add(Stop);
            CurrentStop = Stop;
            // Adding a second stop to a solid brush switches it to TopGradient. That happens before
            // UpdateVisuals, so the string is rebuilt with the new type.
            if (GradientType == GradientType.Solid) GradientType = GradientType.TopGradient;
            ComboBoxType.SelectedItem = GradientType;
            // UpdateVisuals first copies the picker colour into CurrentStop, so the new stop takes
            // the picker's colour instead of staying black.
            UpdateVisuals(null, null);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (sender == null) return;
            var FE = (sender as DependencyObject).FindAncestor<FrameworkElement>();
            if (FE == null) return;
            var GStop = FE.DataContext as GrStop;
            if (GStop != null)
            {
                // The last remaining stop is never removed here, so the brush keeps at least one
                // colour.
                if (GradientStops.Count > 1)
                {
                    GradientStops.Remove(GStop);
                    UpdateVisuals(null, null);
                }

            }
        }

        private void GradientStopBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CurrentStop = GradientStopBox.SelectedItem as GrStop;
            // When the selection is cleared, editing falls back to the first stop.
            if (CurrentStop == null && GradientStops.Count > 0) CurrentStop = GradientStops[0];
            if (CurrentStop != null) Picker.StartingColor = CurrentStop.Color;
        }

        private void ColorValueBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            SyncStopsByText();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxType.SelectedItem == null) return;
            GradientType = (GradientType)ComboBoxType.SelectedItem;
            UpdateVisuals(null, null);
        }

        /// <summary>
        /// Applies a colour chosen in a stop's own combo box, whose data context is that stop; the
        /// string is not rebuilt here.
        /// </summary>
        private void ColorValueBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var gr = (sender as ComboBox);
            var GStop = gr.DataContext as GrStop;
            if (gr.SelectedValue != null)
                GStop.Color = ColorHelper.StringToColor(gr.SelectedValue.ToString());
        }
    }
}
