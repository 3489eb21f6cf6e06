/*
 * Edits one pin's archive settings in a WinForms control, where each setting is an inheritable
 * value that has an own value and a parent or template value. Init fills the template list, loads
 * values from the pin's properties and the archive settings, binds each control to a property by
 * name, pushes the values into the controls and only then sets _initialized, so change events
 * raised during loading are ignored. ApplyChanges pulls control values back into the inheritable
 * objects and writes them into the pin's properties. Changing the template or restoring defaults
 * saves first, then reloads the template parameters, so the controls show the template's values.
 */
using System;
using System.Windows.Forms;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Data.Persistence;
using AlvaVio.Library;
using AlvaVio.Library.Inheritable;
using SelbeLia.Hlp;
using SelbeLia.Common;
using SelbeLiaLib;

namespace SelbeLia.Archive.UI.Controls
{
    public partial class PinArchiveParams : UserControl
    {
        /// <summary>
        /// Holds the template-dependent parameters; GetPinParamTypeByID fills this instance, and
        /// the Deadband, WriteByChange, WriteByTime, WritePrePeriodValue and PeriodForceWrite
        /// properties return its members directly.
        /// </summary>
        readonly ArchiveParamTypeRedefinitions _archiveParamDefs = new ArchiveParamTypeRedefinitions();
        Inheritable<bool> _arhiving = new Inheritable<bool>();
        readonly InheritableBindings _bindings;
        /// <summary>
        /// Raised by OnChange for every control change once _initialized is set, before the UI
        /// visibility is refreshed.
        /// </summary>
        public EventHandler Changed; // триггерится при любом изменении
        /// <summary>
        /// Null until the first LoadValues, which takes the object from the settings; later loads
        /// copy into that same instance.
        /// </summary>
        Inheritable<int> _archiveTypeId;
        DataArchiveSystemSettings _settings;
        /// <summary>
        /// False during loading and restoring, so OnChange and the template handler ignore events
        /// fired by the bindings.
        /// </summary>
        bool _initialized;
        ITreePinHlp _pin;

        public PinArchiveParams()
        {
            _bindings = new InheritableBindings(this);
            InitializeComponent();
        }

        public Inheritable<bool> Arhiving
        {
            get { return _arhiving; }
        }

        public Inheritable<int> ArchiveTypeId
        {
            get { return _archiveTypeId; }
        }

        public Inheritable<double> Deadband
        {
            get { return _archiveParamDefs.Deadband; }
        }

        public Inheritable<bool> WriteByChange
        {
            get { return _archiveParamDefs.WriteByChange; }
        }

        public Inheritable<bool> WriteByTime
        {
            get { return _archiveParamDefs.WriteByTime; }
        }

        public Inheritable<bool> WritePrePeriodValue
        {
            get { return _archiveParamDefs.WritePrePeriodValue; }
        }

        public Inheritable<int> PeriodForceWrite
        {
            get { return _archiveParamDefs.PeriodForceWrite; }
        }

        /// <summary>
        /// The text box shows a TimeSpan string while the value is kept as whole milliseconds, e.g.
        /// "00:00:05" gives 5000. Text that TimeSpan.Parse cannot read throws FormatException.
        /// </summary>
        static object PeriodGetValueDelegate(Control control)
        {
            return (int) TimeSpan.Parse(((TextBox) control).Text).TotalMilliseconds;
        }

        /// <summary>
        /// Reverse of the getter: 5000 milliseconds is shown as "00:00:05".
        /// </summary>
        static void PeriodSetValueDelegate(Control control, object value)
        {
            ((TextBox) control).Text = TimeSpan.FromMilliseconds(value.Convert<int>()).ToString();
        }

        /// <summary>
        /// Returns null when no template is selected, otherwise the boxed Id of the selected
        /// template.
        /// </summary>
        static object ArchiveTypeGetValueDelegate(Control control)
        {
            var c = (ComboBox) control;
            if (c.SelectedItem == null) return null;
            var type = (ArchiveParamType) c.SelectedItem;
            return type.Id;
        }

        /// <summary>
        /// Selects the first template whose Id equals the value; if none matches, the current
        /// selection stays as it is.
        /// </summary>
        static void ArchiveTypeSetValueDelegate(Control control, object value)
        {
            var c = (ComboBox) control;
            foreach (ArchiveParamType t in c.Items)
            {
                if ((int) value == t.Id)
                {
                    c.SelectedItem = t;
                    break;
                }
            }
        }

        public void Init(ITreePinHlp pin, bool inRuntime)
        {
            _pin = pin;

            _settings = DataArchiveSystemSettings.FromProject(_pin.Project);

            // The list must be filled before the values are read into the controls, otherwise the
            // template setter finds no item to select.
            foreach (ArchiveParamType type in _settings.ParamTypes.Values)
            {
                comboBoxType.Items.Add(type);
            }

            LoadValues();

            _bindings.AddBinding(checkBox1, "Checked", "Arhiving");
            _bindings.AddWithCustomBinding(comboBoxType, "SelectedIndexChanged", "ArchiveTypeId",
                ArchiveTypeSetValueDelegate, ArchiveTypeGetValueDelegate);
            _bindings.AddBinding(checkBoxWriteByChange, "Checked", "WriteByChange");
            _bindings.AddBinding(textBoxDeadband, "Text", "Deadband");
            _bindings.AddBinding(checkBoxWritePrePeriodValue, "Checked", "WritePrePeriodValue");
            _bindings.AddBinding(checkBoxWriteByTime, "Checked", "WriteByTime");
            _bindings.AddWithCustomBinding(textBoxPeriod, "TextChanged", "PeriodForceWrite", PeriodSetValueDelegate,
                PeriodGetValueDelegate);

            // Pushes values into the controls; the change events this fires are ignored because
            // _initialized is still false.
            _bindings.ReadValues();
            _initialized = true;

            UpdateUI();
            // In runtime every editing control is disabled or read-only and the restore button is
            // hidden.
            if (inRuntime)
            {
                comboBoxType.Enabled = false;
                textBoxDeadband.ReadOnly = true;
                textBoxPeriod.ReadOnly = true;
                checkBoxWriteByChange.Enabled = false;
                checkBoxWritePrePeriodValue.Enabled = false;
                checkBoxWriteByTime.Enabled = false;
                propertyGridStat.Enabled = false;
                buttonRestore.Visible = false;
                checkBox1.Enabled = false;
            }
        }

        void LoadValues()
        {
            _pin.Properties.GetInheritableProperty(CatID.General, (int)PropID.General.WriteArchive, Arhiving);

            // The mask has one bit per object type and defaults to 0xFFFF. For an object type with
            // numeric value 3, the code tests bit 1 << 3 = 8; if that bit is clear, the inherited
            // archiving value is forced to false.
            var propertyAffinity = _pin.Properties.GetProperty<uint>(CatID.Archive, (int)PropID.Archives.ArchiveObjectTypesMask, true, 0xFFFFu);
            if (((1 << (int) _pin.ObjectType) & propertyAffinity) == 0)
                Arhiving.ParentValue = false;

            var id = _settings.GetPinParamTypeID(_pin);
            if (_archiveTypeId == null)
                _archiveTypeId = id;
            else
                _archiveTypeId.CopyFrom(id);

            // Fills _archiveParamDefs with the parameters of the chosen template for this pin.
            _settings.GetPinParamTypeByID(_archiveTypeId.Value, _pin, _archiveParamDefs);
        }

        public void ApplyChanges()
        {
            // Control values must be written into the inheritable objects first, otherwise stale
            // values would be stored in the pin.
            _bindings.WriteValues();

            _pin.Properties.SetInheritableProperty(CatID.General, (int)PropID.General.WriteArchive, Arhiving);
            _pin.Properties.SetInheritableProperty(CatID.Archive, (int)PropID.Archives.ArchiveTypeId, ArchiveTypeId);
            _pin.Properties.SetInheritableProperty(CatID.Archive, (int)PropID.Archives.ArchiveWriteByChange, WriteByChange);
            _pin.Properties.SetInheritableProperty(CatID.Archive, (int)PropID.Archives.ArchiveDeadband, Deadband);
            _pin.Properties.SetInheritableProperty(CatID.Archive, (int)PropID.Archives.ArchiveWritePrePeriodValue,
                WritePrePeriodValue);
            _pin.Properties.SetInheritableProperty(CatID.Archive, (int)PropID.Archives.ArchiveWriteByTime, WriteByTime);
            _pin.Properties.SetInheritableProperty(CatID.Archive, (int)PropID.Archives.ArchivePeriodForceWrite, PeriodForceWrite);
        }

        /// <summary>
        /// Restoring runs with _initialized off so the bindings' events do not fire Changed. The
        /// defaults are then saved and reloaded so template values replace them. A failure is only
        /// traced; _initialized is set back and one Changed is raised either way.
        /// </summary>
        void buttonRestore_Click(object sender, EventArgs e)
        {
            try
            {
                _initialized = false;
                _bindings.RestoreDefaults();
                // для того, чтобы параметры шаблона подтянулись
                ApplyChanges();
                LoadValues();
                _bindings.ReadValues();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
            _initialized = true;
            OnChange(this, EventArgs.Empty);
        }

        void OnChange(object sender, EventArgs e)
        {
            if (!_initialized)
                return;
            if (Changed != null)
                Changed(sender, e);
            UpdateUI();
        }

        void UpdateUI()
        {
            labelPeriod.Visible = labelPeriod2.Visible = textBoxPeriod.Visible = checkBoxWriteByTime.Checked;
            labelDeadband.Visible = textBoxDeadband.Visible = checkBoxWriteByChange.Checked;
            checkBoxWritePrePeriodValue.Visible = checkBoxWriteByChange.Visible;
            // The source box appears only when the archive checkbox is unchecked and a source pin
            // exists.
            groupBoxSource.Visible = !checkBox1.Checked && GetArchiveSource() != null;
            if (groupBoxSource.Visible)
                textBoxSource.Text = GetArchiveSource().DisplayName;
        }

        ITreePinHlp GetArchiveSource()
        {
            // Function-block pins always look for a potential archive source; other pins look only
            // when their archiving value is false.
            if (_pin.ObjectType == EObjectType.otFBPin || !Arhiving.Value)
            {
                var potentialSource = _pin.PotentialArchiveSource;
                if (potentialSource != null)
                    return (ITreePinHlp) potentialSource.ArchiveHandle.HostItem;
            }
            return null;
        }

        /// <summary>
        /// Saves the current state, including the new template ID, then reloads that template's
        /// parameters into the controls before raising one change.
        /// </summary>
        void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_initialized)
                return;
            ApplyChanges();
            _settings.GetPinParamTypeByID(_archiveTypeId.Value, _pin, _archiveParamDefs);
            _bindings.ReadValues();
            OnChange(this, EventArgs.Empty);
        }
    }
}
