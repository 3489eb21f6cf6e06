/*
 * Builds the item list of a menu for editing a slider's ticks. Convert takes the slider in
 * values[0] and its tick collection in values[1]. It returns an add button and a sort button, then
 * one row per tick. Each row has a button that moves the slider to that tick, a text box that
 * writes edits back into Ticks, and a remove button. Handlers reach the slider through Tag values
 * set here. The static SliderInternalChange flag makes Convert return Binding.DoNothing while a
 * text box is writing into Ticks.
 */
namespace AlvaVio.Framework.UI.Controls
{
   using System;
   using System.Collections.Generic;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Data;
   using System.Windows.Input;
   using System.Windows.Media;
   using System.Windows.Documents;
   using AlvaVio.Framework.Core.Services;
   using AlvaVio.Framework.Core.Services.Project;

   using AlvaVio.Framework.UI;
   using global::SelbeLia.Scheme;
   using AlvaVio.Library.CustomControls;
   using System.ComponentModel.Design.Serialization;
   using AlvaVio.Framework.Core.DataModel.Types;
   using System.ComponentModel.Design;
   using System.Linq;
   using AlvaVio.Framework.Core.DataModel.Instances;

   public class SliderIntervalMenuConverter : IMultiValueConverter
   {
      /// <summary>
      /// Tag payload of a row's text box: the slider and the tick's index in Ticks.
      /// </summary>
      struct TextStruct
      {
         public Slider Slider;
         public int Idx;
         public TextStruct(Slider slider, int idx)
         {
            Slider = slider;
            Idx = idx;
         }
      }
      /// <summary>
      /// Tag payload of a row's remove button: the slider and the tick value parsed when the row
      /// was built.
      /// </summary>
      struct ButStruct
      {
         public Slider Slider;
         public double Res;

         public ButStruct(Slider slider, double res)
         {
            Slider = slider;
            Res = res;
         }
      }
      #region Converter

      /// <summary>
      /// Static, so it is shared by every instance of this converter.
      /// </summary>
      private static bool SliderInternalChange;

      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         try
         {
            if (SliderInternalChange)
            {
               return Binding.DoNothing;
            }
            // Anything other than a DoubleCollection in values[1] yields Binding.DoNothing and
            // leaves the target unchanged.
            if (!(values[1] is DoubleCollection))
            {
               return Binding.DoNothing;
            }

            DoubleCollection coll = values[1] as DoubleCollection;
            List<FrameworkElement> list = new List<FrameworkElement>();

            Slider sld = values[0] as Slider;
            TextButton newitem = new TextButton { Content = Properties.Resources.SliderIntervalMenuConverter_Convert_Новый, Tag = sld };
            newitem.Click += Newitem_Click;
            list.Add(newitem);

            TextButton item = new TextButton { Content = Properties.Resources.SliderIntervalMenuConverter_Convert_Сортировать, Tag = sld };
            item.Click += Item_Click;
            list.Add(item);

            foreach (var i in coll)
            {

               var tbList = new List<FrameworkElement>();
               StackPanel panel = new StackPanel();
               panel.Orientation = Orientation.Horizontal;

               TextButton tb = new TextButton();
               tb.Width = 50;
               tb.Tag = sld;
               tb.ToolTip = Properties.Resources.SliderIntervalMenuConverter_Convert_Выбрать_интервал;

               // One binding sources both the button's content and the panel's Tag, each through
               // DoubleTruncToStringConverter, so the panel Tag holds the tick in its converted
               // text form.
               Binding bind = new Binding();
               bind.Source = i;
               bind.Converter = new DoubleTruncToStringConverter();
               tb.SetBinding(ContentControl.ContentProperty, bind);
               panel.SetBinding(FrameworkElement.TagProperty, bind);
               tb.Click += Tb_Click;
               tb.PreviewKeyDown += item1_PreviewKeyDown;
               StackPanel tPanel = new StackPanel();
               TextBox tbText = new TextBox();
               tbText.MinWidth = 50;
               tbText.ToolTip = Properties.Resources.SliderIntervalMenuConverter_Convert_Редактировать_интервал;
               // The binding is two-way with PropertyChanged updates, so each keystroke in the
               // text box rewrites the button content, and TextChanged then pushes the number into
               // Ticks.
               Binding bindb = new Binding("Content");
               bindb.Source = tb;
               bindb.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
               bindb.Mode = BindingMode.TwoWay;
               tbText.SetBinding(TextBox.TextProperty, bindb);
               tbText.TextChanged += text_TextChanged;

               MicroButton but = new MicroButton();
               but.Content = "x";
               but.ToolTip = Properties.Resources.SliderIntervalMenuConverter_Convert_Удалить_интервал;
               but.Click += b1_Click;

               panel.Children.Add(tb);
               panel.Children.Add(tPanel);
               tPanel.Children.Add(tbText);
               tPanel.Children.Add(but);
               tbList.Add(panel);
               list.Add(panel);
               // The first two entries are the command buttons, so tick panels start at index 2;
               // the first tick gets idx 0 and the third gets idx 2.
               int idx = list.IndexOf(panel) - 2;
               tbText.Tag = new TextStruct(sld, idx);
               double tg;
               // If the text does not parse, the remove button gets a ButStruct with a value of 0.
               if (double.TryParse(panel.Tag.ToString(), out tg))
               {
                  but.Tag = new ButStruct(sld, tg);
               }
               else
               {
                  but.Tag = new ButStruct(sld, 0);
               }
            }
            return list;
         }
         catch (Exception ex)
         {
            // Any exception while building the list is logged and the binding target is left
            // unchanged.
            AlvaVio.Library.TimedTrace.WriteException(true, ex);
            return Binding.DoNothing;
         }
      }

      private void text_TextChanged(object sender, TextChangedEventArgs e)
      {
         TextBox tb = sender as TextBox;
         if (tb != null)
         {
            // The flag is raised before writing into Ticks, so Convert, if called meanwhile,
            // returns Binding.DoNothing instead of rebuilding the menu under the text box being
            // edited.
            SliderInternalChange = true;
            StackPanel sp = Library.Property.VisualHelper.FindAncestor<StackPanel>(tb);
            if (sp != null)
            {
               TextStruct txt = (TextStruct)tb.Tag;
               Slider sld = txt.Slider;
               if (sld != null)
               {
                  int i = txt.Idx;
                  double res;
                  if (i >= 0 && double.TryParse(tb.Text, out res) && sld != null)
                  {
                     // Ticks is edited in place at the row's index. Text that does not parse, or
                     // an idx below zero, leaves the tick as it is, while UpdateMinMax still runs.
                     sld.Ticks[i] = res;
                  }
                  ((ZoomSlider)sld).UpdateMinMax();
                  SliderInternalChange = false;
               }
            }
         }
      }

      private void b1_Click(object sender, RoutedEventArgs e)
      {
         Button but = sender as Button;
         if (but != null)
         {
            // The value to remove is read from the row's text box, not from ButStruct.Res;
            // unparsable text gives 0.
            var tbText = Library.Property.VisualHelper.GetChildObjects((FrameworkElement)but.Parent).OfType<TextBox>().FirstOrDefault();
            string res = tbText.Text;
            double tbres;
            double.TryParse(res, out tbres);

            ButStruct bstr = (ButStruct)but.Tag;
            Slider sld = bstr.Slider;
            if (sld != null)
            {
               // DoubleCollection.Remove takes out only the first equal value, so duplicate ticks
               // lose one entry per click; a copy is edited and assigned back instead of changing
               // Ticks in place.
               var s = new DoubleCollection(sld.Ticks);
               s.Remove(tbres);
               sld.Ticks = s;
               ((ZoomSlider)sld).UpdateMinMax();
            }
         }
      }

      private void item1_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         {
            TextButton tb = sender as TextButton;
            if (tb != null)
            {
               Slider sld = tb.Tag as Slider;
               if (sld != null)
               {
                  // When FindAncestor<Button> finds an element for the original source, the
                  // handler returns without acting.
                  DependencyObject d = AlvaVio.Library.Property.VisualHelper.FindAncestor<Button>(e.OriginalSource);
                  if (d != null)
                  {
                     return;
                  }
                  // Return or Space moves the slider to the row's value, as a click does, but
                  // without calling NotifyValue.
                  if ((e.Key == Key.Return || e.Key == Key.Space))
                  {
                     double res;
                     if (double.TryParse(tb.Content.ToString(), out res) && sld != null)
                     {
                        sld.Value = res;
                     }
                  }
               }
            }
         }
      }

      private void Tb_Click(object sender, RoutedEventArgs e)
      {
         TextButton tb = sender as TextButton;
         if (tb != null)
         {
            Slider sld = tb.Tag as Slider;
            double res;
            if (sld != null && double.TryParse(tb.Content.ToString(), out res))
            {
               if (sld != null)
               {
                  // The slider's value is set to the row's tick, then NotifyValue is called on it
                  // as a ZoomSlider; the cast requires that slider type.
                  sld.Value = res;
                  ((ZoomSlider)sld).NotifyValue();
               }
            }
         }
      }

      private void Newitem_Click(object sender, RoutedEventArgs e)
      {
         TextButton tb = sender as TextButton;
         if (tb != null)
         {
            Slider sld = tb.Tag as Slider;
            if (sld != null)
            {
               if (sld != null)
               {
                  // A tick of 1 is appended to a copy of the ticks, the copy is assigned, and the
                  // click is marked handled.
                  sld.Ticks = new DoubleCollection(sld.Ticks) { 1 };
               }
               ((ZoomSlider)sld).UpdateMinMax();
               e.Handled = true;

            }
         }
      }

      private void Item_Click(object sender, RoutedEventArgs e)
      {
         TextButton tb = sender as TextButton;
         if (tb != null)
         {
            Slider sld = tb.Tag as Slider;
            if (sld != null)
            {
               // Ticks are sorted in ascending order into a new collection, which replaces the old
               // one.
               var sort = sld.Ticks.OrderBy(c => c);
               sld.Ticks = new DoubleCollection(sort);
            }
         }
      }

      public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // Converting back is not supported: both source values are left untouched.
         return new[] { Binding.DoNothing, Binding.DoNothing };
      }
      #endregion
   }

}
