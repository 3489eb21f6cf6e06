/*
 * Builds the items of a slider's context menu from a multi-binding whose first value is the Slider
 * and whose second is its tick collection. The first two items add a tick at 1 and sort the ticks.
 * One further item follows per tick, headed by its value; clicking it, or activating it with Enter
 * or Space, sets the slider's Value. Each tick item opens a submenu with a text box that edits the
 * tick in place and a button that removes it. A static flag stops the menu from being rebuilt
 * while a tick is edited through the text box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using AlvaVio.Library.Property;

namespace AlvaVio.Library.CustomControls
{
    public class SliderIntervalMenuConverter : IMultiValueConverter
    {
        // bool, чтобы не видялись свойства в биндинге Items у ItemSource=ListSlider1Marks
        static private bool SliderInternalChange = false;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (SliderInternalChange)
                    return Binding.DoNothing;
                // Anything other than a DoubleCollection in the second slot, including null,
                // leaves the target unchanged.
                if (!(values[1] is DoubleCollection))
                    return Binding.DoNothing;

                DoubleCollection doublCollection = values[1] as DoubleCollection;

                if (doublCollection == null)
                    return Binding.DoNothing;

                List<MenuItem> menuItemsCol = new List<MenuItem>();

                Slider sliderControl = values[0] as Slider;

                // Both command items work on a copy and assign a new collection to Ticks, so the
                // Ticks property itself changes rather than only its contents.
                MenuItem menuItem = new MenuItem() { Header = "Новый", Tag = sliderControl };
                menuItem.Click += (a, b) =>
                    {
                        if (sliderControl != null)
                            sliderControl.Ticks = new DoubleCollection(sliderControl.Ticks) { 1 };
                    };
                menuItemsCol.Add(menuItem);

                menuItem = new MenuItem() { Header = "Сортировать" };
                menuItem.Click += (a, b) =>
                    {
                        if (sliderControl != null)
                        {
                            // Sorts into ascending numeric order.
                            var resultOrderBy  = from p in sliderControl.Ticks orderby p select p;
                            sliderControl.Ticks = new DoubleCollection(resultOrderBy);
                        }
                    };
                menuItemsCol.Add(menuItem);

                foreach (double doublItem in doublCollection)
                {
                    menuItem = new MenuItem();
                    // The header is bound to the tick value as it was when the menu was built.
                    Binding bind = new Binding() { Source = doublItem, Converter = new DoubleTruncToStringConverter() };
                    menuItem.SetBinding(MenuItem.HeaderProperty, bind);

                    // Captured by the handlers below. The header, not the original tick, is parsed
                    // when the item is used, so an edited header sets the edited value.
                    MenuItem menuItem1 = menuItem;
                    menuItem1.PreviewMouseDown += (sender, e) =>
                    {
                        // Clicks that land in the submenu's text box or button are left to those
                        // controls.
                        if (VisualHelper.FindAncestor<TextBox>(e.OriginalSource) != null)
                            return;

                        if (VisualHelper.FindAncestor<Button>(e.OriginalSource) != null)
                            return;

                        double d;
                        if (double.TryParse(menuItem1.Header.ToString(), out d))
                            if (sliderControl != null)
                                sliderControl.Value = d;
                        menuItem1.Visibility = System.Windows.Visibility.Hidden;
                        menuItem1.Visibility = System.Windows.Visibility.Visible;
                        e.Handled = true;
                    };

                    menuItem1.PreviewKeyDown += (sender, e) =>
                    {
                        if (VisualHelper.FindAncestor<Button>(e.OriginalSource) != null)
                            return;

                        if (e.Key == Key.Return || e.Key == Key.Space)
                        {
                            double d;
                            if (double.TryParse(menuItem1.Header.ToString(), out d))
                                if (sliderControl != null)
                                    sliderControl.Value = d;
                        }
                    };

                    menuItem.Tag = sliderControl;

                    List<FrameworkElement> itemsCollection = new List<FrameworkElement>();

                    var sp = new StackPanel();

                    TextBox text = new TextBox() { MinWidth = 50 };
                    var textBind = new Binding("Header") { Source = menuItem, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                    text.SetBinding(TextBox.TextProperty, textBind);
                    var curMenuItem = menuItem;

                    text.TextChanged += (sender, e) =>
                    {
                        SliderInternalChange = true;
                        // The index is offset by the two command items at the start of the list,
                        // so the third item edits tick 0. Text that does not parse as a double
                        // leaves the tick unchanged.
                        int index = menuItemsCol.IndexOf(curMenuItem) - 2;
                        if (index >= 0)
                        {
                            double d;
                            if (double.TryParse(text.Text, out d))
                                if (sliderControl != null)
                                    sliderControl.Ticks[index] = d;
                        }
                        SliderInternalChange = false;
                    };
                    Button btn = new Button() { Content = "Удалить" };
                    btn.Click += (sender, e) =>
                    {
                        double doubleVal;
                        // Removes the first tick equal to the header's parsed value from a copy,
                        // then assigns the copy back to Ticks.
                        if (double.TryParse(menuItem1.Header.ToString(), out doubleVal))
                        {
                            DoubleCollection tickCollection = new DoubleCollection(sliderControl.Ticks);
                            tickCollection.Remove(doubleVal);
                            sliderControl.Ticks = tickCollection;
                        }
                    };

                    sp.Children.Add(text);
                    sp.Children.Add(btn);
                    itemsCollection.Add(sp);
                    menuItem.ItemsSource = itemsCollection;
                    menuItemsCol.Add(menuItem);
                }

                return menuItemsCol;

            }
            catch (Exception ex)
            {
                // Any exception is traced and the target is left unchanged instead of the
                // exception propagating into the binding.
                TimedTrace.WriteException(true, ex);
                return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Works one way only: nothing flows back to the slider or its ticks through the binding.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[2] { Binding.DoNothing, Binding.DoNothing };
        }

    }
}
