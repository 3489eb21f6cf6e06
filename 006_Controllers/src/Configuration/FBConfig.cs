/*
 * Describes one function block instance in a controller task and writes it as a length-prefixed
 * binary record. The record holds the block's code, opaque configuration bytes, flags and pin
 * table. The configuration comes from the block itself when it implements IRunInController, or
 * else from a ControllerCode value under the block class's registry Images key. Init copies the
 * unmanaged data into a managed array and frees the source buffer. AddFBPin places pins at the
 * index the block reports, padding gaps with placeholders, and AddInvisiblePins pads the table up
 * to the block's total count.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Microsoft.Win32;
using SelbeLia.Hlp;
using SelbeLiaLib;
using SelbeLia.Interfaces;

namespace Controllers.Configuration
{
    public class FBConfig : ItemConfig
    {
        [Flags]
        public enum FBRunMask
        {
            RunAtStart = 0x0001,
            RunAtEnd = 0x0002,
        }

        /// <summary>
        /// -1 means no number has been assigned; Number then falls back to this item's position in
        /// the task.
        /// </summary>
        private int _number = -1;
        
        private uint _code;
        
        protected byte[] _data;
        /// <summary>
        /// Идентифицирует действие блока в рамках цикла обработки
        /// </summary>
        private ushort _interleaving = 1;

        private object _fb;
        private IFBControl _fbControl;
        private int _itemID;
        private ITreeObjectHlp _treeObject;
        private FBControllerFlags _flags;

        public FBConfig()
        {
        }

        public FBConfig(TaskConfig task, object objFB, ITreeObjectHlp treeObject)
            : this(task, task.Config.Controller, objFB, treeObject)
        {
        }

        public FBConfig(TaskConfig task, uint code)
            : base(task)
        {
            _code = code;
        }

        /// <summary>
        /// The tree object and its ID are stored before InitConfig, which needs the object's class
        /// ID for the registry lookup; exceptions from InitConfig propagate out of the constructor.
        /// </summary>
        public FBConfig(TaskConfig task, SelbeLiaLib.IMSController controller, object objFB, ITreeObjectHlp treeObject)
            : base(task)
        {
            _treeObject = treeObject;
            _itemID = treeObject.ID;

            _fb = objFB;
            _fbControl = objFB as SelbeLiaLib.IFBControl;

            InitConfig(controller);
        }

        public void InitConfig(SelbeLiaLib.IMSController controller)
        {
            String strGUID = null;

            // The class ID is read only for tree items; otherwise strGUID stays null and the
            // formatted registry path has an empty GUID part.
            if (_treeObject is ITreeItemHlp)
                strGUID = _treeObject.TreeObject.ClassInfoObject.clsid;

            SelbeLia.Interfaces.FB_CONFIG_CONTROLLER fbConfig = new SelbeLia.Interfaces.FB_CONFIG_CONTROLLER();

            if (_fb is SelbeLia.Interfaces.IRunInController)
            {
                ((SelbeLia.Interfaces.IRunInController)_fb).GetConfigForController(controller, out fbConfig);
                // Only blocks that produce their own configuration are marked as able to recreate
                // it.
                _canRecreateConfig = true;
            }

            else
            {
                string imagesKey = String.Format("CLSID\\{0}\\Images", strGUID);

                RegistryKey rk = Registry.ClassesRoot.OpenSubKey(imagesKey);
                if (rk == null)
                {
                    throw new ArgumentException("Ключ Images не найден");
                }
                object val = rk.GetValue("ControllerCode");
                if (val == null)
                {
                    throw new ArgumentException("ФБ не поддерживается для данного узла");
                }
                // The value is unboxed as int, so it has to be a DWORD. It is then reinterpreted
                // as uint, so a negative value becomes a large code.
                fbConfig.dwFBCode = (uint)((int)val);
            }

            // On the registry path only the code is set, so the data size stays 0 and the block
            // gets an empty data array.
            Init(fbConfig);
        }

        public FBConfig(TaskConfig task, SelbeLia.Interfaces.FB_CONFIG_CONTROLLER config)
            : base(task)
        {
            Init(config);
        }

        /// <summary>
        /// Copies identity, control object, flags, code and the same data array reference into a
        /// config for another task. Number, interleaving, run mask, texts and the block object are
        /// not copied, and CanRecreateConfig stays false.
        /// </summary>
        public FBConfig(TaskConfig task, FBConfig origin)
            : base(task)
        {
            _treeObject = origin.FB;
            _itemID = origin._itemID;
            _fbControl = origin.FbControl;
            _flags = origin.Flags;
            _code = origin.Code;
            _data = origin.DataBytes;
        }



        [XmlIgnore]
        public int ItemId
        {
            get
            {
                // Throws when no ID is set (0); the setter ignores zero and negative values, so it
                // cannot clear an ID.
                if (!HasItemId)
                {
                    throw new Exception("HasItemID=false");
                }
                return _itemID;
            }
            set
            {
                if(value > 0) _itemID = value;
            }
        }

        [XmlIgnore]
        public bool HasItemId
        {
            get { return _itemID != 0; }
        }

        [XmlIgnore]
        public ITreeObjectHlp FB
        {
            get { return _treeObject; }
        }

        [XmlIgnore]
        public bool HasFB
        {
            get { return _treeObject != null; }
        }

        /// <summary>
        /// Allocates exactly dwDataSize bytes and, when a buffer is given, copies from it and frees
        /// it with FreeCoTaskMem. The buffer must therefore come from the COM task allocator and
        /// must not be used afterwards. Flags are ORed into the existing ones rather than replacing
        /// them.
        /// </summary>
        private void Init(SelbeLia.Interfaces.FB_CONFIG_CONTROLLER config)
        {
            _code = config.dwFBCode;
            _data = new byte[config.dwDataSize];
            if (config.pbyData != IntPtr.Zero)
            {
                Marshal.Copy(config.pbyData, _data, 0, _data.Length);
                Marshal.FreeCoTaskMem(config.pbyData);           
            }
            this._flags |= config.Flags;
        }

        public int Number
        {
            get
            {
                // IndexOf returns -1 when this item is not in the task's list.
                if (_number == -1)
                    return Task.Items.IndexOf(this);
                return _number;
            }
            set { _number = value; }
        }


        /// <summary>
        /// The Flags, Code and DataSize setters throw NotSupportedException; these values change
        /// only through Init and the constructors.
        /// </summary>
        public FBControllerFlags Flags
        {
            get { return _flags; }
            set { throw new NotSupportedException(); }
        }

        public uint Code
        {
            get { return _code; }
            set { throw new NotSupportedException(); }
        }

        public int DataSize
        {
            get { return _data == null ? 0 : _data.Length; }
            set { throw new NotSupportedException(); }
        }

        [XmlIgnore]
        public byte[] DataBytes
        {
            get { return _data; }
            set { _data = value; }
        }

        public ushort Interleaving
        {
            get { return _interleaving; }
            set {_interleaving = value; }
        }

        public String Text;
        public String SourceText;

        public IFBControl FbControl
        {
            get { return _fbControl; }
        }

        private bool _canRecreateConfig = false;

        [XmlIgnore]
        public bool CanRecreateConfig
        {
            get { return _canRecreateConfig; }
        }

        public FBRunMask RunMask;


        /// <summary>
        /// After the base record it writes a 16-bit length placeholder, then block number,
        /// interleaving, the code truncated to 16 bits, flags, run mask, pin count and leading
        /// input count. It ends with each pin's task index and then the data bytes.
        /// </summary>
        public override void WriteBinaryConfig(System.IO.BinaryWriter w)
        {
            base.WriteBinaryConfig(w);

            int start = (int)w.BaseStream.Position;
            w.Write((UInt16)0);
            w.Write((UInt16)Number);

            w.Write(Interleaving);
            w.Write((ushort)Code);
            w.Write((byte)_flags);
            w.Write((byte)RunMask);

            // Counts the pins before the first one whose ItemPinType is Value; pins [None, None,
            // Value, Value] give 2, and with no value pin the count equals Pins.Count.
            int countInput = 0;
            for (; countInput < Pins.Count; countInput++)
            {
                if (this.Pins[countInput].IdMS.ItemPinType == SelbeLia.Hlp.ItemPinType.Value)
                    break;
            }

            w.Write((UInt16)Pins.Count);
            w.Write((UInt16)countInput);
            foreach (ItemPinDef pin in Pins)
                w.Write((UInt16)pin.IdTask);

            // Size of the header and pin list measured from start, plus the data size.
            UInt32 length = (UInt32)(w.BaseStream.Position - start + this.DataSize);

            // Above 65535 the placeholder stays 0 and a 32-bit value of length plus 4 precedes the
            // data. Otherwise the data follows directly and the placeholder is patched with the
            // record size from start; 20 header bytes and 30 data bytes write 50.
            if (length > 0xFFFF)
            {
                w.Write(length + 4);
                w.Write(DataBytes);
            }
            else
            {
                if(DataBytes!=null)
                     w.Write(DataBytes);

                int save_prtStream = (int)w.BaseStream.Position;//берем текущее положение записи
                // Seeks back to patch the placeholder and then returns to the end so later writes
                // continue after the record, which requires a seekable stream.
                w.Seek(start, System.IO.SeekOrigin.Begin);//переходим к началу блока записи конфигурации
                w.Write((UInt16)(save_prtStream - start));
                w.Seek(save_prtStream, System.IO.SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Turns the source tree object into an output-pin identifier with in-item index 0; a null
        /// pout leaves a default identifier.
        /// </summary>
        public int AddFBPin(int idTask, SelbeLia.Hlp.PinIDInItem idMS, Type type, ITreeObjectHlp pout, int pinFBID)
        {          
                SelbeLia.Hlp.PinIDInItem idSource = new SelbeLia.Hlp.PinIDInItem();
                if (pout != null)
                    idSource = new SelbeLia.Hlp.PinIDInItem(pout.ID, 0, SelbeLiaLib.PinTypes.PT_POUT, ItemPinType.None);
                return AddFBPin(idTask, idMS, type, idSource, pinFBID);
        }

        /// <summary>
        /// The pin goes to the index the block reports for pinFBID, or is appended when there is no
        /// block control or pinFBID is -1. Int32 placeholders with task index -1 fill any gap, and
        /// an existing pin at that index is replaced. With 2 pins and a reported index 4, pins 2
        /// and 3 become placeholders and the new pin lands at 4.
        /// </summary>
        public int AddFBPin(int idTask, SelbeLia.Hlp.PinIDInItem idMS, Type type, SelbeLia.Hlp.PinIDInItem idSource, int pinFBID)
        {
            int localIndex = Pins.Count;
            if (FbControl != null&& pinFBID!=-1)
            {
                localIndex = FbControl.get_ItemGlobalIndex(pinFBID);
            }
            for (; localIndex >= Pins.Count; ) Pins.Add(new ItemPinDef(-1, SelbeLia.Hlp.PinIDInItem.Null, typeof(System.Int32), SelbeLia.Hlp.PinIDInItem.Null, this));
            Pins[localIndex] = new ItemPinDef(idTask, idMS, type, idSource, this);
            return localIndex;
        }

        public void AddInvisiblePins()
        {
            if (FbControl != null)
            {
                // The value returned for -1 is taken as the block's total pin count, and missing
                // trailing pins are added as int placeholders with task index -1.
                int count = FbControl.get_ItemGlobalIndex(-1);
                while (Pins.Count < count)
                    Pins.Add(new ItemPinDef(-1, SelbeLia.Hlp.PinIDInItem.Null, typeof(int), SelbeLia.Hlp.PinIDInItem.Null, this));
            }
        }

        public override void AfterGlobalArrayCreated()
        {
            base.AfterGlobalArrayCreated();
        }
    }
}
