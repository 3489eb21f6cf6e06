/*
 * Dialog for picking one colour. The picker reports changes through UpdateVisuals, which restyles
 * the preview strokes and writes the colour string. Choosing an entry in ColorValueBox feeds that
 * colour back to the picker. The gradient dialog also uses ConvertColorToString to format its
 * stops.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Windows;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library;

namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Interaction logic for SelectSolidColorWindow.xaml
    /// </summary>
    public partial class SelectSolidColorWindow : CustomWindow
    {
        /// <summary>
        /// Guard that stops the picker-to-box and box-to-picker updates from setting each other
        /// off.
        /// </summary>
        private bool internalChange = false;

        public SelectSolidColorWindow()
        {
            InitializeComponent();
            acceptButton.Click += acceptButton_Click;
            cancelButton.Click += cancelButton_Click;
            Picker.UpdateVisuals = UpdateVisuals;
        }

        private void UpdateVisuals(object sender, EventArgs args)
        {
            if (internalChange) return;
            internalChange = true;
            try
            {
                foreach (var s in previewPresenter.Strokes)
                {
                    s.DrawingAttributes = Picker.m_selectedDA;
                }
                ColorValueBox.Text = ConvertColorToString(Picker.SelectedColor, IsOpaque);
            }
            catch(Exception ex) { }
            finally
            {
                internalChange = false;
            }

        }
        public Color StartingColor
        {
            set
            {
                // A colour that is not fully opaque turns IsOpaque on, so its string keeps the
                // alpha byte.
                Picker.IsOpaque = (value.A != 255);
                Picker.StartingColor = value;
                
            }
        }
        public string SelectedColor
        {
            get { return ColorValueBox.Text; }
        }
        public bool IsOpaque
        {
            get { return Picker.IsOpaque; }
            set { Picker.IsOpaque = value; }
        }
        public List<string> WebColors
        {
            get
            {
                return ColorHelper.WebColors;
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

        private void ColorValueBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (internalChange) return;

            try
            {
                internalChange = true;
                // The entry is turned into text and parsed by ColorConverter, which accepts named
                // colours and hex forms; a failed parse is ignored.
                var c = (Color)ColorConverter.ConvertFromString(e.AddedItems[0].ToString());
                StartingColor = c;
            }
            catch { }
            finally
            {
                internalChange = false;
            }
        }

        /// <summary>
        /// A matching web colour name wins over hex, and the match compares alpha too. Otherwise A
        /// 128, R 255, G 0, B 16 gives #80FF0010 with IsOpaque set, and #FF0010 without it,
        /// dropping alpha.
        /// </summary>
        public static string ConvertColorToString(Color col, bool IsOpaque)
        {
            foreach (KeyValuePair<string, Color> kvp in ColorHelper.WebColorsHash)
            {
                if (kvp.Value == col) return kvp.Key;
            }

            if (!IsOpaque)
            {
                return "#" + col.R.ToString("x2").ToUpper() + col.G.ToString("x2").ToUpper() + col.B.ToString("x2").ToUpper();
            }
            else
            {
                return "#" + col.A.ToString("x2").ToUpper() + col.R.ToString("x2").ToUpper() + col.G.ToString("x2").ToUpper() + col.B.ToString("x2").ToUpper();
            }

        }
    }
}
