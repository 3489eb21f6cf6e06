/*
 * Builds the hot-restart configuration, written after the same header layout as the archive
 * configuration. It holds the initial values of changed pins and the data of changed
 * function-block configurations. StoreConfig serializes it into a memory stream under a lock on
 * this object and copies the first 16 bytes, where the CRC lands, into _configVersionID. Config
 * builds the stream on its first read and returns the cached stream after that. Writing back-fills
 * the total size, the start of the values section and the byte length of each section, then places
 * a CRC over everything from that start into the first two bytes.
 */
using System.Collections.Generic;
using System.IO;
using AlvaVio.Library;
using SelbeLia.Config.Project;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLiaLib;
using Controllers.RT;

namespace Controllers.Configuration.RTConfig
{
    /// <summary>
    /// Конфигурация начальных значений для встроенного компонента архива
    /// </summary>
    public class ControllerValuesConfig
    {
        private readonly ValuesConfig _rtValuesConfig;
        private readonly RedundancyManager _manager;
        private readonly BinaryConfig _controllerBinaryConfig;

        private MemoryStream _config;
        private byte[] _configVersionID;

        public ControllerValuesConfig(ValuesConfig rtValuesConfig, RedundancyManager manager)
        {
            _rtValuesConfig = rtValuesConfig;
            _manager = manager;
            _controllerBinaryConfig = manager.BinaryConfig;
        }

        public void WriteBinaryConfig(BinaryWriter w)
        {
            w.Write(new byte[16]);
            //Длина конфигурации контроллера
            w.Write(0);
            w.Write(0);
            w.Write(Const.CurrentVersion);
            //Резерв
            w.Write(0);

            w.Write(new byte[14]); //Резерв

            //Хэш сумма конфигурации модуля
            w.Write(_controllerBinaryConfig.ConfigVersionID);

            //-----------КОНФИГУРАЦИЯ ГОРЯЧЕГО ПЕРЕЗАПУСКА (ПОЛНАЯ)--------------
            List<AlvaVio.Library.Pair<ControllerPin, InitialValue>> values = new List<AlvaVio.Library.Pair<ControllerPin, InitialValue>>();
            // Only changed pins that have an initial value in the values config are written.
            foreach (var pin in _manager.ChangedHotrestartPins)
            {
                InitialValue value = _rtValuesConfig.GetInitialValue(pin.GlobalPin.IdMS);
                if (value != null)
                    values.Add(new AlvaVio.Library.Pair<ControllerPin, InitialValue>(pin, value));
            }
            List<FBConfig> values2 = new List<FBConfig>();
            foreach (var pin in _manager.ChangedFBConfigs)
            {
                TaskFB task = _manager.ProxyFB.Config.GetUserTask(pin);
                // FB configs whose user task does not contain the block's ID are skipped.
                if (task.HasItem(pin.ID))
                {
                    FBConfig pinConfig = new FBConfig(task, pin.FBObject, pin);
                    values2.Add(pinConfig);
                }
            }
            // Each section count is followed by a length placeholder, which is filled in once both
            // sections are written.
            w.Write(values.Count);
            long posParamSizes = w.BaseStream.Position;
            w.Write(0);
            w.Write(values2.Count);
            long posParamSizes2 = w.BaseStream.Position;
            w.Write(0);
            long posForValues = w.BaseStream.Position;
            foreach (AlvaVio.Library.Pair<ControllerPin, InitialValue> value in values)
            {
                var globPin = value.First.GlobalPin;
                ITreePinHlp pinhlp = value.First.TreePinHlp;
                // For an input-data pin the written IDs are replaced by a lookup on the same item.
                // An unconnected input uses its Value input pin, and a connected one uses its Data
                // input pin.
                if (pinhlp != null && pinhlp.ObjectType == EObjectType.InData)
                {
                    var id = globPin.IdMS.ItemID;
                    if (CollectionUtils.GetFirstElem(pinhlp.GetConnections(EConnectionTypeMask.InData)) == null)
                        //Значит входная переменная не подключена
                        globPin = _manager.ProxyFB.Config.FindPinForMSId(new PinIDInItem(id, 1, PinTypes.PT_PIN,
                            ItemPinType.Value));
                    else
                    {
                        globPin = _manager.ProxyFB.Config.FindPinForMSId(new PinIDInItem(id, 0, PinTypes.PT_PIN, ItemPinType.Data));
                    }
                }
    
                globPin.IdMS.WriteBinaryConfig(w); //Идентификатор параметра
                // The stored value is converted to the pin's value type, then encoded with the
                // instance's parameter value size.
                object convertedValue = ConversionUtils.Convert(value.Second.Value, ((global::FB.ItemBase)value.First).ValueType); //"Троичное значение"
                var cmdValue = new RT.Commands.NativeValue(convertedValue, _manager.Instance.SizeParamValue);
                cmdValue.WriteBinaryConfig(w, true);
                w.Write((ushort) globPin.IdGlobal); //Глобальный идентификатор - такого производить не надо т.к. здесь IdMS
            }

            long posForValuesST = w.BaseStream.Position;
			//Записываем конфигурацию локальных ФБ
			foreach (FBConfig fbConfig in values2)
			{
			    TaskFB task = _manager.ProxyFB.Config.GetUserTask(fbConfig.FB);
				int idMSInTask = task.GetFbNumber(fbConfig.FB.ID);
				// The record length is given as 16 plus the data size and precedes the record's
				// own fields.
				w.Write(16+fbConfig.DataSize);
				w.Write(fbConfig.FB.ID);
				w.Write((ushort)task.UserTaskNumber);
				w.Write((ushort)idMSInTask);
				w.Write(fbConfig.DataSize);
				w.Write(fbConfig.DataBytes);
			}
			//Записываем конфигурации задач ФБ
			long posForConfigTests = w.BaseStream.Position;

            //Записываем размер конфигурации
            long configEnd = w.BaseStream.Position;
            // Offset 16 receives the total length and the values start; the CRC covers the bytes
            // from that start to the end.
            w.Seek(16, SeekOrigin.Begin);
            w.Write((int)configEnd);
            w.Write((int)posForValues);
            //Записываем длины инициализации модулей и задач ФБ
            w.Seek((int)posParamSizes, SeekOrigin.Begin);
            // Example: if the values occupy bytes 80–140 and the FB records bytes 140–200, each
            // length slot receives 60.
            w.Write((int) posForValuesST - (int) posForValues);
            w.Seek((int)posParamSizes2, SeekOrigin.Begin);
            w.Write((int) posForConfigTests - (int) posForValuesST);
            w.Seek((int)posForValues, SeekOrigin.Begin);
          
            byte[] data = new byte[configEnd - posForValues];
            w.BaseStream.Read(data, 0, (int)configEnd - (int)posForValues);
            w.Seek(0, SeekOrigin.Begin);
            ushort crc = AlvaVio.Library.CRC.Calculate(data);
            w.Write(crc);
        }

        public void StoreConfig()
        {

          
            // The lock makes a concurrent Config read wait for a complete stream. It is reentrant,
            // so Config can call this while already holding it. Each call rebuilds from the
            // manager's current changed lists.
            lock (this)
            {
                var stream = new MemoryStream();
                var w = new BinaryWriter(stream);
                WriteBinaryConfig(w);
                w.Flush();
                _config = stream;
                _configVersionID = new byte[16];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(_configVersionID, 0, 16);
                stream.Seek(0, SeekOrigin.Begin);
            }
        }

        public MemoryStream Config
        {
            get
            {
                lock (this)
                {
                    // The build runs only on the first read. Later changes appear only after
                    // StoreConfig is called explicitly.
                    if (_config == null)
                        StoreConfig();
                    return _config;
                }
            }
        }
    }
}
