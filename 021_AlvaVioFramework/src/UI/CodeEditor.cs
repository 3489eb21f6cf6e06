/*
 * A WPF control that hosts an AvalonEdit TextEditor taken from the template part PART_EDITOR and
 * keeps its document in sync with a data source chosen by Mode. In Binding mode, the Text value is
 * copied into the document. In Property mode, Text holds the name of a property on the DataContext
 * VisualInstance's ItemInstance: the value is read into the document, and every edit is written
 * back inside ActionManager transactions so it can be undone. Event subscriptions follow
 * DataContext, ItemInstance swaps and item property changes, and the internalChange flag keeps the
 * editor's own writes from echoing back. The control also adds completion windows, brace folding,
 * a search panel, scale binding, a read-only key filter, and Ctrl+Z and Ctrl+Shift+Z routed to the
 * editor commands service; most members need OnApplyTemplate to have set textEditor first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Indentation;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.AvalonEdit.Search;
using ICSharpCode.CodeCompletion.Foldings;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Action;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.UI
{
    /// <summary>
    /// Derived editors supply completion data and the source instance by overriding GetLexemList,
    /// ShowDotWindow, ShowCompletionOnLetter, GetPropInstance and ItemInstance_ItemPropertyChanged;
    /// the base versions give no completions and use DataContext directly.
    /// </summary>
    public class CodeEditor : Control, IDisposable, ITextEditor
    {
        /// <summary>
        /// What Text means depends on Mode: in Binding mode it is the document content, while in
        /// Property mode it is the name of the item property to edit. OnTextChanged mirrors it into
        /// _text either way.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register(
    "Text",
    typeof(string),
    typeof(CodeEditor),
    new PropertyMetadata(OnTextChanged));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Caret offset counted in characters from the start of the document; reading it before the
        /// template is applied touches a null textEditor.
        /// </summary>
        public int Pos
        {
            get
            {
                return textEditor.TextArea.Caret.Offset;
            }
        }

        /// <summary>
        /// Needs textEditor from OnApplyTemplate, since it is used without a null check.
        /// </summary>
        public void SetCursor(int position, int length)
        {
            if (length == 0)
            {
                textEditor.TextArea.Caret.Offset = position;
            }
            else
            {
                textEditor.TextArea.Caret.Offset = position;
            }
        }

        /// <summary>
        /// Overwrites the search panel's current pattern before searching; SearchPanel only exists
        /// after OnApplyTemplate, so search calls must come after it.
        /// </summary>
        public void FindNext(string text)
        {
            SearchPanel.Panel.SearchPattern = text;
            SearchPanel.Panel.FindNext();
        }

        public void FindPrev(string text)
        {
            SearchPanel.Panel.SearchPattern = text;
            SearchPanel.Panel.FindPrevious();
        }

        /// <summary>
        /// Opens the panel in replace mode and moves to the first match; the replacement text is
        /// entered by the user in the panel.
        /// </summary>
        public void Replace(string text)
        {
            SearchPanel.Panel.SearchPattern = text;
            SearchPanel.Panel.ReplaceMode = true;
            SearchPanel.Panel.Open();
            SearchPanel.Panel.FindNext();
        }

        /// <summary>
        /// The live document content, which in Property mode differs from Text because Text is then
        /// a property name.
        /// </summary>
        public string DocumentText
        {
            get
            {
                return textEditor.Document.Text;
            }
        }

        /// <summary>
        /// Before the template is applied, textEditor is null and the value is only cached in
        /// _text; UpdDocTextOnStart copies it into the document later.
        /// </summary>
        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (CodeEditor)d;
            editor._text = editor.Text;

            if (editor.Mode == TextBindingModes.Binding && editor.textEditor != null && editor.Text != null)
            {
                editor.textEditor.Document.Text = editor.Text;
            }
        }

        public static DependencyProperty ReadonlyProperty = DependencyProperty.Register(
"Readonly",
typeof(bool),
typeof(CodeEditor));
        /// <summary>
        /// The effective read-only state is the local flag OR VisualInstance.CheckReadonly on the
        /// DataContext, so setting Readonly to false cannot make an instance-level read-only editor
        /// writable.
        /// </summary>
        public bool Readonly
        {
            get { return (bool)GetValue(ReadonlyProperty) || VisualInstance.CheckReadonly(DataContext as VisualInstance); }
            set { SetValue(ReadonlyProperty, value); }
        }
        public static DependencyProperty ModeProperty = DependencyProperty.Register(
"Mode",
typeof(TextBindingModes),
typeof(CodeEditor),
new PropertyMetadata(OnModeChanged));

        /// <summary>
        /// Mode is cached in _mode so event handlers can test it without reading the dependency
        /// property each time.
        /// </summary>
        static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (CodeEditor)d;
            editor._mode = editor.Mode;
        }
        public TextBindingModes Mode
        {
            get { return (TextBindingModes)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        /// <summary>
        /// Defaults to true; AttachScaleBinding is the only reader and skips the zoom transform
        /// when it is false.
        /// </summary>
        public static DependencyProperty UseScaleProperty = DependencyProperty.Register(
"UseScale",
typeof(bool),
typeof(CodeEditor),
new PropertyMetadata(true));
        public bool UseScale
        {
            get { return (bool)GetValue(UseScaleProperty); }
            set { SetValue(UseScaleProperty, value); }
        }

        static CodeEditor()
        {
            // The template with PART_EDITOR is the theme's style keyed on CodeEditor.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CodeEditor), new FrameworkPropertyMetadata(typeof(CodeEditor)));
        }

        /// <summary>
        /// Each handler subscribed here is removed again in Dispose.
        /// </summary>
        public CodeEditor()
        {
            this.DataContextChanged += CodeEditor_DataContextChanged;
            Unloaded += CodeEditor_Unloaded;
            Loaded += CodeEditor_Loaded;
        }

        /// <summary>
        /// Null until OnApplyTemplate finds a TextEditor named PART_EDITOR in the template.
        /// </summary>
        public TextEditor textEditor;
        protected CompletionWindow completionWindow;
        private const bool ShowIntellisenceOnTab = false;
        private const bool ShowIntellisenceOnSeparator = false;
        /// <summary>
        /// True while this class itself writes Document.Text. Document_Changed and
        /// OnItemPropChanged skip their work while it is set, which breaks the loop of document
        /// change, property write, property event and document change.
        /// </summary>
        bool internalChange;

        protected FoldingManager foldingManager;
        protected BraceFoldingStrategy foldingStrategy;
        private string _text;
        private TextBindingModes _mode;
        /// <summary>
        /// Characters that end the word GetPrevText extracts. '.' is not among them, so "obj.na"
        /// stays one token, and NeedToShowIntellisence can then see a trailing dot.
        /// </summary>
        private readonly List<char> IntelSeparator = new List<char>() { ' ', '=', '(', '+', '-', '*', '/', '|', '\t', ':' };

        private SearchInputHandler SearchPanel;

        /// <summary>
        /// Runs before AvalonEdit handles the key. It closes completion on backspace or paste,
        /// sends undo and redo to the editor commands service instead of AvalonEdit's own stack,
        /// and in read-only mode lets only navigation, copy, select-all, the listed Ctrl shortcuts
        /// and F1 through.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (completionWindow != null)
            {
                // The check runs before the character is erased. With the word prefix "a" (length
                // 1), the next backspace would leave nothing to complete, so the window closes;
                // with "ab" it stays open.
                if (Keyboard.IsKeyDown(Key.Back))
                {
                    // закрываем интеллисенс при всплывающем окне, когда начинает стираться символ 
                    var curtext = GetPrevText();
                    if (curtext.Length <= 1)
                    {
                        completionWindow.Close();
                        completionWindow = null;
                    }
                }
                else if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.V) || Keyboard.IsKeyDown(Key.Insert))
                    {
                        // закрываем интеллисенс при всплывающем окне, когда Ctrl-V ( вставка )
                        completionWindow.Close();
                        completionWindow = null;
                    }
                }
            }

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {

                // Ctrl+Shift+Z is tested separately, because the plain Ctrl+Z branch below
                // requires both Shift keys to be up.
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // Ctrl-Shift-Z = Redo

                    if (e.Key == Key.Z)
                    {
                        EditorCommandsPresenterService.Redo_Executed(this, null);
                        e.Handled = true;
                    }
                }
            }

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                {
                    // Ctrl-Z = Undo
                    if (e.Key == Key.Z)
                    {
                        EditorCommandsPresenterService.Undo_Executed(this, null);
                        e.Handled = true;
                    }
                }
            }

            // Keys that return here keep their normal behaviour, and any other key is marked
            // handled and dropped. For example, Ctrl+C still copies, while typing 'x' reaches
            // e.Handled = true.
            if (Readonly)
            {
                if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right ||
                e.Key == Key.Next || e.Key == Key.Prior ||
                e.Key == Key.LeftShift || e.Key == Key.RightShift || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl ||
                e.Key == Key.Home || e.Key == Key.End)
                {
                    return;
                }

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (e.Key == Key.C || e.Key == Key.A)
                    {
                        return;
                    }
                }

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (e.Key == Key.Add || e.Key == Key.OemPlus || e.Key == Key.OemMinus || e.Key == Key.Subtract || e.Key == Key.D1 || e.Key == Key.NumPad1)
                    {
                        return;
                    }
                }

                if (Keyboard.IsKeyDown(Key.F1))
                {
                    return;
                }

                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps a control that is unloaded and loaded again from
        /// receiving each settings or item event twice. A folding update is queued through the UI
        /// service rather than run at once.
        /// </summary>
        private void CodeEditor_Loaded(object sender, RoutedEventArgs e)
        {
            var uiservice = SystemServices.Instance.GetService<IUIService>();
            if (uiservice != null)
            {
                uiservice.LazyInvoke(foldingUpdateTimer_Tick);
            }
            ProjectEditorSettings.Instance.PropertyChanged -= Instance_PropertyChanged;
            ProjectEditorSettings.Instance.PropertyChanged += Instance_PropertyChanged;

            var inst = GetPropInstance();
            if (inst != null)
            {
                if (inst.ItemInstance != null)
                {
                    {
                        inst.ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
                        inst.ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a change to the WrapText editor setting to an editor that is already open.
        /// </summary>
        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WrapText")
            {
                if (textEditor != null)
                {
                    textEditor.WordWrap = ProjectEditorSettings.Instance.WrapText;
                }
            }
        }

        /// <summary>
        /// Commits any edit transaction still open, so text typed just before the control leaves
        /// the tree is not left in an uncommitted group.
        /// </summary>
        private void CodeEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            CloseEditTransaction();
        }

        /// <summary>
        /// Moves every subscription from the old VisualInstance to the new one: item property
        /// changes, ItemInstance replacement and visual element creation, with the last skipped for
        /// disposed instances. The document is then reloaded from the new source.
        /// </summary>
        private void CodeEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var inst = e.OldValue as VisualInstance;
            if (inst != null)
            {
                if (inst.ItemInstance != null)
                {
                    inst.ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
                }
                inst.InstanceChanged -= Inst_InstanceChanged;
                if (!inst.Disposed)
                {
                    inst.VisualCreator.VisualElementCreated -= VisualCreator_VisualElementCreated;
                }
            }
            var newinst = DataContext as VisualInstance;
            if (newinst != null)
            {
                if (newinst.ItemInstance != null)
                {
                    newinst.ItemInstance.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
                }
                newinst.InstanceChanged += Inst_InstanceChanged;
                if (!newinst.Disposed)
                {
                    newinst.VisualCreator.VisualElementCreated += VisualCreator_VisualElementCreated;
                }
            }

            UpdDocTextOnStart();
        }

        /// <summary>
        /// When the instance's visual element is recreated, the scale binding is attached again
        /// using the new element's instance.
        /// </summary>
        private void VisualCreator_VisualElementCreated(VisualInstance inst, VisualEventArgs args)
        {
            var oldelem = args.OldValue as FrameworkElement;
            if (oldelem != null)
            {
                DetachScaleBinding(oldelem.DataContext as VisualInstance);
            }
            var newelem = args.NewValue as FrameworkElement;
            if (newelem != null)
            {
                AttachScaleBinding(newelem.DataContext as VisualInstance);
            }
        }

        /// <summary>
        /// The VisualInstance kept its place but got a different ItemInstance, so the property
        /// subscription moves to it and, in Property mode, the text is reread from it.
        /// </summary>
        private void Inst_InstanceChanged(InstanceBase sender, NotifyItemInstanceChangedEventArgs e)
        {
            var oldItemInt = e.OldValue;
            if (oldItemInt != null)
            {
                oldItemInt.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
            }
            var newItemInt = e.NewValue;
            if (newItemInt != null)
            {
                newItemInt.ItemPropertyChanged += ItemInstance_ItemPropertyChanged;
            }

            if (_mode == TextBindingModes.Property)
            {
                UpdateTextFromProperty();
            }
        }

        /// <summary>
        /// Events are queued under a lock and drained by OnItemPropChanged. An event added while a
        /// drain runs stays in the list for the next call.
        /// </summary>
        protected virtual void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            lock (ipclock)
            {
                cachedarglist.Add(e);
            }
            OnItemPropChanged();
        }

        /// <summary>
        /// Reads the property named by _text as a string. An empty name, a missing instance or a
        /// null value all give an empty document. internalChange keeps Document_Changed from
        /// writing the value straight back; textEditor must already exist.
        /// </summary>
        private void UpdateTextFromProperty()
        {
            string newtext = "";

            var inst = GetPropInstance();
            if (!string.IsNullOrEmpty(_text) && inst != null && inst.ItemInstance != null)
            {
                newtext = inst.ItemInstance.GetPropertyValue<string>(_text);
            }

            if (newtext == null)
            {
                newtext = "";
            }

            internalChange = true;
            textEditor.Document.Text = newtext;
            internalChange = false;
        }

        /// <summary>
        /// Guards cachedarglist, which ItemInstance_ItemPropertyChanged fills and OnItemPropChanged
        /// drains.
        /// </summary>
        readonly object ipclock = new object();
        readonly List<NotifyItemPropertyChangedEventEventArgs> cachedarglist = new List<NotifyItemPropertyChangedEventEventArgs>();
        /// <summary>
        /// Takes a snapshot of the queue and clears it under the lock, then handles the args
        /// outside it. Only changes to the property whose type name equals _text in Property mode
        /// are applied: a non-null value is shown through ToString, and a null one makes the text
        /// reread from the instance. If the property write in Document_Changed raises this event
        /// synchronously, internalChange is still true and the echo is ignored.
        /// </summary>
        private void OnItemPropChanged()
        {
            NotifyItemPropertyChangedEventEventArgs[] args;
            lock (ipclock)
            {
                args = cachedarglist.ToArray();
                cachedarglist.Clear();
            }

            foreach (var arg in args)
            {
                if (arg.PropertyType != null && _mode == TextBindingModes.Property && arg.PropertyType.TypeName == _text &&
                    textEditor != null && !internalChange)
                {
                    if (arg.NewValue != null)
                    {
                        var newText = arg.NewValue.ToString();

                        internalChange = true;
                        textEditor.Document.Text = newText;
                        internalChange = false;
                    }
                    else
                    {
                        UpdateTextFromProperty();
                    }
                }
            }
        }
        /// <summary>
        /// Called from both DataContextChanged and OnApplyTemplate because either can come first;
        /// it does nothing until textEditor exists. In Binding mode, an empty _text leaves the
        /// document untouched.
        /// </summary>
        private void UpdDocTextOnStart()
        {
            if (textEditor != null)
            {
                UpdateManager();
                if (_mode == TextBindingModes.Property)
                {
                    UpdateTextFromProperty();
                }
                else
                {
                    if (!string.IsNullOrEmpty(_text))
                    {
                        textEditor.Document.Text = _text;
                    }
                }
            }
        }

        /// <summary>
        /// The initial folding setup and text load happen before Document_Changed is subscribed, so
        /// loading the document does not create an undo transaction. The search handler is nested
        /// into the default input handler so its key bindings work inside the text area.
        /// </summary>
        public override void OnApplyTemplate()
        {
            textEditor = GetTemplateChild("PART_EDITOR") as TextEditor;
            if (textEditor != null)
            {
                UpdateManager();

                UpdDocTextOnStart();
                textEditor.TextArea.TextEntering += textEditor_TextArea_TextEntering;
                textEditor.TextArea.TextEntered += textEditor_TextArea_TextEntered;
                textEditor.Document.Changed += Document_Changed;

                SearchPanel = new SearchInputHandler(textEditor.TextArea);

                textEditor.TextArea.DefaultInputHandler.NestedInputHandlers.Add(SearchPanel);

                textEditor.WordWrap = ProjectEditorSettings.Instance.WrapText;

                AttachScaleBinding(GetPropInstance());
                textEditor.TextArea.Caret.PositionChanged += Caret_PositionChanged;
            }
        }

        private void DetachScaleBinding(VisualInstance inst)
        {
        }

        /// <summary>
        /// Binds both ScaleX and ScaleY to the indexed path Services[ScaleService].Scale on the
        /// instance's Parent, so the text area zooms together with its parent. A LayoutTransform is
        /// used so layout and scrolling account for the scaled size, and any earlier transform on
        /// the text area is replaced.
        /// </summary>
        private void AttachScaleBinding(VisualInstance inst)
        {
            if (UseScale && textEditor != null)
            {
                Binding b = new Binding("Services[ScaleService].Scale");
                b.Source = inst?.Parent;

                ScaleTransform st = new ScaleTransform();
                BindingOperations.SetBinding(st, ScaleTransform.ScaleXProperty, b);
                BindingOperations.SetBinding(st, ScaleTransform.ScaleYProperty, b);

                textEditor.TextArea.LayoutTransform = st;
            }
        }

        /// <summary>
        /// Reports the caret as Point(Column, Line) to the parent's ItemSelectionService. Both
        /// values are 1-based in AvalonEdit, so the first character of the document gives (1, 1).
        /// Exceptions are logged and not rethrown, so caret movement goes on.
        /// </summary>
        private void Caret_PositionChanged(object sender, EventArgs e)
        {
            try
            {
                var vi = DataContext as VisualInstance;
                if (vi != null)
                {
                    var iservice = vi.Parent?.GetService<ItemSelectionService>();
                    if (iservice != null)
                    {
                        var caretPos = textEditor.TextArea.Caret.Position;
                        iservice.MousePosition = new Point(caretPos.Column, caretPos.Line);
                    }
                }
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(false, exception);
            }
        }

        private void LazyChangeCaret()
        {
        }

        /// <summary>
        /// Outer transaction that groups a burst of edits. The first change opens it and schedules
        /// a deferred CloseEditTransaction; Unloaded also closes it.
        /// </summary>
        Transaction EditTextTransaction;
        /// <summary>
        /// Commits, disposes and clears the transaction so the next edit opens a fresh one; calling
        /// it with none open does nothing.
        /// </summary>
        void CloseEditTransaction()
        {
            if (EditTextTransaction != null)
            {
                EditTextTransaction.Commit();
                EditTextTransaction.Dispose();
                EditTextTransaction = null;
            }
        }

        /// <summary>
        /// The instance whose ItemInstance supplies and receives the text; overrides can point the
        /// editor at another instance than the DataContext.
        /// </summary>
        protected virtual VisualInstance GetPropInstance()
        {
            return DataContext as VisualInstance;
        }
        /// <summary>
        /// Main write-back path. Changes made by the editor itself are ignored, and internalChange
        /// is held for the whole handler so writes it causes are ignored too. Nothing is recorded
        /// while the ActionManager is executing an action, which keeps undo or redo that replays
        /// text into the document from recording itself again.
        /// </summary>
        private void Document_Changed(object sender, DocumentChangeEventArgs e)
        {
            if (internalChange)
            {
                return;
            }
            internalChange = true;
            {
                IUIService uiservice = SystemServices.Instance.GetService<IUIService>();
                if (uiservice != null)
                {
                    uiservice.LazyInvoke(foldingUpdateTimer_Tick);
                }

                var vi = GetPropInstance();
                ActionManager manager = vi?.ItemInstance?.ActionManager;
                if (manager != null && !manager.ActionIsExecuting)
                {
                    // Only the first change of a burst opens the outer transaction and schedules
                    // its close; later changes until then reuse it.
                    if (EditTextTransaction == null)
                    {
                        EditTextTransaction = manager.CreateTransaction("Редактирование текста");
                        if (uiservice != null)
                        {
                            uiservice.LazyInvoke(CloseEditTransaction, 1000, true);
                        }
                    }
                    var args = new TextEditActionArgs(e.Offset, e.RemovedText.Text, e.InsertedText.Text);

                    var insertedText = args.InsertedText;
                    var removedText = args.RemovedText;

                    // Long fragments are cut for the undo description. For example, a pasted
                    // 25-character string keeps its first 20 characters followed by "...".
                    if (insertedText.Length > 20)
                    {
                        insertedText = insertedText.Substring(0, 20) + "...";
                    }
                    if (removedText.Length > 20)
                    {
                        removedText = removedText.Substring(0, 20) + "...";
                    }

                    // A lone space or CRLF would be invisible in the description, so they are
                    // replaced with localized resource labels.
                    if (insertedText == " ")
                    {
                        insertedText = Properties.Resources.CodeEditor_Document_Changed_пробел;
                    }

                    if (insertedText == "\r\n")
                    {
                        insertedText = Properties.Resources.CodeEditor_Document_Changed_новая_строка;
                    }

                    if (removedText == " ")
                    {
                        removedText = Properties.Resources.CodeEditor_Document_Changed_пробел;
                    }

                    if (removedText == "\r\n")
                    {
                        removedText = Properties.Resources.CodeEditor_Document_Changed_новая_строка;
                    }

                    string message = "";
                    // Text inserted with nothing removed is an insertion, and text both inserted
                    // and removed is a replacement (formatted as inserted, then removed). Empty
                    // inserted text means a deletion.
                    if (!string.IsNullOrEmpty(args.InsertedText))
                    {
                        if (string.IsNullOrEmpty(args.RemovedText))
                        {
                            message = string.Format(Properties.Resources.CodeEditor_Document_Changed_Вставка___0_, insertedText);
                        }
                        else
                        {
                            message = string.Format(Properties.Resources.CodeEditor_Document_Changed_Замена___0__на__1_, insertedText, removedText);
                        }
                    }
                    else
                    {
                        message = string.Format(Properties.Resources.CodeEditor_Document_Changed_Удаление___0_, removedText);
                    }

                    // Each document change gets its own named transaction inside the outer
                    // EditTextTransaction.
                    using(Transaction trans = manager.CreateTransaction(message))
                    {
                        var text = textEditor.Document.Text;

                        // The whole document text is stored, not the delta. A missing or
                        // NonSerialized property is set directly; otherwise SetValue receives a
                        // TextEditAction holding the offset, removed and inserted text. In Binding
                        // mode nothing is written, and the transaction only commits.
                        if (_mode == TextBindingModes.Property && !string.IsNullOrEmpty(_text))
                        {
                            var prop= vi.ItemInstance.FindProperty(_text, true);
                            if (prop == null || prop.PropertyType.NonSerialized)
                            {
                                vi.ItemInstance.SetProperty(_text, text);
                            }
                            else
                            {
                                prop.SetValue(text, new TextEditAction(args, prop, text), true, false);
                            }
                        }
                        if (uiservice != null)
                        {
                            // Requests keyboard focus back to the editor through a deferred call
                            // queued on the UI service.
                            uiservice.LazyInvoke(() =>
                            {
                                textEditor.Focus();
                            }, 200, false);
                        }
                        trans.Commit();
                    }
                }
            }
            internalChange = false;
        }

        /// <summary>
        /// foldingStrategy is only set by UpdateFormatting. With a strategy, a FoldingManager is
        /// installed once and a fold update is queued; without one, any installed manager is
        /// removed.
        /// </summary>
        protected void UpdateManager()
        {
            if (foldingStrategy != null)
            {
                if (foldingManager == null)
                {
                    foldingManager = FoldingManager.Install(textEditor.TextArea);
                }

                IUIService service = SystemServices.Instance.GetService<IUIService>();
                if (service != null)
                {
                    service.LazyInvoke(foldingUpdateTimer_Tick);
                    return;
                }
            }
            else if (foldingManager != null)
            {
                FoldingManager.Uninstall(foldingManager);
                foldingManager = null;
            }
        }

        /// <summary>
        /// Returns the word just before the caret: the line text up to the caret, cut after the
        /// last separator. For example, on the line "x = foo(ba" with the caret at column 11, the
        /// text is "x = foo(ba"; the last separator '(' is at index 7, so the result is "ba".
        /// Column is 1-based, so a caret at column 1 gives an empty string, and a line with no
        /// separator returns everything before the caret.
        /// </summary>
        protected string GetPrevText()
        {
            TextViewPosition offset = textEditor.TextArea.Caret.Position;
            DocumentLine line_ = textEditor.TextArea.Document.GetLineByNumber(offset.Line);
            string text = textEditor.TextArea.Document.GetText(line_.Offset, offset.Column - 1);

            int startPos = 0;

            for (int a = text.Length - 1; a >= 0; a--)
            {
                if (IntelSeparator.Contains(text[a]))
                {
                    startPos = a + 1;
                    break;
                }
            }
            int l = text.Length - startPos;
            if (l < 0)
            {
                l = 0;
            }

            string substring = text.Substring(startPos, l);

            return substring;
        }

        /// <summary>
        /// Hook for a member-list window after '.' or Ctrl+Space. Returning true tells the
        /// Ctrl+Space handler a window was shown, so the general list is skipped.
        /// </summary>
        public virtual bool ShowDotWindow()
        {
            return false;
        }

        /// <summary>
        /// Read-only editors never show completion. Unless alwaysShow is set, the word before the
        /// caret must be non-empty, must not end in '.', and must be at least IntellisenseLength
        /// characters long. With IntellisenseLength 3, "ab" is refused and "abc" passes.
        /// </summary>
        protected bool NeedToShowIntellisence(out string substr, bool alwaysShow = false)
        {
            if (Readonly)
            {
                substr = "";
                return false;
            }
            substr = GetPrevText();

            if (!alwaysShow)
            {
                {
                    if (substr.Length == 0)
                    {
                        return false;
                    }

                    if (substr.LastOrDefault() == '.')
                    {
                        return false;
                    }

                    if (substr.Length < ProjectEditorSettings.Instance.IntellisenseLength)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the lexeme cache synchronously if it has never been filled. StartOffset is the
        /// caret offset minus the prefix length, so choosing an item replaces the typed prefix:
        /// with the caret at offset 50 and prefix "ba", it is 48. If the list has no groups, the
        /// method returns before the window is shown.
        /// </summary>
        public async void ShowLexWindow(bool alwaysShow = false)
        {
            string substr;
            if (!NeedToShowIntellisence(out substr, alwaysShow))
            {
                return;
            }
            if (_lexemList == null)
            {
                UpdateLexList();
            }

            var _lexemList_ = _lexemList;
            if (_lexemList_ == null || _lexemList_.Count == 0)
            {
                return;
            }

            int length = 0;
            if (!string.IsNullOrEmpty(substr))
            {
                length = substr.Length;
            }

            if (completionWindow == null)
            {
                completionWindow = new CompletionWindow(textEditor.TextArea);
            }

            IList<ICompletionGroup> data = completionWindow.CompletionList.CompletionGroup;
            completionWindow.StartOffset = textEditor.TextArea.Caret.Offset - length;
            foreach (ICompletionGroup item in _lexemList_)
            {
                data.Add(item);
            }

            if (!string.IsNullOrEmpty(substr))
            {
                completionWindow.CompletionList.SelectItem(substr);
            }
            else
            {
                completionWindow.CompletionList.SelectItem("");
            }

            // Если ни один вариант не подошел, то окно не нужно
            if (data.Count == 0)
            {
                return;
            }

            // The handler clears the field on close, so the next letter or Ctrl+Space can create a
            // new window.
            completionWindow.Closed += delegate { completionWindow = null; };
            await completionWindow.LoadWait();
        }

        /// <summary>
        /// The base class has no lexemes, so ShowLexWindow returns before creating a window.
        /// </summary>
        protected virtual List<ICompletionGroup> GetLexemList()
        {
            return new List<ICompletionGroup>();
        }

        protected virtual ItemInstance FindNode(string s)
        {
            return null;
        }


        /// <summary>
        /// Cached completion groups. A letter queues a lazy refresh, but ShowLexWindow uses
        /// whatever is cached at that moment, so a refresh only affects later windows.
        /// </summary>
        private List<ICompletionGroup> _lexemList;
        /// <summary>
        /// Uses the project's UI service; without an instance or service, the cache is not
        /// refreshed.
        /// </summary>
        private void UpdateLexListLazy()
        {
            var vi = GetPropInstance();
            var uiservice = vi?.ProjectInstance.GetService<IUIService>();
            uiservice?.LazyInvoke(UpdateLexList);
        }

        private void UpdateLexList()
        {
            if (_lexemList == null)
            {
                _lexemList = new List<ICompletionGroup>();
            }

            _lexemList = GetLexemList();
        }

        /// <summary>
        /// A '.' goes to ShowDotWindow, and any other input is judged by its first character.
        /// Clearing AvalonEdit's own undo stack afterwards leaves undo entirely to the
        /// ActionManager path used by Ctrl+Z in OnPreviewKeyDown.
        /// </summary>
        private void textEditor_TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            if (!ProjectEditorSettings.Instance.IsIntellisenseEnabled)
            {
                return;
            }

            if (e.Text == ".")
            {
                ShowDotWindow();
            }
            else if (e.Text != "")
            {
                ShowCompletionOnLetter(e.Text.First());
            }

            textEditor.Document.UndoStack.ClearAll();
        }

        /// <summary>
        /// Only letters start completion, and only when no window is already open.
        /// </summary>
        protected virtual void ShowCompletionOnLetter(char c)
        {
            if (char.IsLetter(c))
                if (completionWindow == null)
                {
                    UpdateLexListLazy();
                    ShowLexWindow();
                }
        }

        /// <summary>
        /// Read-only editors drop all text input here as well as in the key filter, which covers
        /// text that arrives without a matching key press. Ctrl+Space is marked handled so no space
        /// is inserted.
        /// </summary>
        private void textEditor_TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            if (Readonly)
            {
                e.Handled = true;
                return;
            }

            if (e.Text == " " && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                var dotWindowShown = ShowDotWindow();
                if (!dotWindowShown)
                {
                    ShowLexWindow(true);
                }
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Chooses folding and indentation from the current SyntaxHighlighting. Any highlighting
        /// gets brace folding; "ST", "C#", "C++", "PHP" and "Java" get C#-style indentation, while
        /// everything else, XML included, gets the default. Folds are recomputed at once.
        /// </summary>
        protected void UpdateFormatting()
        {
            if (textEditor.SyntaxHighlighting == null)
            {
                foldingStrategy = null;
            }
            else
            {
                foldingStrategy = new BraceFoldingStrategy();
                switch (textEditor.SyntaxHighlighting.Name)
                {
                    case "XML":
                        textEditor.TextArea.IndentationStrategy = new DefaultIndentationStrategy();
                        break;
                    case "ST":
                    case "C#":
                    case "C++":
                    case "PHP":
                    case "Java":
                        textEditor.TextArea.IndentationStrategy = new CSharpIndentationStrategy(textEditor.Options);
                        break;
                    default:
                        textEditor.TextArea.IndentationStrategy = new DefaultIndentationStrategy();
                        break;
                }
            }
            // then update foldings:

            if (foldingStrategy != null)
            {
                if (foldingManager == null)
                    foldingManager = FoldingManager.Install(textEditor.TextArea);
                foldingStrategy.UpdateFoldings(foldingManager, textEditor.Document);
            }
            else
            {
                if (foldingManager != null)
                {
                    FoldingManager.Uninstall(foldingManager);
                    foldingManager = null;
                }
            }
        }


        /// <summary>
        /// Queued through LazyInvoke after changes. Whenever a strategy is set, UpdateManager or
        /// UpdateFormatting has already installed foldingManager.
        /// </summary>
        private void foldingUpdateTimer_Tick()
        {
            if (foldingStrategy != null)
            {
                foldingStrategy.UpdateFoldings(foldingManager, textEditor.Document);
            }
        }

        /// <summary>
        /// Detaches folding, settings, item and editor subscriptions and drops cached completion
        /// data. Any open edit transaction is closed by Unloaded, not here.
        /// </summary>
        public virtual void Dispose()
        {
            if (foldingManager != null)
            {
                FoldingManager.Uninstall(foldingManager);
                foldingManager = null;
            }

            foldingStrategy = null;

            ProjectEditorSettings.Instance.PropertyChanged -= Instance_PropertyChanged;

            var inst = GetPropInstance();
            if (inst?.ItemInstance != null)
            {
                inst.ItemInstance.ItemPropertyChanged -= ItemInstance_ItemPropertyChanged;
                inst.InstanceChanged -= Inst_InstanceChanged;
            }

            DataContextChanged -= CodeEditor_DataContextChanged;
            Unloaded -= CodeEditor_Unloaded;
            Loaded -= CodeEditor_Loaded;

            if (textEditor != null)
            {
                textEditor.TextArea.TextEntering -= textEditor_TextArea_TextEntering;
                textEditor.TextArea.TextEntered -= textEditor_TextArea_TextEntered;
                textEditor.TextArea.Caret.PositionChanged -= Caret_PositionChanged;
                textEditor.Document.Changed -= Document_Changed;
            }

            completionWindow = null;

            _lexemList = null;
        }

    }
}
