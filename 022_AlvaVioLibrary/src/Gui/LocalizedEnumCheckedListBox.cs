/*
 * Shows each member of an enum type that carries MyDisplayNameAttribute as a checkable item, and
 * keeps the checked set in two matching forms: LocalizedEnumStruct items and raw values. Setting
 * EnumType rebuilds the item list through UpdateEnum and then redraws through UpdateVisuals.
 * Setting Selection or Values derives the other form and redraws. When the user checks or unchecks
 * an item, the handler rebuilds the selection from the list box, stores it through Selection and
 * raises SelectionUpdated. The control writes and restores its own non-control fields by
 * reflection through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Serialization;
using System.Drawing;
using System.ComponentModel;

namespace AlvaVio.Library.Gui
{
    [Serializable]
    public partial class LocalizedEnumCheckedListBox : UserControl, ISerializable
    {
        /// <summary>
        /// Checked items; read them through Selection, which turns null into an empty array.
        /// </summary>
        private LocalizedEnumStruct[] _selection;
        /// <summary>
        /// Displayable members of _enumType, filled by UpdateEnum; the LocalizedEnum property hands
        /// out array copies of it.
        /// </summary>
        private List<LocalizedEnumStruct> _localizedEnum;
        /// <summary>
        /// Raw values matching _selection; the Selection and Values setters each recompute the
        /// other field so the two stay in step. Values returns this field as is, so it is null
        /// until one of those setters runs.
        /// </summary>
        private object[] _values;
        private Type _enumType;
        /// <summary>
        /// True while UpdateVisuals refills and checks the list box, so the ItemCheck events that
        /// SetItemChecked raises are ignored instead of being fed back into Selection.
        /// </summary>
        private bool _suspend;

        //Локальный делегат
        public delegate void SelectionUpdatedEventHandler(object sender, LocalizedEnumMultiplySelectionEventArgs e);

        //Проперти события
        [NonSerialized]
        object SelectionEvent = new object();

        //Список обработчиков событий
        [NonSerialized]
        protected new EventHandlerList Events = new EventHandlerList();

        //Непосредственнео событие
        public event SelectionUpdatedEventHandler SelectionUpdated
        {
            // Events hides the inherited Events property with a new list of its own, so handlers
            // added here are read only through OnLocalizedEnumSelectionUpdatedEvent. The list and
            // its key object are created here if they are null.
            add
            {
                if (Events == null) Events = new EventHandlerList();
                if (SelectionEvent == null) SelectionEvent = new object();
                Events.AddHandler(SelectionEvent, value);
            }
            remove
            {
                Events.RemoveHandler(SelectionEvent, value);
            }
        }


        //Возбудитель события LocalizedEnumSelectionEvent
        public virtual void OnLocalizedEnumSelectionUpdatedEvent(LocalizedEnumMultiplySelectionEventArgs e)
        {
            if (Events == null) Events = new EventHandlerList();
            if (SelectionEvent == null) SelectionEvent = new object();
            // The list is keyed by the SelectionEvent object; the lookup returns the combined
            // delegate of all attached handlers, or null when none are attached.
            SelectionUpdatedEventHandler localizedEnumSelectionEventHandler = (SelectionUpdatedEventHandler)Events[SelectionEvent];
            if (localizedEnumSelectionEventHandler != null)
                localizedEnumSelectionEventHandler(this, e);
        }

        /// <summary>
        /// Подсвеченные пункты
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DisplayName("Выбранные пункты")]
        public LocalizedEnumStruct[] Selection
        {
            get
            {
                // Never returns null, which lets UpdateVisuals loop over Selection before anything
                // has been selected.
                if (_selection == null) _selection = new LocalizedEnumStruct[0];
                return _selection;
            }
            set
            {
                _selection = value;
                // Derives _values from the new items before redrawing, so both forms agree once
                // the list shows the new checks.
                _values = this.EnumToValues(value);
                UpdateVisuals();
            }
        }

        /// <summary>
        /// Все пункты.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DisplayName("Все пункты")]
        public LocalizedEnumStruct[] LocalizedEnum
        {
            get
            {
                if (_localizedEnum == null) _localizedEnum = new List<LocalizedEnumStruct>();
                // Builds a new array on each call, so callers cannot change the stored list.
                return _localizedEnum.ToArray();
            }
        }

        /// <summary>
        /// Тип перечисляемых элементов.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DisplayName("Тип перечисления")]
        public Type EnumType
        {
            get
            {
                return _enumType;
            }
            set
            {
                _enumType = value;
                // UpdateEnum must run first because UpdateVisuals fills the list box from the
                // rebuilt items; the current Selection is kept and checked again by display name.
                UpdateEnum();
                UpdateVisuals();
            }
        }

        /// <summary>
        /// Выбранные значения.
        /// </summary>
        public object[] Values
        {
            get { return _values; }
            set
            {
                _values = value;
                // Maps raw values to items; a value whose member has no display attribute stays in
                // _values but gets no item in _selection.
                _selection = this.ValuesToEnum(value);
                UpdateVisuals();
            }
        }

        /// <summary>
        /// Получение массива объектов по массиву перечислений.
        /// </summary>
        public object[] EnumToValues(LocalizedEnumStruct[] values)
        {
            List<object> l = new List<object>();
            for (int i = 0; i < values.Length; i++)
            {
                l.Add(values[i].Value);
            }
            return l.ToArray();
        }

        /// <summary>
        /// Получение массива локализованных перечислений по массиву перечислений.
        /// </summary>
        /// <returns></returns>
        public LocalizedEnumStruct[] ValuesToEnum(object[] values)
        {
            List<LocalizedEnumStruct> l = new List<LocalizedEnumStruct>();

            // A null array gives an empty selection.
            if (values == null) return l.ToArray();
            for (int i = 0; i < values.Length; i++)
            {
                // Parsing the text form accepts a boxed member, its name or its numeric text, and
                // resolves each to the member whose name is then matched against the type's
                // fields.
                object o = Enum.Parse(_enumType, values[i].ToString());
                foreach (FieldInfo info in _enumType.GetFields())
                {
                    if (o.ToString() == info.Name)
                    {
                        object[] att = info.GetCustomAttributes(typeof(MyDisplayNameAttribute), true);
                        // A member without MyDisplayNameAttribute adds nothing. Otherwise the new
                        // item keeps the caller's original object as Value, not the parsed member.
                        if (att.Length == 0)
                            break;
                        MyDisplayNameAttribute displayNameAttribute = att[0] as MyDisplayNameAttribute;
                        l.Add(new LocalizedEnumStruct(values[i], displayNameAttribute.DisplayName));
                        break;
                    }
                }
            }

            return l.ToArray();

        }

        /// <summary>
        /// Обновление отображения.
        /// </summary>
        public void UpdateVisuals()
        {
            // Set before the list is touched so that Clear, AddRange and SetItemChecked do not run
            // the ItemCheck handler.
            _suspend = true;
            checkedListBoxLocalizedEnum.Items.Clear();
            // Items go in the same order as LocalizedEnum, so index i in the array is index i in
            // the list box for SetItemChecked.
            checkedListBoxLocalizedEnum.Items.AddRange(LocalizedEnum);
            for (int i = 0; i < LocalizedEnum.Length; i++)
            {
                for (int j = 0; j < Selection.Length; j++)
                {
                    // Matched by display name rather than by reference, because Selection items
                    // may be new instances built by ValuesToEnum.
                    if (LocalizedEnum[i].Name == Selection[j].Name)
                    {
                        checkedListBoxLocalizedEnum.SetItemChecked(i, true);
                        break;
                    }
                }
            }

            // Sizes the list box to its text. Width is the widest item plus 20, and height is the
            // sum of each item's height plus 4, so three items 12 high give 48.
            Graphics g = checkedListBoxLocalizedEnum.CreateGraphics();

            float maxWidth = 0f;
            float maxHeight = 0f;
            for (int i = 0; i < LocalizedEnum.Length; i++)
            {
                SizeF sizeF = g.MeasureString(LocalizedEnum[i].ToString(), checkedListBoxLocalizedEnum.Font);
                if (maxWidth < sizeF.Width)
                    maxWidth = sizeF.Width;
                maxHeight += sizeF.Height + 4;
            }
            // Convert.ToInt32 rounds to the nearest whole number: a widest item of 87.6 gives 88 +
            // 20 = 108.
            checkedListBoxLocalizedEnum.Width = Convert.ToInt32(maxWidth) + 20;
            checkedListBoxLocalizedEnum.Height = Convert.ToInt32(maxHeight);

            _suspend = false;
        }

        /// <summary>
        /// Обновление перечислений.
        /// </summary>
        public void UpdateEnum()
        {
            // A new list discards the members of any previous enum type; items follow the order
            // returned by GetFields.
            _localizedEnum = new List<LocalizedEnumStruct>();
            foreach (FieldInfo info in _enumType.GetFields())
            {
                object[] att = info.GetCustomAttributes(typeof(MyDisplayNameAttribute), true);
                if (att.Length == 0)
                    continue;
                MyDisplayNameAttribute displayNameAttribute = att[0] as MyDisplayNameAttribute;
                // GetValue(null) reads the static field, so Value is the boxed enum member itself.
                _localizedEnum.Add(new LocalizedEnumStruct(info.GetValue(null), displayNameAttribute.DisplayName));
            }
        }

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public LocalizedEnumCheckedListBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Конструктор, явный тип перечисления.
        /// </summary>
        /// <param name="type"></param>
        public LocalizedEnumCheckedListBox(Type type)
        {
            InitializeComponent();
            // Goes through the EnumType setter so the items are built and shown at once.
            this.EnumType = type;
        }

        private void checkedListBoxLocalizedEnum_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_suspend) return;
            List<LocalizedEnumStruct> l = new List<LocalizedEnumStruct>();
            // ItemCheck fires before the list box applies the change, so CheckedItems still holds
            // the old state and the changed item is added or removed by hand. Example: with A
            // checked, checking B reads [A] and appends B, giving [A, B].
            for (int i = 0; i < checkedListBoxLocalizedEnum.CheckedItems.Count; i++)
            {
                l.Add((LocalizedEnumStruct)checkedListBoxLocalizedEnum.CheckedItems[i]);
            }
            if (e.NewValue == CheckState.Checked)
                l.Add((LocalizedEnumStruct)checkedListBoxLocalizedEnum.Items[e.Index]);
            else
                l.Remove((LocalizedEnumStruct)checkedListBoxLocalizedEnum.Items[e.Index]);

            // The Selection setter also updates _values and rebuilds the list through
            // UpdateVisuals, with _suspend set.
            Selection = l.ToArray();

            // Handlers receive the stored Selection array itself, not a copy.
            OnLocalizedEnumSelectionUpdatedEvent(new LocalizedEnumMultiplySelectionEventArgs(this.Selection));
        }

        /// <summary>
        /// Сохранение сериализуемых полей контрола.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Entry keys are the field names, which the deserialization constructor uses to find
            // the same fields again.
            Type type = this.GetType();
            // Every field not marked NonSerialized is written, except designer controls.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // IsNotSerialized is true for fields marked NonSerialized. Control-typed fields
                // such as the list box are also skipped, and every other value is passed to info
                // as it is.
                if (!field.IsNotSerialized && !typeof(Control).IsAssignableFrom(field.FieldType))
                    info.AddValue(field.Name, field.GetValue(this));
            }
        }

        /// <summary>
        /// Конструктор десериализации.
        /// </summary>
        public LocalizedEnumCheckedListBox(SerializationInfo info, StreamingContext context)
        {
            // Runs without InitializeComponent, and child controls are not in the stream, so the
            // child list box is not present.
            Type type = this.GetType();
            // Each stored entry is written back into the field with the same name; an entry that
            // matches no field is skipped.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                FieldInfo field = type.GetField(entry.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    field.SetValue(this, entry.Value);
            }
        }

    }
}
