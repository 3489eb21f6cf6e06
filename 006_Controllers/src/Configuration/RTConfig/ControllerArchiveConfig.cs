/*
 * Builds the binary configuration of the local archive component once, in the constructor, and
 * keeps it in a memory stream rewound to the start. For each of the controller's archive tasks it
 * collects the task's own pins, then every new archiving item that resolves to a global output
 * pin. It applies per-item archiving and deadband settings and trims the list to the reserved
 * capacity. The image has a fixed header, the module config version ID, then one length-prefixed
 * block per task. The total size and the start of the task section are back-filled into the
 * header, and a CRC over the task section is written into the first two bytes.
 */
using System.Collections.Generic;
using System.IO;
using CRC = AlvaVio.Library.CRC;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLiaLib;
using Controllers.RT;

namespace Controllers.Configuration.RTConfig
{
    /// <summary>
    /// Конфигурация локального компонента архива
    /// </summary>
    public class ControllerArchiveConfig
    {
        private readonly RTArchiveConfig _rtArchiveConfig;
        private readonly RedundancyManager _manager;
        private readonly BinaryConfig _controllerBinaryConfig;

        private MemoryStream _configStream;
        // ReSharper disable once NotAccessedField.Local
        private ITreeItemHlp _archiveItem;
        private List<ArchiveTaskRTConfig> _tasks;
        private ControllerConfig _config;

        public ControllerArchiveConfig(ITreeItemHlp archiveItem, RedundancyManager manager)
        {
            _archiveItem = archiveItem;
            _rtArchiveConfig = (RTArchiveConfig) archiveItem.RTArchiveConfig;
            _manager = manager;
            _controllerBinaryConfig = manager.BinaryConfig;
            _config = _manager.ProxyFB.Config;
            StoreConfig();
        }

        public void StoreConfig()
        {
            _tasks = new List<ArchiveTaskRTConfig>();
            foreach (ArchivTask task in _config.ArchivTasks)
            {
                // Capacity is the task's own pin count plus the instance's reserve. Example: 10
                // pins and a reserve of 5 allow 15 items; if 18 are collected, an error is
                // reported and the last 3 are removed.
                int countReservedArchive = task.Pins.Count + _manager.Instance.ReservedArchiveParamsCount;
                ArchiveTaskRTConfig taskConfig = new ArchiveTaskRTConfig();
                foreach (TaskConfig.TaskPinDef pinDef in task.Pins)
                    AddParam(pinDef.IdGlobal, pinDef.GlobalPin.IdMS, taskConfig);
                // The new items are appended to every task, after that task's own pins, so
                // trimming drops them first.
                foreach (RTArchiveItemConfig item in _rtArchiveConfig.NewArchivingItems)
                {
                    GlobalPinDef pinDef = _manager.ProxyFB.Host.GetGlobalPin(item.ItemID, 0, PinTypes.PT_POUT, EItemPinType.Data);
                    {
                        // Items without a matching global output data pin are skipped.
                        if (pinDef != null)
                            AddParam(pinDef.IdGlobal, pinDef.IdMS, taskConfig);
                    }
                }
                if (taskConfig.Items.Count > countReservedArchive)
                {
                    RTManager.Instance.ScanManager.ErrorTracer.ReportError(
                        $"Невозможно добавить в конфигурацию архива {(_tasks.Count == 1 ? "сообщений" : "данных")} {taskConfig.Items.Count - countReservedArchive} параметров, так как недостаточно количество резервируемых параметров {_manager.Instance.ReservedArchiveParamsCount}. Требуется {taskConfig.Items.Count - task.Pins.Count}");
                    taskConfig.Items.RemoveRange(countReservedArchive, taskConfig.Items.Count - countReservedArchive);
                }
                _tasks.Add(taskConfig);
            }
            MemoryStream stream = new MemoryStream();
            BinaryWriter w = new BinaryWriter(stream);
            WriteBinaryConfig(w);
            w.Flush();
            _configStream = stream;

            // Rewound so readers of Config start at the header.
            stream.Seek(0, SeekOrigin.Begin);
        }

        private void AddParam(int idGlobal, PinIDInItem itemID, ArchiveTaskRTConfig taskConfig)
        {
            double deadBand = 0;
            // A negative global ID skips the lookups and is added with deadband 0.
            if (idGlobal >= 0)
            {
                ControllerPin cp = (ControllerPin)_manager.ProxyFB.GlobalGroup[idGlobal];
                RTArchiveItemConfig itemConfig = _rtArchiveConfig.GetItemConfig(itemID.ItemID);
                // An item explicitly marked as not archived is dropped, and an unset flag counts
                // as archived. A deadband configured on the item overrides the pin's own deadband.
                if (itemConfig != null && itemConfig.Arhiving != null && (bool)!itemConfig.Arhiving)
                    return;
                if (itemConfig != null && itemConfig.Deadband != null)
                    deadBand = (double)itemConfig.Deadband;
                else 
                    deadBand = cp.Deadband;
            }
            taskConfig.Items.Add(new ArchiveItemRTConfig(idGlobal, itemID, deadBand));
        }

        public void WriteBinaryConfig(BinaryWriter w)
        {
            // These 16 bytes stay zero except bytes 0–1, which receive the CRC at the end. The two
            // ints that follow at offset 16 are back-filled with the total length and the start of
            // the task section.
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

            //-----------КОНФИГУРАЦИЯ ЗАДАЧ АРХИВА--------------
            w.Write((ushort) _tasks.Count);
            // Recorded after the task count, so the stored offset and the CRC cover the task
            // blocks but not the count.
            int posForArchiveTasksLength = (int)w.BaseStream.Position;
            int taskNumber = 0;
            foreach (ArchiveTaskRTConfig task in _tasks)
            {
                // Each block starts with a 4-byte length placeholder. The patched length includes
                // that int itself.
                int posForCurrentTaskLength = (int)w.BaseStream.Position;
                w.Write(0);
                w.Write((ushort)taskNumber++);
                w.Write((ushort)task.Items.Count); //Кол-во параметров
                // Flag value 4 is set exactly when the float deadband list below is written.
                var flags = (short)(_manager.Instance.UseDeadbandInArchive ? 4 : 0);
                w.Write(flags);
                foreach (ArchiveItemRTConfig itemConfig in task.Items)
                {
                    w.Write((ushort) itemConfig.IdGlobal);
                    itemConfig.IdMS.WriteBinaryConfig(w);
                }
                if (_manager.Instance.UseDeadbandInArchive)
                {
                    foreach (ArchiveItemRTConfig itemConfig in task.Items)
                    {
                        // Deadbands are narrowed from double to float.
                        w.Write((float)itemConfig.Deadband);
                    }
                }
                int posForNewTaskLength = (int)w.BaseStream.Position;
                // записываем длину конфигурации задачи КАСС
                w.Seek((int)posForCurrentTaskLength, SeekOrigin.Begin);
                w.Write((int)posForNewTaskLength - posForCurrentTaskLength);
                w.Seek((int)posForNewTaskLength, SeekOrigin.Begin);
            }

            //* ВТОРАЯ ЧАСТЬ КОНФИГУРАЦИИ *
            int configEnd = (int) w.BaseStream.Position;

            //Записываем размер конфигурации
            w.Seek(16, SeekOrigin.Begin);
            w.Write(configEnd);
            w.Write(posForArchiveTasksLength);

            w.Seek((int)posForArchiveTasksLength, SeekOrigin.Begin);
         
            // The task section is read back from the stream, so the base stream must be readable
            // and seekable, as the MemoryStream used by StoreConfig is.
            byte[] data = new byte[configEnd - posForArchiveTasksLength];
            w.BaseStream.Read(data, 0, configEnd - (int)posForArchiveTasksLength);
            w.Seek(0, SeekOrigin.Begin);
            ushort crc = CRC.Calculate(data);
            // Only 2 bytes are written at offset 0, into the zeroed header.
            w.Write(crc);
        }

        public MemoryStream Config => _configStream;
    }
}
