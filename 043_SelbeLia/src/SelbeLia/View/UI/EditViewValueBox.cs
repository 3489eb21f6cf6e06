/*
 * Hosts a value editor for item instances and picks its control template from the value's type.
 * ShowEditor and the IsColorEditor getter both find the ItemInstance: they use ValueInst if it is
 * set, otherwise the DataContext, either directly or through a VisualInstance. They then ask its
 * ValueTypeService for the converter's first editor definition and record the result in hasEditor.
 * UpdateTemplate reads IsColorEditor, hasEditor and StandartValues to choose a color, dialog,
 * toggle, combo or text-box template. The EditUI command runs the editor type as a UITypeEditor
 * with an EditViewValueBoxContext and writes the result back as Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Drawing.Design;
using System.ComponentModel;

using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.ExtensionTypes;
using AlvaVio.Framework.SelbeLia.DesignType;
using AlvaVio.Framework.UI.Controls;
using SelbeLia.Scheme.Services.ValueType;

using AlvaVio.Library.CustomControls;
using AlvaVio.Library.Controls;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Property;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.View.UI
{
    public class EditViewValueBox : EditValueBox
    {
        /// <summary>
        /// Filled by binding, or filled lazily from DataContext by ShowEditor and IsColorEditor
        /// when it is null or the context has changed.
        /// </summary>
        public static readonly DependencyProperty ValueInstProperty =
            DependencyProperty.Register("ValueInst", typeof(ItemInstance), typeof(EditViewValueBox));

        /// <summary>
        /// When true, ShowEditor and HideEditor return at once and UpdateTemplate always falls
        /// through to a display template.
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
        /// The class-level binding is registered once, so EditUI executed from any element inside
        /// any box reaches OnEditUICommand.
        /// </summary>
        static EditViewValueBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditViewValueBox),
                    new FrameworkPropertyMetadata(typeof(EditViewValueBox)));

            EditUICommand = new RoutedCommand("EditUI", typeof(EditViewValueBox));
            CommandManager.RegisterClassCommandBinding(typeof(EditViewValueBox), new CommandBinding(EditUICommand, OnEditUICommand));
        }

        private static RoutedCommand EditUICommand;

        public static RoutedCommand EditUI
        {
            get { return EditUICommand; }
        }

        /// <summary>
        /// Exposes ColorHelper.WebColors as an instance property, so it can be reached through
        /// bindings on the control.
        /// </summary>
        public List<string> WebColors
        {
            get
            {
                return ColorHelper.WebColors;
            }
        }

        /// <summary>
        /// The sender is ignored; the target box is found by walking up from OriginalSource, so the
        /// command must be raised from inside the box's visual tree. Only the first editor
        /// definition is used, and its type is created with a parameterless constructor. Nothing
        /// happens if it is not a UITypeEditor. Any exception is traced and swallowed.
        /// </summary>
        private static void OnEditUICommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;

                if (element != null)
                {
                    var edit = VisualHelper.FindAncestor<EditViewValueBox>(element);

                    if (edit != null)
                    {
                        // Because 'as' binds tighter than '??', this reads ValueInst ??
                        // (DataContext as ItemInstance). Unlike ShowEditor, there is no
                        // VisualInstance fallback here.
                        var inst = edit.ValueInst ?? edit.DataContext as ItemInstance;
                        if (inst != null)
                        {
                            var valueService = inst.GetService<ValueTypeService>();
                            
                            if (valueService != null && valueService.ValueConverter != null)
                            {
                                var editor = valueService.ValueConverter.EditorDefs.FirstOrDefault();

                                if (editor != null)
                                {
                                    Type editorType = editor.Type;
                                    if (editorType != null)
                                    {
                                        var o = Activator.CreateInstance(editorType);
                                        if (o is UITypeEditor)
                                        {
                                            // The editor receives a context carrying the instance,
                                            // a null service provider and the current Value.
                                            var result = ((UITypeEditor)o).EditValue(new EditViewValueBoxContext(inst), null, edit.Value);
                                            if (result == null)
                                            {
                                                edit.Value = ""; // Не устанавливать null!
                                            }
                                            else
                                            {
                                                // A non-null result is stored as its ToString text.
                                                edit.Value = (result).ToString();
                                            }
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
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Cleared only at the start of ShowEditor and set when a first editor definition exists.
        /// The IsColorEditor getter can also set it, for non-color editors. HideEditor and
        /// UpdateTemplate read it.
        /// </summary>
        bool hasEditor;

        /// <summary>
        /// DataContext from which ValueInst was last resolved lazily; null when not resolved here.
        /// </summary>
        object valueInstContext;

        /// <summary>
        /// Uses the same condition ShowEditor used to enter edit mode. It commits the edit before
        /// UpdateTemplate swaps back to a display template.
        /// </summary>
        protected override void HideEditor()
        {
            if (DenyEdit)
                return;

            if ((StandartValues != null) || hasEditor)
            {
                MouseEntered = false;
                ApplyEditAndCancel();
                UpdateTemplate();    
            }
        }

        /// <summary>
        /// Этот редактор является редактором цвета?
        /// </summary>
        public bool IsColorEditor
        {
            // This getter has side effects: it may replace ValueInst and set hasEditor. A
            // ValueInst set from outside (valueInstContext still null) is kept even if DataContext
            // changes.
            get
            {
                // Re-resolves when nothing is resolved yet, or when the DataContext differs from
                // the one last resolved here, e.g. after a row is recycled.
                if (ValueInst == null || (valueInstContext != null && valueInstContext != this.DataContext))
                {
                    valueInstContext = this.DataContext;
                    ValueInst = this.DataContext as ItemInstance;

                    if (ValueInst == null)
                    {
                        VisualInstance visualInst = this.DataContext as VisualInstance;

                        if (visualInst != null)
                        {
                            ValueInst = visualInst.ItemInstance;
                        }
                    }
                }

                if (ValueInst != null)
                {
                    var valueTypeService = ValueInst.GetService<ValueTypeService>();
                    
                    if (valueTypeService != null)
                    {
                        if (valueTypeService.ValueConverter != null)
                        {
                            var editor = valueTypeService.ValueConverter.EditorDefs.FirstOrDefault();

                            if (editor != null)
                            {
                                // The match ignores case and looks for a substring: a type named
                                // ColorUIEditor becomes COLORUIEDITOR and matches.
                                if (editor.Type != null && editor.Type.Name.ToUpper().Contains("COLORUIEDITOR"))
                                {
                                    return true;
                                }

                                hasEditor = true;
                            }
                        }
                        else if (valueTypeService.SubTypeString.ToUpper().Contains("COLORTYPE"))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// hasEditor is reset first so a value from a previously shown instance cannot leak into
        /// this one.
        /// </summary>
        protected override void ShowEditor()
        {
            if (DenyEdit)
                return;

            hasEditor = false;

            if (ValueInst == null || (valueInstContext != null && valueInstContext != this.DataContext))
            {
                valueInstContext = this.DataContext;
                ValueInst = this.DataContext as ItemInstance;

                if (ValueInst == null)
                {
                    VisualInstance visualInst = this.DataContext as VisualInstance;

                    if (visualInst != null)
                    {
                        ValueInst = visualInst.ItemInstance;
                    }
                }
            }

            if (ValueInst != null)
            {
                var valueTypeService = ValueInst.GetService<ValueTypeService>();
                
                if (valueTypeService != null && valueTypeService.ValueConverter != null)
                {
                    var editor = valueTypeService.ValueConverter.EditorDefs.FirstOrDefault();

                    if (editor != null)
                    {
                        hasEditor = true;
                    }
                }
            }

            // Bindings re-query IsColorEditor here, after ValueInst may have changed.
            OnPropertyChanged("IsColorEditor");

            // A value with neither standard values nor an editor does not switch into edit mode
            // here.
            if ((StandartValues != null) || hasEditor)
            {
                MouseEntered = true;
                IsEditing = true;
                UpdateTemplate();
            }
        }

        /// <summary>
        /// In edit state, the order of precedence is: explicit EditTemlate, then color editor,
        /// dialog editor, toggle or combo for standard values, and finally the text box.
        /// TryFindResource yields null for a missing key, which leaves Template null.
        /// </summary>
        protected override void UpdateTemplate()
        {
            if (!DenyEdit && (_isEditing || AlwaysInEditMode || MouseEntered))
            {
                ControlTemplate template = EditTemlate;
                if (template != null)
                {
                    Template = template;
                    return;
                }

                // IsColorEditor runs before the hasEditor check because it may resolve the
                // instance and set hasEditor itself.
                if (IsColorEditor)
                {
                    Template = TryFindResource("ColorEditorTemplate") as ControlTemplate;
                    return;
                }

                if (hasEditor)
                {
                    Template = TryFindResource("DialogEditorTemplate") as ControlTemplate;
                    return;
                }

                if (StandartValues != null)
                {
                    if (IsToggleTemplate())
                    {
                        Template = TryFindResource("ToggleEditTemplate") as ControlTemplate;
                    }
                    else
                    {
                        Template = TryFindResource("ComboBoxEditTemplate") as ControlTemplate;
                    }
                    return;
                }

                Template = TryFindResource("TextBoxEditTemplate") as ControlTemplate;
                return;

            }

            if (DisplayTemplate != null)
            {
                Template = DisplayTemplate;
                return;
            }

            Template = TryFindResource("TextBlockDisplayTemplate") as ControlTemplate;
        }
    }

    /// <summary>
    /// Minimal context handed to UITypeEditor.EditValue: only Instance carries data (the item).
    /// Container, PropertyDescriptor and GetService return null, OnComponentChanging always allows
    /// the change, and OnComponentChanged does nothing.
    /// </summary>
    public class EditViewValueBoxContext : ITypeDescriptorContext
    {
        ItemInstance _inst;

        public EditViewValueBoxContext(ItemInstance inst)
        {
            _inst = inst;
        }    

        public System.ComponentModel.IContainer Container
        {
            get { return null; }
        }

        public object Instance
        {
            get { return _inst; }
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return true;
        }

        public System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get { return null; }
        }

        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
