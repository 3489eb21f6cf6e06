/*
 * Models a module with a fixed set of analog, digital and counter pins taken from its FixedType.
 * CreatePinMap builds the host object's pin tree from the type's AI, AO, DI, DO and CI counts. The
 * instance keeps three settings of its own: per-input counter flags, float-pout mode and the
 * chosen module scale. Changing the flags, the scale or UseFloatPouts rebuilds the pin map through
 * the host, so the tree follows that state. Property pages are filtered by CanShowPropPage and
 * read or set counter use through the IPinCounterHolder accessors. CreateItemConfig turns the
 * instance into the configuration record for a task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers.Configuration;
using FB;
using FB.Persist;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Common;
using Controllers.ModuleTypes;
using FB.TreeStruct.Properties;

namespace Controllers.ModuleTypes
{
    [Serializable]
    public class FixedInstance : ModuleInstance, IPinCounterHolder, INumberedInstance, IModuleScaleHolder
    {
        /// <summary>
        /// Stamped as TemplateID on the groups and pins that CreatePinMap builds, so each created
        /// item carries one of these values.
        /// </summary>
        public enum FixedTypeTemplates
        {
            AI = 1,
            AO = 2,
            DI = 3,
            DO = 4,
            CI = 5,
            CIValue = 6,
            CIReset = 7,
        }

        /// <summary>
        /// Group IDs in the pin tree. A counter subgroup takes FirstCounterGroup plus its input
        /// index (input 3 gets ID 13), and the counter accessors map the ID back by subtraction.
        /// </summary>
        enum Groups
        {
            AI = 1,
            AO = 2,
            DI = 3,
            DO = 4,
            FirstCounterGroup = 10,
        }

        enum Pins
        {
            Fault = 1000,
        }

        /// <summary>
        /// Holds one flag per counter-capable input and is sized to FixedType.CI on the first
        /// write. While it is null, CreatePinMap uses the single fixed-content DI group.
        /// </summary>
        private bool[] _counterIndexes;
        /// <summary>
        /// Default 1 matches the base MinNumber; subclasses whose MinNumber is 0 reset it to 0 in
        /// their constructors.
        /// </summary>
        protected int _number = 1;
        protected bool _useFloatPouts;
        /// <summary>
        /// Holds -1 until a scale is chosen; this ID is what ModuleScale.FindScale is asked for.
        /// </summary>
        private int _moduleScaleID = -1;

        public FixedInstance(string typeID) : base(typeID) { }

        #region IFixedInstance Members

        public bool UseFloatPouts
        {
            get { return _useFloatPouts; }
            set 
            { 
                _useFloatPouts = value;
                // Сначала должны очистить, иначе вылетает с ошибкой!
                _hostObject.Root.Items.Clear();
                // Rebuilds the pins with the analog type that matches the new flag, then tells
                // listeners that the pin space changed.
                CreatePinMap(false);
                _hostObject.PublicFirePinSpaceChanged();
            }
        }

        public int Number
        {
            get { return _number; }
            set { _number = value; }
        }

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
            get { return 1; }
        }


        /// <summary>
        /// Data type given to the AI and AO pins; some subclasses switch it to int unless float
        /// pouts are on.
        /// </summary>
        protected virtual Type AnalogType
        {
            get
            {
                return typeof(float);
            }
        }

        public virtual bool CounterIndex(int index)
        {
            // Returns false for any index past the array, and for every index before any flag was
            // set, so callers can probe up to FixedType.CI without a bounds error.
            if (_counterIndexes == null || index >= _counterIndexes.Length)
                return false;

            return _counterIndexes[index];
        }



        #endregion

        /// <summary>
        /// Adds the scale and counter pages after the base pages; CanShowPropPage then decides, for
        /// each item, whether each page is shown.
        /// </summary>
        public override Type[] GetPropPages()
        {
            List<Type> list = new List<Type>();
            list.AddRange(base.GetPropPages());
            list.Add(typeof(PinScalePropPage));
            list.Add(typeof(PinCounterPropPage));

            return list.ToArray();
        }

        protected FixedType ThisType
        {
            get { return (FixedType)(object)Type; }
        }

        /// <summary>
        /// Создает пины модуля по его типу.
        /// </summary>
        public override void CreatePinMap(bool newObject)
        {
            // Groups are added in AI, AO, DI, DO order, each skipped when its count is zero, and
            // the fault pin always comes last.
            FixedType fixedType = (FixedType)((object)this.Type);

            if (fixedType.Template != null)
                HostObject.Root.Template = fixedType.Template;

            if (fixedType.AI > 0)
            {
                // AI[0.FixedType.AI - 1] - Аналоговые входы.
                HostObject.Root.AddFixedContentGroup((int)Groups.AI, "AI",
                    new FixedContent(PinType.Pin, AnalogType, fixedType.AI, "", fixedType.StartNumber)
                      { TemplateID = (int)FixedTypeTemplates.AI });
            }
            if (fixedType.AO > 0)
            {
                // AO - Аналоговые выходы.
                HostObject.Root.AddFixedContentGroup((int)Groups.AO, "AO",
                    new FixedContent(PinType.Pout, AnalogType, fixedType.AO, "", fixedType.StartNumber)
                        { TemplateID = (int)FixedTypeTemplates.AO });
            }
            // Without counter flags, all digital inputs share one fixed-content group. Once flags
            // exist, each input is built on its own so that flagged inputs can become counter
            // subgroups.
            if (fixedType.DI > 0 && _counterIndexes == null)
            {
                // DI[0..FixedType.DI - 1] - Дискретные входы.
                HostObject.Root.AddFixedContentGroup((int)Groups.DI, "DI",
                    new FixedContent(PinType.Pin, typeof(bool), fixedType.DI, "", fixedType.StartNumber)
                        { TemplateID = (int)FixedTypeTemplates.DI });
            }
            else if (fixedType.DI > 0)
            {
                FBGroup DI = HostObject.Root.AddGroup((int)Groups.DI, "DI");

                for (int i = 0; i < fixedType.DI; i++)
                {
                    // Only the first CI inputs can be counters. For example, with CI=4, DI=8,
                    // StartNumber 1 and flag 2 set, input 2 becomes group 12, named "3", holding
                    // an int value pin and a bool reset output.
                    if (i < fixedType.CI && _counterIndexes[i])
                    {
                        FBGroup counter = DI.AddGroup((int)Groups.FirstCounterGroup + i, (i + fixedType.StartNumber).ToString());
                        counter.TemplateID = (int)FixedTypeTemplates.CI;
                        counter.AddPin(0, "CI", PinType.Pin, typeof(int), 0).TemplateID = (int)FixedTypeTemplates.CIValue;
                        counter.AddPin(1, "Сброс", PinType.Pout, typeof(bool), false).TemplateID = (int)FixedTypeTemplates.CIReset;
                    }
                    else
                        DI.AddPin(i, (i + fixedType.StartNumber).ToString(), PinType.Pin, typeof(bool), false).TemplateID = (int)FixedTypeTemplates.DI;
                }
            }
            if (fixedType.DO > 0)
            {
                // DO - Дискретный выход.
                HostObject.Root.AddFixedContentGroup((int)Groups.DO, "DO",
                    new FixedContent(PinType.Pout, typeof(bool), fixedType.DO, "", fixedType.StartNumber))
                        .TemplateID = (int)FixedTypeTemplates.DO; 
            }

            // The fault input gets a null default value, unlike the DI pins, which default to
            // false.
            HostObject.Root.AddPin((int)Pins.Fault, "Отказ", PinType.Pin, typeof(bool), null);
        }

        /// <summary>
        /// The counter page shows only for DI pins within the first CI inputs or for counter
        /// subgroups. The scale page shows only on an item with no parent, and every other page
        /// always shows.
        /// </summary>
        public override bool CanShowPropPage(Type propPage, ItemDef itemDef)
        {
            if (propPage == typeof(PinCounterPropPage))
            {
                if (itemDef.Parent == null)
                    return false;

                if (((itemDef.HostID == (int)Groups.DI) && (itemDef.SubItemIndex < ((FixedType)(Type)).CI))
                    || ((itemDef is FBGroup) && (itemDef.ID >= (int)Groups.FirstCounterGroup)))
                {
                    return true;
                }

                return false;
            }

            if (propPage == typeof(PinScalePropPage) && itemDef.Parent != null)
                return false;

            return true;
        }

        #region IPinCounterHolder Members
        /// <summary>
        /// Derives the input index from the item ID. When ItemDef.GetHost returns 0, the ID is
        /// taken as FirstCounterGroup plus the index (13 gives 3); otherwise
        /// ItemDef.GetSubItemIndex gives the index.
        /// </summary>
        public bool get_UseAsCounter(int id)
        {
            if (_counterIndexes == null)
                return false;

            int pinIndex = (ItemDef.GetHost(id) == 0)
                ? id - ((int)Groups.FirstCounterGroup)
                : ItemDef.GetSubItemIndex(id);

            return _counterIndexes[pinIndex];
        }

        public void set_UseAsCounter(int id, bool value)
        {
            // Created lazily with CI entries on the first write, so pinIndex must be below
            // FixedType.CI.
            if (_counterIndexes == null)
                _counterIndexes = new bool[((FixedType)(Type)).CI];

            int pinIndex = (ItemDef.GetHost(id) == 0)
                ? id - ((int)Groups.FirstCounterGroup)
                : ItemDef.GetSubItemIndex(id);

            _counterIndexes[pinIndex] = value;
            // Rebuilds the tree so that the input switches between a plain DI pin and a counter
            // subgroup.
            this.HostObject.RecreatePinMap();
        }
        #endregion


        public override void OnInsertInProject()
        {
            base.OnInsertInProject();
            // Runs the base insertion first, then CorrectNumber with the host's tree helper.
            // FixedModulePropPage also calls this method after it changes Number.
            CorrectNumber(this.HostObject.TreeItemHlp);
        }

        /// <summary>
        /// Plain fixed modules produce an ADAMModuleConfig; the subclasses shown override this to
        /// produce an MFCModuleConfig.
        /// </summary>
        public override ItemConfig CreateItemConfig(TaskConfig task)
        {
            return new ADAMModuleConfig(task, this);
        }

        /// <summary>
        /// A type with no ModuleScales array reports NoScale.
        /// </summary>
        public ModuleScaleScope ModuleScaleScope
        {
            get
            {
                if (this.ThisType.ModuleScales != null)
                    return ModuleScaleScope.ModuleScale;
                else
                    return ModuleScaleScope.NoScale;
            }
        }

        public ModuleScale[] Scales
        {
            get { return ThisType.ModuleScales; }
        }

        public ModuleScale CurrentModuleScale
        {
            get
            {
                // Resolves the stored ID against the type's scales on every read, so only the ID,
                // not the scale object, is kept in the instance.
                return ModuleScale.FindScale(this.Scales, _moduleScaleID);
            }
            set
            {
                // Rebuilds the pin map after the ID is stored, so a scale change takes effect in
                // the tree.
                _moduleScaleID = value.ScaleID;
                // При смене шкалы может должен меняться тип пина.
                this.HostObject.RecreatePinMap();
            }
        }

        /// <summary>
        /// Both bounds come from the current scale; LomicontInstance and MFCInstance replace them
        /// with constants.
        /// </summary>
        public override float ScaleLo
        {
            get { return CurrentModuleScale.Lo; }
        }

        public override float ScaleHi
        {
            get { return CurrentModuleScale.Hi; }
        }

        public ModuleScale get_PinScale(int id)
        {
            return ModuleScale.ScaleNotDefined;
        }
        
        public void set_PinScale(int id, ModuleScale value)
        {
            
        }

        /// <summary>
        /// Shares the _useFloatPouts flag with UseFloatPouts, but setting it here does not rebuild
        /// the pin map.
        /// </summary>
        public bool UseFloatParams
        {
            get { return _useFloatPouts; }
            set { _useFloatPouts = value; }
        }

        public override void CreateStandaloneType()
        {
            // Creates a blank FixedType that carries only this instance's type ID. All counts
            // start at zero, so CreatePinMap on it adds only the fault pin.
            this.Type = new FixedType() { TypeID = _typeID };
        }
    }
}
