/*
 * Keeps each module instance's property list matched to the property types declared by its module
 * type, and carries module and pin settings into the editor pages and the binary controller
 * configuration. InitObject and OnLoadComplete both run SynchProperties, which drops instances
 * with no matching type, creates instances for new types and refreshes matched pairs. ModuleType
 * builds a ModuleHostObject around a new instance. The two property pages read settings from the
 * parent function block's instance, write them back through IPinCounterHolder or
 * IModuleScaleHolder, and then apply the change through the parent tree item. SimpleModuleConfig
 * collects a module's address, scales, pins and properties and writes them as a length-prefixed
 * binary record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FB;
using AlvaVio.Library;
using AlvaVio.Library.Collections;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Types;
using SelbeLiaLib;
using Controllers;
using Controllers.Configuration;
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using FB.TreeStruct.Properties.Comparies;
using FB.TreeStruct.Properties.Config;
using FB.TreeStruct.Properties.View;
using FB.VisualFB;
using SelbeLia.Common.PropPage;


namespace Controllers.ModuleTypes
{
    #region ModuleInstance

    [Serializable]
    public abstract class ModuleInstance : ControllerFBHostInstance
    {
        #region Коллекция свойств

        /// <summary>
        /// Untyped list whose elements are used as PropertyInstance. It stays null until
        /// SynchProperties or AddProperty creates it.
        /// </summary>
        protected ArrayList _properties;

        /// <summary>
        /// Коллекция свойств экземпляра
        /// </summary>
        public override IEnumerable<PropertyInstance> Properties
        {
            get
            {
                // Before the list exists, callers get null instead of an empty sequence, so they
                // must check for null. Cast is lazy, so a wrong element type only fails when the
                // sequence is enumerated.
                if (_properties != null)
                {
                    return _properties.Cast<PropertyInstance>();
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        public ModuleInstance(string typeID)
            : base(typeID)
        {
        }

        /// <summary>
        /// Тип элемента
        /// </summary>
        public override ItemKind Kind
        {
            get
            {
                return ItemKind.Module;
            }
        }
		
		/// <summary>
		/// Base range limits are both 0; derived modules override them to supply a real range.
		/// </summary>
		public virtual float ScaleLo
	    {
	        get
	        {
	            return 0;
	        }
	    }

	    public virtual float ScaleHi
	    {
	        get
	        {
	            return 0;
	        }
	    }
		

		#region IPersistObject Members

		/// <summary>
		/// The scale default is chosen before the properties are synchronized. An instance that
		/// does not implement IModuleScaleHolder skips straight to the synchronization.
		/// </summary>
		public override void InitObject()
		{
            if (this is IModuleScaleHolder)
            {
                IModuleScaleHolder sh = (IModuleScaleHolder)this;
                // Only an undefined scale is replaced. A null or empty Scales array leaves it as
                // ScaleNotDefined, and a scale that is already set is kept.
                if (sh.CurrentModuleScale == ModuleScale.ScaleNotDefined && sh.Scales != null && sh.Scales.Length > 0)
                    sh.CurrentModuleScale = sh.Scales[0];
            }
			SynchProperties();
		}

		public override void OnLoadComplete()
		{
			// Runs again after loading, so that stored property instances are reconciled with the
			// type's current property definitions.
			SynchProperties();
		}
		#endregion


		public ModuleType ThisModuleType
		{
			get
			{
				// Direct cast: if Type is not a ModuleType, this throws InvalidCastException.
				return (ModuleType)Type;
			}
		}

		private void SynchProperties()
		{
            if (_properties == null)
                _properties = new ArrayList();
			// A null type list is treated as empty, so every existing instance becomes unmatched
			// and is removed below.
			PropertyType[] props = ThisModuleType.Properties;
			if (props == null)
				props = new PropertyType[0];

            // The loops below treat Lefts as instances with no matching type (removed), Rights as
            // types with no instance (created), and PairBoths as matched pairs (refreshed). The
            // three comparers decide what counts as a match.
            SynchroResults res = Synchronizer.SynchronizeFast(_properties, props,
                new PropertyInstanceComparer(), new PropertyTypeComparer(), new InstanceToTypeComparer());
			foreach (PropertyInstance instance in res.Lefts)
			{
				_properties.Remove(instance);
			}
            foreach (PropertyType type in res.Rights)
            {
                // A type whose instance cannot be created is logged and skipped. That property
                // stays absent until a later synchronization succeeds.
                try
                {
                    _properties.Add(PropertyInstance.CreatePropertyInstance(type, this as IPinPropertyValueProvider));
                }
                catch (Exception exc)
                {
                    TimedTrace.WriteException(false, exc);
                }
            }
            // Runs after the removals and additions, so only the matched pairs are touched here.
            // The newly created instances are not revisited.
            UpdateProperties(res);
		}

        private void UpdateProperties(SynchroResults results)
        {
            foreach (Pair pair in results.PairBoths)
            {
                PropertyInstance instance = (PropertyInstance)pair.First;
                PropertyType type = (PropertyType)pair.Second;
                // Recreation happens when a pin instance's type no longer includes the Pin scope,
                // or a module-level instance's type no longer includes the Module scope. For
                // example, a PinPropertyInstance whose type's PropertyScope now has only the
                // Module flag is rebuilt.
                if ((instance is PinPropertyInstance &&
                    (type.PropertyScope & PropertyScope.Pin) == 0 && (type.PropertyScope & PropertyScope.Pin) == 0)
                    || (!(instance is PinPropertyInstance) && (type.PropertyScope & PropertyScope.Module) == 0))
                {
                    //изменилась область возможного размещения свойства - пересоздаем свойство
                    _properties.Remove(instance);
                    // Keeps the old object so its Value can be copied into the replacement. The
                    // replacement is appended at the end of the list, so the property's position
                    // changes.
                    PropertyInstance newInstance = instance;
                    instance = PropertyInstance.CreatePropertyInstance(type, this as IPinPropertyValueProvider);
                    _properties.Add(instance);
                    instance.Value = newInstance.Value;
                }
                else
                {
                    // Renames in place so that values survive a rename of the property type.
                    if (instance.Name != type.Name)
                        instance.Name = type.Name;

                    // Rebinds pin properties to this module, which supplies their values when it
                    // implements IPinPropertyValueProvider.
                    if (this is IPinPropertyValueProvider && instance is PinPropertyInstance)
                        ((PinPropertyInstance)instance).PinPropertyValueProvider = (IPinPropertyValueProvider)this;
                }
                // Applies to both branches, using the recreated instance where one was made.
                this.UpdateType(instance, type);
            }
        }

        /// <summary>
        /// Обновляет информацию о типе свойства - тип, описание 
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="type"></param>
        private void UpdateType(PropertyInstance instance, PropertyType type)
        {
            instance.Description = type.Description;

            // Work is done only when the type string resolves to a different runtime Type.
            // Otherwise the value and pins are left untouched.
            Type newType = TypeHlp.StringToType(type.Type);
            if (instance.PropertyType != newType)
            {
                instance.PropertyType = newType;
                try
                {
                    // The current value is converted to the new type. If conversion throws, the
                    // exception is logged and Value keeps its previous content while PropertyType
                    // already holds the new type.
                    instance.Value = ConversionUtils.Convert(instance.Value, newType);
                }
                catch (Exception exc)
                {
                    TimedTrace.WriteException(false, exc);
                }
                // Lets derived modules adjust per-pin values after a property's type change. It is
                // called only when the type actually changed.
                UpdatePinValues(instance, newType);
            }
        }

        /// <summary>
        /// Empty in the base class.
        /// </summary>
        protected virtual void UpdatePinValues(PropertyInstance instance, Type propertyNewType)
        {
        }

        /// <summary>
        /// Offers the properties page only when at least one property exists. Otherwise it returns
        /// an empty array, not null.
        /// </summary>
        public override Type[] GetPropPages()
        {
            ArrayList res = new ArrayList();

            if (_properties != null && _properties.Count > 0)
            {
                //есть свойства - покажем страницу
                res.Add(typeof(PropertiesPropPage));
            }
            return (Type[])res.ToArray(typeof(Type));
        }

        /// <summary>
        /// For the properties page, the answer is true only if some property passes
        /// IsPropertyValidForItem for the given item. Any other page type is allowed
        /// unconditionally.
        /// </summary>
        public override bool CanShowPropPage(Type propPage, ItemDef itemDef)
        {
            if (propPage == typeof(PropertiesPropPage))
            {
                if (_properties == null || _properties.Count == 0)
                {
                    return false;
                }

                foreach (PropertyInstance prop in _properties)
                {
                    if (IsPropertyValidForItem(prop, itemDef))
                    {
                        //есть подходящее свойство - покажем страницу
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces rather than duplicates. Only the first existing property that IsSame matches is
        /// removed, and the new one is appended at the end.
        /// </summary>
        public void AddProperty(PropertyInstance propertyInstance)
        {
            if (_properties == null)
            {
                _properties = new ArrayList();
            }

            // Properties cannot be null here because the list was created just above.
            PropertyInstance prop = this.Properties.FirstOrDefault(property => property.IsSame(propertyInstance));
            if (prop != null)
            {
                _properties.Remove(prop);
            }

            _properties.Add(propertyInstance);
        }
    }

    #endregion

    #region ModuleType

    public abstract class ModuleType : ItemType
    {
        public ModuleType()
            : base()
        {
        }


        /// <summary>
        /// Тип элемента
        /// </summary>
        public override ItemKind Kind
        {
            get
            {
                return ItemKind.Module;
            }
        }

        /// <summary>
        /// The created instance is cast to FBHostInstance and attached to a new ModuleHostObject.
        /// The host object is returned, not the instance.
        /// </summary>
        public override object CreateHostObject()
        {
            ModuleHostObject obj = new ModuleHostObject();
            obj.Instance = (FBHostInstance)CreateInstance();
            return obj;
        }
    }
    #endregion


    #region NumberedSimpleModuleInstance

    /// <summary>
    /// базовый класс для всех модулей с номерами(адрес(номер) 1 от 0 до 255)
    /// </summary>
    [Serializable]
    public class NumberedSimpleModuleInstance : SimpleModuleInstance, INumberedInstance
    {
        /// <summary>
        /// The setter stores any value as given. MinNumber and MaxNumber (0 and 255 by default) are
        /// exposed separately for callers that check the range.
        /// </summary>
        protected int _number;

        public NumberedSimpleModuleInstance(string typeID) : base(typeID)
        {
        }

        public int Number
        {
            get { return _number; }
            set { _number = value; }
        }

        /// <summary>
        /// Inside this class, this int property hides the ModuleType class name.
        /// </summary>
        public virtual int ModuleType
        {
            get { return 0; }
        }

        public virtual int Dimension
        {
            get { return 1; }
        }

        public virtual int MaxNumber
        {
            get { return 255; }
        }

        public virtual int MinNumber
        {
            get { return 0; }
        }

        /// <summary>
        /// Adds PinScalePropPage after the base pages unless it is already present. For example, a
        /// base result of [PropertiesPropPage] becomes [PropertiesPropPage, PinScalePropPage], and
        /// an empty base result becomes [PinScalePropPage].
        /// </summary>
        public override Type[] GetPropPages()
        {
            Type[] pp = base.GetPropPages();

            Type newPP = typeof(PinScalePropPage);
            if (Array.IndexOf(pp, newPP) == -1)
            {
                Type[] newPPs = new Type[pp.Length + 1];
                Array.Copy(pp, 0, newPPs, 0, pp.Length);
                newPPs[newPPs.Length - 1] = newPP;
                return newPPs;
            }
            return pp;
        }
        /// <summary>
        /// Runs the base insertion first, then passes the host object's tree helper to
        /// CorrectNumber. PinScalePropPage calls this again after the user edits the number.
        /// </summary>
        public override void OnInsertInProject()
        {
            base.OnInsertInProject();

            CorrectNumber(HostObject.TreeItemHlp);
        }
    }
    #endregion

    #region PinCounterPropPage

    [PropPage("Настройки", "AllPP YesRefresh")]
    [HelpTopic(30321)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("45098653-94D2-4f78-8238-4F58C0E90DFE")]
    public class PinCounterPropPage : MSPropPage
    {
        /// <summary>
        /// Both fields are filled by InitPage: the parent function block's instance and the ID of
        /// the pin this page edits.
        /// </summary>
        IPinCounterHolder _instance;
        int _idPin;

        private CheckBox checkBoxCounter;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public PinCounterPropPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #region IDisposable Members
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxCounter = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBoxCounter
            // 
            this.checkBoxCounter.Location = new System.Drawing.Point(16, 16);
            this.checkBoxCounter.Name = "checkBoxCounter";
            this.checkBoxCounter.Size = new System.Drawing.Size(192, 24);
            this.checkBoxCounter.TabIndex = 0;
            this.checkBoxCounter.Text = "Использовать как счетчик";
            this.checkBoxCounter.CheckedChanged += new System.EventHandler(this.OnChanged);
            // 
            // PinCounterPropPage
            // 
            this.Controls.Add(this.checkBoxCounter);
            this.Name = "PinCounterPropPage";
            this.Size = new System.Drawing.Size(336, 272);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// The page is shown on a pin. The pin's name relative to the function block is the key
        /// used to look up its ID in the parent FBHostObject, whose instance must implement
        /// IPinCounterHolder or the cast throws.
        /// </summary>
        protected override void InitPage()
        {
            base.InitPage();
            FB.TreeStruct.FBHostObject parentFB =
                ((ITreeItem)HostTreeItem.get_Parent(EParentType.ptDirect)).Object as FB.TreeStruct.FBHostObject;

            string modName = ((ITreeObject)_object).get_RelativeName(Utils.Mask((int)EParentType.ptFB));

            _idPin = parentFB[modName].ID;

            _instance = (IPinCounterHolder)parentFB.Instance;

            checkBoxCounter.Checked = _instance.get_UseAsCounter(_idPin);
            // In runtime mode the flag is shown but cannot be changed.
            if (InRuntime)
            {
                checkBoxCounter.Enabled = false;
            }
        }

        /// <summary>
        /// Writes the flag for the stored pin ID, then commits through the parent tree item. The
        /// title has two lines: the name relative to the controller, then the display name.
        /// </summary>
        protected override bool ApplyChangesEx()
        {
            base.ApplyChangesEx();

            ITreeObject treeObject = (ITreeObject)_object;
            string modName = treeObject.get_RelativeName(Utils.Mask((int)EParentType.ptFB));
            string title = string.Format("Изменение настроек {0}\nИзменение настроек {1}",
                treeObject.get_RelativeName(Utils.Mask((int)EParentType.ptController)), treeObject.DisplayName);

            ITreeItem item = HostTreeItem.get_Parent(EParentType.ptDirect);

            _instance.set_UseAsCounter(_idPin, checkBoxCounter.Checked);
                                  
            item.ApplyChange(title);
            return false;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            // Any checkbox toggle marks the page as modified.
            SetDirtyIfInit();	
        }
    }
    #endregion

    #region PinScalePropPage

    [PropPage("Настройки", "AllPP YesRefresh")]
    [HelpTopic(0)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("45098654-94D2-4f78-8238-4F58C0E90DFE")]
    public class PinScalePropPage : MSPropPage
    {
        /// <summary>
        /// _idPin is -1 when the page edits a whole module and a pin ID when it edits one pin.
        /// _inherit means the pin should fall back to the module scale. _programmChange suppresses
        /// OnChangedScale while the code itself sets the combo box.
        /// </summary>
        IModuleScaleHolder _instance;
        int _idPin;
        bool _inherit;
        bool _programmChange;

        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Button _inheritButton;
        private System.Windows.Forms.NumericUpDown numericUpDownNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel _numberPanel;
        private System.Windows.Forms.Panel _scalePanel;
        private CheckBox _useFloatingParam;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public PinScalePropPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
		}

        #region IDisposable Members
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this._inheritButton = new System.Windows.Forms.Button();
            this.numericUpDownNumber = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this._numberPanel = new System.Windows.Forms.Panel();
            this._scalePanel = new System.Windows.Forms.Panel();
            this._useFloatingParam = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).BeginInit();
            this._numberPanel.SuspendLayout();
            this._scalePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(8, 16);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(232, 21);
            this.comboBox1.TabIndex = 0;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.OnChangedScale);
            // 
            // inheritButton
            // 
            this._inheritButton.Location = new System.Drawing.Point(8, 48);
            this._inheritButton.Name = "_inheritButton";
            this._inheritButton.Size = new System.Drawing.Size(120, 23);
            this._inheritButton.TabIndex = 1;
            this._inheritButton.Text = "Вернуть умолчания";
            this._inheritButton.Click += new System.EventHandler(this._inheritButton_Click);
            // 
            // numericUpDownNumber
            // 
            this.numericUpDownNumber.Location = new System.Drawing.Point(64, 8);
            this.numericUpDownNumber.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.numericUpDownNumber.Name = "numericUpDownNumber";
            this.numericUpDownNumber.Size = new System.Drawing.Size(48, 20);
            this.numericUpDownNumber.TabIndex = 3;
            this.numericUpDownNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDownNumber_KeyPress);
            this.numericUpDownNumber.ValueChanged += new System.EventHandler(this.numericUpDownNumber_ValueChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Номер";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _numberPanel
            // 
            this._numberPanel.Controls.Add(this.numericUpDownNumber);
            this._numberPanel.Controls.Add(this.label1);
            this._numberPanel.Location = new System.Drawing.Point(8, 16);
            this._numberPanel.Name = "_numberPanel";
            this._numberPanel.Size = new System.Drawing.Size(120, 40);
            this._numberPanel.TabIndex = 4;
            this._numberPanel.Visible = false;
            // 
            // _scalePanel
            // 
            this._scalePanel.Controls.Add(this.comboBox1);
            this._scalePanel.Controls.Add(this._inheritButton);
            this._scalePanel.Location = new System.Drawing.Point(8, 56);
            this._scalePanel.Name = "_scalePanel";
            this._scalePanel.Size = new System.Drawing.Size(248, 80);
            this._scalePanel.TabIndex = 5;
            // 
            // _useFloatingParam
            // 
            this._useFloatingParam.Location = new System.Drawing.Point(136, 24);
            this._useFloatingParam.Name = "_useFloatingParam";
            this._useFloatingParam.Size = new System.Drawing.Size(256, 24);
            this._useFloatingParam.TabIndex = 2;
            this._useFloatingParam.Text = "Использовать вещественные параметры";
            this._useFloatingParam.Visible = false;
            this._useFloatingParam.CheckedChanged += new System.EventHandler(this.OnChanged);
            // 
            // PinScalePropPage
            // 
            this.Controls.Add(this._useFloatingParam);
            this.Controls.Add(this._scalePanel);
            this.Controls.Add(this._numberPanel);
            this.Name = "PinScalePropPage";
            this.Size = new System.Drawing.Size(456, 280);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumber)).EndInit();
            this._numberPanel.ResumeLayout(false);
            this._scalePanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        protected override void InitPage()
        {
            base.InitPage();
            // Module mode uses the module's own instance. Pin mode uses the parent function
            // block's instance, and the pin ID is found the same way as on the counter page.
            if (_object is ModuleHostObject)
            {
                _instance = (IModuleScaleHolder)((ModuleHostObject)_object).Instance;
                _idPin = -1;
            }
            else
            {
                FB.TreeStruct.FBHostObject parentFB =
                    ((ITreeItem)HostTreeItem.get_Parent(EParentType.ptDirect)).Object as FB.TreeStruct.FBHostObject;

                string modName = ((ITreeObject)_object).get_RelativeName(Utils.Mask((int)EParentType.ptFB));

                _idPin = parentFB[modName].ID;

                _instance = (IModuleScaleHolder)parentFB.Instance;
            }

            // The number editor appears only in module mode, for instances that implement
            // INumberedInstance.
            if (_instance is INumberedInstance && _idPin == -1)
            {
                _numberPanel.Visible = true;
                numericUpDownNumber.Value = ((INumberedInstance)_instance).Number;
            }

            // With NoScale the whole scale panel is hidden. Otherwise the combo box lists every
            // scale the holder offers.
            if (_instance.ModuleScaleScope != ModuleScaleScope.NoScale)
            {
                comboBox1.Items.AddRange(_instance.Scales);
                if (_idPin == -1)
                {
                    _inheritButton.Visible = false;
                    // A module has nothing to inherit from, so the inherit button is hidden and
                    // the module's current scale is selected.
                    comboBox1.SelectedItem = _instance.CurrentModuleScale;
                }
                else
                {
                    ModuleScale pinScale = _instance.get_PinScale(_idPin);
                    _programmChange = true;
                    // A pin whose scale is ScaleNotDefined inherits the module scale. That scale
                    // is displayed and the inherit button is disabled because there is nothing to
                    // revert. The _programmChange guard keeps this selection from clearing
                    // _inherit or enabling the button.
                    if (pinScale.ScaleID == ModuleScale.ScaleNotDefined.ScaleID)
                    {
                        _inheritButton.Enabled = false;
                        comboBox1.SelectedItem = _instance.CurrentModuleScale;
                    }
                    else
                    {
                        _inheritButton.Enabled = true;
                        comboBox1.SelectedItem = pinScale;
                    }
                    _programmChange = false;
                }
            }
            else
            {
                _scalePanel.Visible = false;
            }

            // In module mode the floating-point option is made visible for analog modules or for
            // holders that are not SimpleModuleInstance. Its checked state is loaded in either
            // case.
            if (_idPin == -1)
            {
                SimpleModuleInstance ins = _instance as SimpleModuleInstance;
                if (ins == null || ins.CurrentModulePinType == ModulePinType.Analog)
                    _useFloatingParam.Visible = true;
                _useFloatingParam.Checked = _instance.UseFloatParams;
            }

            // In runtime mode every editable control is disabled and the inherit button is hidden.
            if (InRuntime)
            {
                comboBox1.Enabled = false;
                _inheritButton.Visible = false;
                numericUpDownNumber.Enabled = false;
                _useFloatingParam.Enabled = false;
            }

        }

        protected override bool ApplyChangesEx()
        {
            base.ApplyChangesEx();

            // The number is stored first. OnInsertInProject then reruns the number correction for
            // the new value.
            if (_instance is INumberedInstance && _idPin == -1)
            {
                ((INumberedInstance) _instance).Number = (int) numericUpDownNumber.Value;
                ((ItemInstance) _instance).OnInsertInProject();
            }

            if (_object is ModuleHostObject)
            {
                _instance.UseFloatParams = _useFloatingParam.Checked;
            }

            // With NoScale there is no scale to store, so the method finishes here with true.
            if (_instance.ModuleScaleScope == ModuleScaleScope.NoScale)
            {
                return true;
            }

            // In module mode the selected scale becomes the module scale, with no tree-item
            // commit.
            if (_object is ModuleHostObject)
            {
                _instance.CurrentModuleScale = (ModuleScale)comboBox1.SelectedItem;
                return true;
            }

            ITreeObject treeObject = (ITreeObject)_object;
            string modName = treeObject.get_RelativeName(Utils.Mask((int)EParentType.ptFB));
            string title = string.Format("Изменение настроек {0}\nИзменение настроек {1}", 
                treeObject.get_RelativeName(Utils.Mask((int)EParentType.ptController)), treeObject.DisplayName);

            ITreeItem item = HostTreeItem.get_Parent(EParentType.ptDirect);
            // In pin mode, an inherit request stores ScaleNotDefined and any other choice stores
            // the selected scale. The change is then committed through the parent item, and the
            // same pin is made the project's current item again.
            if (_inherit)
            {
                _instance.set_PinScale(_idPin, ModuleScale.ScaleNotDefined);
            }
            else
            {
                _instance.set_PinScale(_idPin, (ModuleScale)comboBox1.SelectedItem);
            }
            item.ApplyChange(title);
            ((IProject)item.Project).CurrentItem = (ITreeObject)item.GetChild(modName);
            return false;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            SetDirtyIfInit();	
        }

        /// <summary>
        /// Marks the page dirty and sets _inherit. It then shows the module scale under the
        /// _programmChange guard, so OnChangedScale does not immediately clear _inherit again.
        /// </summary>
        private void _inheritButton_Click(object sender, EventArgs e)
        {
            SetDirtyIfInit();		
            _inherit = true;
            _inheritButton.Enabled = false;
            _programmChange = true;
            comboBox1.SelectedItem = _instance.CurrentModuleScale;
            _programmChange = false;
        }

        private void numericUpDownNumber_ValueChanged(object sender, EventArgs e)
        {
            SetDirtyIfInit();	
        }

        private void numericUpDownNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            SetDirtyIfInit();		
        }

        private void OnChangedScale(object sender, EventArgs e)
        {
            // Only a selection made by the user cancels inheritance and re-enables the inherit
            // button.
            if (!_programmChange)
            {
                SetDirtyIfInit();		
                _inherit = false;
                _inheritButton.Enabled = true;
            }
        }
    }
    #endregion

    #region SimpleModuleConfig

    public class SimpleModuleConfig : ItemConfig
    {
        /// <summary>
        /// Holds the type ID with everything up to and including its first '_' removed. For
        /// example, "AB_DI16" becomes "DI16", while an ID with no '_' or with '_' only at position
        /// 0 is kept whole.
        /// </summary>
        public string ModuleType;
        /// <summary>
        /// Индекс первого пина, принадлежащего данному модулю, в массиве пинов конфигурации задачи
        /// </summary>
        public int FirstPinInArrayTask;
        public ushort PinCount;
        public ModulePinType ModulePinType;
        public PinType PinType;
        //  масштабы для каждого пина
        public byte[] PinScaleIDs;

        public ushort Address;
        public byte ModuleScaleId;

        /// <summary>
        /// Written into every record so that a reader can tell which layout follows.
        /// </summary>
        private const ushort CurrentFormatVersion = 3;

        public SimpleModuleConfig()
        {
        }

        public SimpleModuleConfig(Configuration.TaskConfig task, SimpleModuleInstance instance)
            : base(task)
        {
            // The task's current pin count is taken as the index of this module's first pin,
            // before any of this module's pins are added to the task.
            FirstPinInArrayTask = task.Pins.Count;

            SimpleModuleType type = (SimpleModuleType)instance.Type;

            ModuleType = instance.TypeID;
            int pos = ModuleType.IndexOf('_');
            if (pos > 0)
            {
                ModuleType = ModuleType.Substring(pos + 1);
            }

            if (instance is INumberedInstance)
            {
                Address = (ushort) ((INumberedInstance) instance).Number;
            }

            PinCount = type.PinCount;
            ModulePinType = instance.CurrentModulePinType;
            // The byte cast keeps only the low 8 bits. A scale ID of 300 would be written as 44.
            ModuleScaleId = (byte)instance.ModuleScaleID;

            PinType = type.PinType;

            PinScaleIDs = new byte[PinCount];
            // Each pin gets its effective scale as returned by get_RealPinScaleForIndex.
            for (int i = 0; i < PinCount;i++ )
            {
                PinScaleIDs[i] = (byte)instance.get_RealPinScaleForIndex(i).ScaleID;
            }

            if (instance.Properties != null)
            {
                foreach (PropertyInstance prop in instance.Properties)
                {
                    // Properties in the NotStoreInConfig category are left out of the
                    // configuration.
                    if (prop.Category != PropertyCategory.NotStoreInConfig)
                    {
                        Properties.Add(new FB.TreeStruct.Properties.Config.PropertyConfig(prop, instance.ThisType.PinCount));
                    }
                }
            }
        }

        public SimpleModuleConfig(Configuration.TaskConfig task, ModuleInstance instance)
            : base(task)
        {
            FirstPinInArrayTask = task.Pins.Count;

            ModuleType = instance.TypeID;
            int pos = ModuleType.IndexOf('_');
            if (pos > 0)
            {
                ModuleType = ModuleType.Substring(pos + 1);
            }

            if (instance is INumberedInstance)
            {
                Address = (ushort)((INumberedInstance)instance).Number;
            }

            // Ordinary properties are added before the group entries produced below.
            AddProperties(instance);


            int pinCount = 0;

            List<byte> pinScales;
            if (instance.HostObject != null)
            {
                pinScales = new List<byte>(instance.HostObject.MapIDtoItem.Count);
                //идем по всем пинам и заполняем это инфой
                int i = 0;
                // Each group with a nonzero ID adds two entries: the index of its first parameter
                // and its parameter count. The index i advances by group sizes only, not by pins.
                // For groups of 3 and then 2, the entries are (0, 3) and (3, 2). Each PinDef adds
                // one pin with scale ID 0.
                foreach (ItemDef itemDef in instance.HostObject.MapIDtoItem.Values)
                {
                    if (itemDef is FBGroup)
                    {
                        //делаем из группы свойства - необходимо экспортировать свойства
                        //после свойств, т.к. иначе идентификаторы групп и входов/выходов 
                        //могут совпасть
                        FBGroup subGroup = (FBGroup) itemDef;
                        if (subGroup.ID != 0)
                        {
                            Properties.Add(new FB.TreeStruct.Properties.Config.PropertyConfig(PropertyCategory.FirstParamInGroup, subGroup.ID, i));
                            Properties.Add(new FB.TreeStruct.Properties.Config.PropertyConfig(PropertyCategory.ParamCountInGroup, subGroup.ID, subGroup.Count));
                            i += subGroup.Count;
                        }
                    }
                    else if (itemDef is PinDef)
                    {
                        pinCount++;
                        pinScales.Add((byte)0);
                    }
                }
            }
            else
                pinScales = new List<byte>();

            // This generic module has no scale or pin-kind data, so neutral values are written.
            PinCount = (ushort)pinCount;
            ModulePinType = ModulePinType.Unknown;
            ModuleScaleId = 0;
            PinType = PinType.tAny;

            PinScaleIDs = pinScales.ToArray();            
        }

        public virtual void WriteExtraBinaryConfig(BinaryWriter w)
        {
        }

        public override void WriteBinaryConfig(BinaryWriter w)
        {
            base.WriteBinaryConfig(w);
            // The record starts after the base data. A 2-byte placeholder for the total record
            // length is written first and patched at the end.
            int startPos = (int)w.BaseStream.Position;
            w.Write((short)0);
            w.Write(CurrentFormatVersion); //версия формата
            w.Write(Address);
            w.Write(ModuleScaleId);
            // Zero bytes and the zero uint below pad fixed positions in the layout.
            w.Write((byte)0);
            w.Write((ushort)FirstPinInArrayTask);
            w.Write(PinCount);

            // Names longer than 10 characters are cut before the fixed 10-byte ASCII field is
            // written. For example, "ABCDEFGHIJKL" becomes "ABCDEFGHIJ".
            string moduleType = ModuleType.Substring(0, Math.Min(ModuleType.Length, 10));
            w.Write(ConversionUtils.GetASCIIString(moduleType, 10));

            w.Write((byte)ModulePinType);
            w.Write((byte)PinType);
            w.Write((uint)0);

            // Written without its own length, so a reader must rely on PinCount read earlier.
            w.Write(PinScaleIDs);

            PropertyConfig.WriteBinary(_task.Config.BinaryWriter, w, Properties);
            // A second 2-byte placeholder holds the length of the extra section that derived
            // classes write.
            int startExtra = (int)w.BaseStream.Position;
            w.Write((short)0);
            WriteExtraBinaryConfig(w);
            int endPos = (int)w.BaseStream.Position;
            // Both lengths include their own 2-byte fields. With no extra data the extra length is
            // 2, and the total equals the bytes from startPos to the end. The short casts wrap for
            // lengths above 32767.
            w.Seek(startPos, SeekOrigin.Begin);
            w.Write((short)(endPos - startPos));
            w.Seek(startExtra, SeekOrigin.Begin);
            w.Write((short)(endPos - startExtra));
            // Returns to the end so that later writes continue after this record.
            w.Seek(endPos, SeekOrigin.Begin);
        }

        /// <summary>
        /// Any earlier per-pin scales are discarded. The new array is zero-filled and matches the
        /// new count.
        /// </summary>
        public void SetPins(int pinCount)
        {
            PinCount = (ushort) pinCount;
            PinScaleIDs = new byte[pinCount];
        }
    }

    #endregion
}
