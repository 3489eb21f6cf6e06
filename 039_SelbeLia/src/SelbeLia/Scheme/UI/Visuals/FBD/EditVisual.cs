/*
 * Turns a debug text visual into an in-place value editor. A left mouse release, when a service is
 * attached and no edit is open, swaps the drawn text for an EditViewValueBox bound to that
 * service. When the box reports IsEditing as false, the drawing comes back and the box is unbound
 * and dropped. IsEdited and editBox hold the edit state between these handlers.
 */
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.Resources;
using SelbeLia.View.UI;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public class EditVisual : DebugVisual
    {
        EditViewValueBox editBox;
        /// <summary>
        /// Set while the editor is shown, so further clicks do not create a second box. It is reset
        /// only in the teardown handler.
        /// </summary>
        bool IsEdited = false;
        public EditVisual()
        {
            ChangeDebugText = true;
        }
        protected override Brush GetUnblockedForeground()
        {
            return Brushes.Blue;
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            //если не левая кнопка мыши
            if (e.ChangedButton != MouseButton.Left)
            {
                //выходим
                return;
            }
            // CurrentServiceType is null whenever no service is attached, so no editor opens then.
            if (!IsEdited && CurrentServiceType != null)
            {
                IsEdited = true;
                // The editor copies the visual's size limits and alignment and uses its Brush as
                // background.
                editBox = new EditViewValueBox()
                {
                    //задаём размеры редактора
                    Width = Width,
                    Height = Height
                    //минимальный размер
                    ,
                    MinWidth = MinWidth,
                    MinHeight = MinHeight,
                    FontSize = 10,
                    TextAlignment = TextAlignment,
                    Background = Brush
                };

                // Picks the bound property by the service's type name. Any other type gets an
                // editor with no value binding. A null service opens no editor.
                switch (CurrentServiceType.Name)
                {
                    case "ValueTypeService":
                    case "VarContextService":
                        // For these two services the debug flag picks the two-way value path:
                        // FormattedValue when debug values are enabled, ValueString otherwise.
                        if (POU.IsDebugValuesEnabled)
                        {
                            var serviceObject = CurrentService;
                            Binding binding = new Binding("FormattedValue")
                            {
                                Source = serviceObject,
                                Mode = BindingMode.TwoWay
                            };

                            editBox.SetBinding(EditViewValueBox.ValueProperty, binding);

                            binding = new Binding("StandartValues")
                            {
                                Source = serviceObject
                            };

                            editBox.SetBinding(EditViewValueBox.StandartValuesProperty, binding);
                        }
                        else
                        {
                            var serviceObject = CurrentService;
                            Binding binding = new Binding("ValueString")
                            {
                                Source = serviceObject,
                                Mode = BindingMode.TwoWay
                            };

                            editBox.SetBinding(EditViewValueBox.ValueProperty, binding);

                            binding = new Binding("StandartValues")
                            {
                                Source = serviceObject
                            };

                            editBox.SetBinding(EditViewValueBox.StandartValuesProperty, binding);
                        }
                        break;
                    // The debug service always binds FormattedValue, whatever the flag.
                    case "VarContextDebugService":
                        {
                            var serviceObject = CurrentService;
                            Binding binding = new Binding("FormattedValue")
                            {
                                Source = serviceObject,
                                Mode = BindingMode.TwoWay
                            };

                            editBox.SetBinding(EditViewValueBox.ValueProperty, binding);

                            binding = new Binding("StandartValues")
                            {
                                Source = serviceObject
                            };

                            editBox.SetBinding(EditViewValueBox.StandartValuesProperty, binding);
                        }
                        break;
                }

                // The handler acts only when IsEditing turns false, so switching it on next does
                // not start teardown.
                editBox.PropertyChanged += editBox_PropertyChanged;

                editBox.IsEditing = true;

                editBox.Loaded += editBox_Loaded;

                childs.Remove(Drawing);
                childs.Add(editBox);

            }

            // base runs for left-button releases whether or not an editor opened; other buttons
            // return before reaching it.
            base.OnPreviewMouseUp(e);
        }

        /// <summary>
        /// Teardown restores Drawing, removes the box and detaches this handler. It then clears the
        /// bindings so the discarded box stops writing to the service, and resets IsEdited so the
        /// next edit can start.
        /// </summary>
        void editBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEditing" && !editBox.IsEditing)
            {
                childs.Add(Drawing);

                if (editBox != null)
                {
                    childs.Remove(editBox);

                    editBox.PropertyChanged -= editBox_PropertyChanged;

                    BindingOperations.ClearAllBindings(editBox);

                    editBox = null;
                }

                IsEdited = false;
            }
        }

        void editBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed first so the manual layout runs only on the first load.
            editBox.Loaded -= editBox_Loaded;

            // The box is laid out explicitly in the visual's rectangle; a visual at (40, 20) sized
            // 60×16 gets the box in exactly that rectangle.
            editBox.Measure(new Size(Width, Height));
            editBox.Arrange(new Rect(X, Y, Width, Height));
        }
    }
}
