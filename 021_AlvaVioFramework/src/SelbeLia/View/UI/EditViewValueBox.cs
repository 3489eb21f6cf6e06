/*
 * A value edit box that picks its template from the value type of the item it edits: a colour
 * editor, a dialog-editor template, a toggle or combo box for standard values, or a text box. The
 * item comes from ValueInst. Otherwise it is resolved from DataContext, either as an ItemInstance
 * or through VisualInstance.ItemInstance. ShowEditor resolves the item, sets hasEditor when the
 * item's ValueTypeService converter lists an editor, then switches to an edit template. HideEditor
 * applies the edit and switches back. The class-bound EditUI command opens the first listed editor
 * as a UITypeEditor and writes its result into Value as a string.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Property;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using System.Drawing.Design;
using System.Collections.Generic;

namespace SelbeLia.View.UI
{
    public class EditViewValueBox : EditBoxEx
    {
        /// <summary>
        /// When unset, the edited item is resolved from DataContext.
        /// </summary>
        public static readonly DependencyProperty ValueInstProperty =
            DependencyProperty.Register("ValueInst", typeof(ItemInstance), typeof(EditViewValueBox));
        /// <summary>
        /// When true, ShowEditor and HideEditor do nothing and UpdateTemplate always chooses a
        /// display template.
        /// </summary>
        public static readonly DependencyProperty DenyEditProperty =
            DependencyProperty.Register("DenyEdit", typeof(bool), typeof(EditViewValueBox));

        public ItemInstance ValueInst
        {
            get { return (ItemInstance)GetValue(ValueInstProperty); }
            set { SetValue(ValueInstProperty, value); }
        }

        public bool DenyEdit
        {
            get { return (bool)GetValue(DenyEditProperty); }
            set { SetValue(DenyEditProperty, value); }
        }

        /// <summary>
        /// Created once in the static constructor and shared by every instance.
        /// </summary>
        private static RoutedCommand EditUICommand;
        public static RoutedCommand EditUI { get { return EditUICommand; } }
        /// <summary>
        /// Exposes the shared ColorHelper list as an instance property, so templates can bind to
        /// it.
        /// </summary>
        public List<string> WebColors { get { return ColorHelper.WebColors; } }

        static EditViewValueBox()
        {
            // Makes WPF look up the theme style keyed on this type rather than on EditBoxEx.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditViewValueBox),
                                                    new FrameworkPropertyMetadata(typeof(EditViewValueBox)));

            EditUICommand = new RoutedCommand("EditUI", typeof(EditViewValueBox));

            // A class binding lets every EditViewValueBox handle EditUI raised from inside its
            // template, with no per-instance binding.
            CommandManager.RegisterClassCommandBinding(typeof(EditViewValueBox), new CommandBinding(EditUICommand, OnEditUICommand));
        }

        private static void OnEditUICommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The box is found by walking up from the element that raised the command.
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    EditViewValueBox viewBox = VisualHelper.FindAncestor<EditViewValueBox>(element);
                    if (viewBox != null)
                    {
                        ItemInstance itemInst = viewBox.ValueInst;

                        // Falls back to DataContext when ValueInst is not set.
                        if (itemInst == null)
                          itemInst = viewBox.DataContext as ItemInstance;

                        if (itemInst != null)
                      {
                        ValueTypeService service = itemInst.GetService<ValueTypeService>();
                        if (service != null && service.ValueConverter != null)
                        {
                          // Only the first editor definition is used.
                          AlvaVio.Framework.Core.DataModel.Types.EditorDef edef = service.ValueConverter.EditorDefs.FirstOrDefault();

                          if (edef != null)
                          {
                            Type editorType = edef.Type;
                            if (editorType != null)
                            {
                              // Needs a parameterless constructor; any failure is caught and
                              // logged below.
                              object o = Activator.CreateInstance(editorType);
                              if (o is UITypeEditor)
                              {
                                // The context exposes the item as its Instance, and no service
                                // provider is passed. A null result clears Value to "".
                                object v = ((UITypeEditor)o).EditValue(new EditViewValueBoxContext(itemInst), null, viewBox.Value);
                                if (v == null)
                                  viewBox.Value = "";
                                else
                                  viewBox.Value = v.ToString();
                              }
                            }
                          }

                        }
                      }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing editor does not escape the
                // command handler.
                TimedTrace.WriteException(ex);
            }
        }




        /// <summary>
        /// Set by ShowEditor and by the IsColorEditor getter; read by HideEditor and
        /// UpdateTemplate.
        /// </summary>
        private bool hasEditor = false;

        /// <summary>
        /// DataContext from which ValueInst was last resolved lazily; null when not resolved here.
        /// </summary>
        private object valueInstContext;

        /// <summary>
        /// Acts only in the cases where ShowEditor entered edit mode: standard values or an editor.
        /// </summary>
        protected override void HideEditor()
        {
            if (DenyEdit) return;

            if (StandartValues != null || hasEditor)
            {
                // Cleared first, so UpdateTemplate no longer takes the edit branch because of the
                // mouse.
                MouseEntered = false;
                ApplyEditAndCancel();
                UpdateTemplate();
            }

        }



        /// <summary>
        /// Has side effects: it may resolve ValueInst and set hasEditor. True when the first
        /// editor's type name contains "COLORUIEDITOR" in any case (for example "ColorUIEditor"),
        /// or when there is no converter and SubTypeString contains "COLORTYPE".
        /// </summary>
        public bool IsColorEditor
        {
            get
            {
                // Re-resolves when nothing is set, or when DataContext has changed since the last
                // lazy resolution. valueInstContext stays null for a ValueInst supplied from
                // outside, so that value is kept.
                if (ValueInst == null || (valueInstContext != null && valueInstContext != DataContext))
                {
                    valueInstContext = DataContext;
                    ValueInst = DataContext as ItemInstance;
                }
                if (ValueInst == null)
                {
                    // When DataContext is not an item, the item is taken from a visual.
                    VisualInstance vis = DataContext as VisualInstance;
                    if (vis != null)
                        ValueInst = vis.ItemInstance;
                }

                if (ValueInst != null)
                {
                    ValueTypeService service = ValueInst.GetService<ValueTypeService>();
                    if (service != null)
                    {
                        if (service.ValueConverter != null)
                        {
                            AlvaVio.Framework.Core.DataModel.Types.EditorDef edef = service.ValueConverter.EditorDefs.FirstOrDefault();
                            if (edef != null)
                            {
                                if (edef.Type != null && edef.Type.Name.ToUpper().Contains("COLORUIEDITOR"))
                                    return true;

                                // Any non-colour editor switches UpdateTemplate to the dialog
                                // template.
                                hasEditor = true;
                            }
                        }
                        else if (service.SubTypeString.ToUpper().Contains("COLORTYPE"))
                            return true;
                    }
                }


                return false;
            }
        }

        protected override void ShowEditor()
        {
            if (DenyEdit) return;

            // Reset on each show, so a previous item's editor does not carry over.
            hasEditor = false;
            if (ValueInst == null || (valueInstContext != null && valueInstContext != DataContext))
            {
                valueInstContext = DataContext;
                ValueInst = DataContext as ItemInstance;
            }

            if (ValueInst == null)
            {
                VisualInstance vis = DataContext as VisualInstance;
                if (vis != null)
                    ValueInst = vis.ItemInstance;
            }

            if (ValueInst != null)
            {
                ValueTypeService service = ValueInst.GetService<ValueTypeService>();
                if (service != null && service.ValueConverter != null)
                {
                    AlvaVio.Framework.Core.DataModel.Types.EditorDef edef = service.ValueConverter.EditorDefs.FirstOrDefault();
                    if (edef != null)
                        hasEditor = true;
                }
            }

            // Bindings on IsColorEditor re-evaluate against the item that may have just been
            // resolved.
            OnPropertyChanged("IsColorEditor");

            // Boxes with neither standard values nor an editor stay in display mode.
            if (StandartValues != null || hasEditor)
            {
                MouseEntered = true;
                IsEditing = true;
                UpdateTemplate();
            }
        }

        /// <summary>
        /// Edit precedence: EditTemlate, colour, dialog, then toggle or combo for standard values,
        /// then text box. In display mode, DisplayTemplate is used, or else
        /// TextBlockDisplayTemplate.
        /// </summary>
        protected override void UpdateTemplate()
        {
            if (!DenyEdit)
            {
                if (_isEditing || AlwaysInEditMode || MouseEntered)
                {
                    if (EditTemlate != null)
                    {
                        Template = EditTemlate;
                        return;
                    }

                    // Must run before the hasEditor check, because this getter can set hasEditor.
                    if (IsColorEditor)
                    {
                        // TryFindResource returns null when the key is missing, which leaves
                        // Template null.
                        Template = TryFindResource("ColorEditorTemplate") as ControlTemplate;
                        return;
                    }
                    else if (hasEditor)
                    {
                        Template = TryFindResource("DialogEditorTemplate") as ControlTemplate;
                        return;
                    }
                    else if (StandartValues != null)
                    {
                        // Standard values use a toggle when IsToggleTemplate reports true,
                        // otherwise a combo box.
                        if (IsToggleTemplate())
                        {
                            Template = TryFindResource("ToggleEditTemplate") as ControlTemplate;
                            return;
                        }
                        Template = TryFindResource("ComboBoxEditTemplate") as ControlTemplate;
                        return;
                    }

                    Template = TryFindResource("TextBoxEditTemplate") as ControlTemplate;
                    return;
                }
            }

            if (DisplayTemplate != null)
            {
                Template = DisplayTemplate;
                return;
            }
            Template = TryFindResource("TextBlockDisplayTemplate") as ControlTemplate;
        }


    }

}
