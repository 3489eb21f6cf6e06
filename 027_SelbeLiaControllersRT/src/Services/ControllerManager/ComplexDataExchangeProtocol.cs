/*
 * Moves values between the controller and its tasks in a binary exchange format. Incoming value
 * records are split into runs by task and passed to that task's TaskMetadata. Outgoing values and
 * POU calls are grouped by task and written with counts and sizes filled in afterwards. One
 * TaskMetadata per configured task is kept in an array indexed by task index, and every call
 * shares it. ReadObject turns raw value bytes into .NET objects, and Dispose releases each task.
 */
using SelbeLia.Controllers.Services.ConfigurationService;

using System;
using System.Collections.Generic;
using System.IO;

using AlvaVio.Library;
using AlvaVio.Library.LanguageService;
using SelbeLia.Controllers.RT.Drivers;
using System.Text;
using System.Linq;
using TranslatorST;
using TranslatorST.DataTypes;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    public class ComplexDataExchangeProtocol: IDisposable
    {
        readonly ControllerConfiguration _controllerConfiguration;
        TaskMetadata[] _tasks;
        Encoding _encoding;

        /// <summary>
        /// Each value record starts with this many header bytes: the item id sits in the first
        /// four, and the payload size in the last four (offset 13).
        /// </summary>
        const int ValueDataHeaderSize = 17;
        public ComplexDataExchangeProtocol(ControllerConfiguration controllerConfiguration)
        {
            _encoding = controllerConfiguration.BinaryWriter.Encoding;
            _controllerConfiguration = controllerConfiguration;
            // The array is sized by task count and filled by TaskIndex, so indexes must be
            // distinct and within 0..Count-1; otherwise the assignment throws or a slot stays
            // null.
            _tasks = new TaskMetadata[controllerConfiguration.POUTaskConfigs.Count];
            foreach (var t in controllerConfiguration.POUTaskConfigs.Values)
            {
                _tasks[t.TaskIndex] = new TaskMetadata(this, t);
            }
            
        }
        public Encoding Encoding
        {
            get
            {
                return _encoding;
            }
        }

        public ControllerConfiguration ControllerConfiguration
        {
            get
            {
                return _controllerConfiguration;
            }
        }
        public static string TranslitePath(string path) => Transliter.TranslitePath(path);

        public void AddSubscribedItems(List<ItemSubscribtionEntry> entries)
        {
            foreach(var e in entries)
            {
                GetTask(e.ItemDef).AddSubscribedItem(e);
            }
        }

        TaskMetadata GetTask(SubscribeItemDef itemDef)
        {
            return _tasks[itemDef.TaskIndex];
        }

        /// <summary>
        /// Splits the stream into consecutive runs of records from one task. Example: task 0
        /// records of size 4 and 2 start at 0 and 21, and a task 1 record of size 1 starts at 40
        /// and ends at 58. At 40, bytes 0..40 go to task 0; at 58, bytes 40..58 go to task 1.
        /// </summary>
        public List<ComplexData> GetData(MemoryStream memoryStream, Dictionary<int, ItemSubscribtionEntry> subscribeEntries)
        {
            var result = new List<ComplexData>();
            var bytes = memoryStream.ToArray();
            int offset = 0;
            int taskBlockStart = 0;
            short prevTaskId = -1;
            while (true)
            {
                // Reading past the end gives id 0, which flushes the last run and ends the loop.
                var itemId = (offset < bytes.Length)?BitConverter.ToInt32(bytes, offset):0;
                short taskId = -1;
                if (subscribeEntries.TryGetValue(itemId, out var entry))
                {
                    taskId = entry.ItemDef.TaskIndex;
                }
                if (prevTaskId != taskId)
                {
                    // Ids missing from subscribeEntries get task -1: they close the current run,
                    // and their bytes are skipped because a -1 run is never flushed.
                    if (prevTaskId != -1)
                    {
                        int taskDataSize = offset - taskBlockStart;
                        // The four extra bytes stay zero and end the block with a zero id.
                        var taskData = new byte[taskDataSize + 4];//4 байта для финального нуля
                        Array.Copy(bytes, taskBlockStart, taskData, 0, taskDataSize);
                        result.AddRange(_tasks[prevTaskId].GetData(taskData, subscribeEntries));
                    }
                    taskBlockStart = offset;
                    prevTaskId = taskId;
                }
                if (itemId == 0) break;
                var size = BitConverter.ToInt32(bytes, offset + (ValueDataHeaderSize - 4));
                offset += ValueDataHeaderSize + size;
            }
            return result;
        }


        #region Написание данных для отправки
        /// <summary>
        /// Layout: item id, hash, then the transliterated path written by the configuration's
        /// string writer.
        /// </summary>
        public byte[] GetItemDefCommandBytes(SubscribeItemDef itemDef, int hash)
        {
            var path = TranslitePath(itemDef.PathInItem);
            MemoryStream ms = new MemoryStream();
            var writer = new BinaryWriter(ms);
            writer.Write(itemDef.ItemId);
            writer.Write(hash);
            ControllerConfiguration.BinaryWriter.Write(writer, path, false);
            return ms.ToArray();
        }
        /// <summary>
        /// Writes a task-count byte, then for each group a task byte, an Int16 size and the data.
        /// The count and sizes start as placeholders and are patched once known, so the stream must
        /// be seekable. Once a task clears allHandled, no further groups are written. Written items
        /// are removed from datas, and the rest wait for a later call.
        /// </summary>
        public void WriteData(BinaryWriter writer, List<ComplexData> datas, int maxSize)
        {
            var taskGroups = datas.GroupBy(data => data.ItemDef.TaskIndex).ToArray();
            var taskCountPos = writer.Seek(0, SeekOrigin.Current);
            writer.Write((byte)0);
            var handledData = new List<ComplexData>();
            int taskCount = 0;
            bool allHandled = true;
            foreach(var g in taskGroups)
            {
                if (!allHandled) break;
                writer.Write((byte)g.Key);
                var taskDataSizeOffset = writer.Seek(0, SeekOrigin.Current);
                writer.Write((Int16)0);
                var dataSize = _tasks[g.Key].WriteData(writer, g, maxSize, handledData, ref allHandled);
                writer.Seek((int)taskDataSizeOffset, SeekOrigin.Begin);
                writer.Write((Int16)dataSize);
                ++taskCount;
            }
            writer.Seek((int)taskCountPos, SeekOrigin.Begin);
            writer.Write((byte)taskCount);
            // Goes back to the end so later writes append after this block.
            writer.Seek(0, SeekOrigin.End);
            foreach (var data in handledData)
            {
                datas.Remove(data);
            }
        }

        public bool TryGetItemDefHash(SubscribeItemDef itemDef, out int hash)
        {
            return GetTask(itemDef).TryGetItemDefHash(itemDef, out hash);
        }

        /// <summary>
        /// Uses the same layout and patching as WriteData, for POU calls.
        /// </summary>
        public void WritePouCalls(BinaryWriter writer, List<PouCallData> pousToCall, int maxSize)
        {
            var taskGroups = pousToCall.GroupBy(data => data.ItemDef.TaskIndex).ToArray();
            var taskCountPos = writer.Seek(0, SeekOrigin.Current);
            writer.Write((byte)0);
            var handledData = new List<PouCallData>();
            int taskCount = 0;
            bool allHandled = true;
            foreach (var g in taskGroups)
            {
                if (!allHandled) break;
                writer.Write((byte)g.Key);
                var taskDataSizeOffset = writer.Seek(0, SeekOrigin.Current);
                writer.Write((Int16)0);
                var dataSize = _tasks[g.Key].WritePouCalls(writer, g, maxSize, handledData, ref allHandled);
                writer.Seek((int)taskDataSizeOffset, SeekOrigin.Begin);
                writer.Write(dataSize);
                ++taskCount;
            }
            writer.Seek((int)taskCountPos, SeekOrigin.Begin);
            writer.Write((byte)taskCount);
            writer.Seek(0, SeekOrigin.End);
            foreach (var data in handledData)
            {
                pousToCall.Remove(data);
            }
        }
        #endregion

        #region Чтение объекта из переменной
        /// <summary>
        /// Checks run in order and the first match wins, so ANY_ELEMENTARY comes last and reads the
        /// remaining elementary types as a double. Dates come as FILETIME ticks converted to UTC.
        /// TIME comes as milliseconds in a double. Enums take one byte. Strings are an Int16 length
        /// followed by bytes in the controller's encoding.
        /// </summary>
        public object ReadObject(BinaryReader br, int size, IType dataType)
        {
            object value;
            //По этому типу пытаемся выбрать способ чтения. 
            if (dataType.IsDerivedFrom(ElementaryType.BOOL))
            {
                value = br.ReadBoolean();
            }
            else if (dataType.IsDerivedFrom(ElementaryType.ANY_DATE))
            {
                value = ConversionUtils.FILETIMELongToDateTimeUtc(br.ReadInt64());
            }
            else if (dataType.IsDerivedFrom(ElementaryType.TIME))
            {
                value = TimeSpan.FromMilliseconds(br.ReadDouble());
            }
            else if(dataType is EnumeratedType)
            {
                value = (byte)br.ReadByte();
            }
            else if (dataType.IsDerivedFrom(ElementaryType.ANY_STRING))
            {
                var stringLen = br.ReadInt16();
                var stringBytes = br.ReadBytes(stringLen);
                value = _encoding.GetString(stringBytes);
            }
            else if (dataType.IsDerivedFrom(ElementaryType.ANY_ELEMENTARY))
            {
                value = br.ReadDouble();
            }
            else
            {
                throw new NotImplementedException($"Чтение не подерживается для Типа {dataType}");
            }
            // When the value-type service maps the type to a .NET type, the raw value is converted
            // to it.
            var netType = ValueTypeService.GetNetValueType(dataType);
            if(netType != null)
                value = ConversionUtils.Convert(value, netType);

            return value;
        }

        public void Dispose()
        {
            foreach (var t in _tasks)
                t.Dispose();
        }
        #endregion
    }
}
