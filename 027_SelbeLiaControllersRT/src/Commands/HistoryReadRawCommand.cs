/*
 * Reads raw archived values for several items over a time range in one request. The request
 * carries the flags, start and end as UTC file times, MaxContextSize, a reserved int, the item
 * count and, per item, its subscription id and 8-byte continuation point. The reply is parsed
 * little-endian in the same item order. For each item the id must match, followed by its status
 * code, a new continuation point and its values. Each value is a file time, a status code, two
 * ints and an object decoded by ComplexDataExchangeProtocol for the item's DataType.
 */
using AlvaVio.Library.Collections;
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SelbeLia.Controllers.RT.Commands
{
    public class HistoryReadRawCommand : SubscribeControlCommand
    {
        protected readonly List<ArchiveItemData> _datas;

        public HistoryReadRawCommand(ControllerSession session, global::Controllers.RT.ControllerDriver driver,
            IEnumerable<ArchiveItemData> entries, DateTime start, DateTime end, HistoryReadFlags flags) :
            base(session, driver, CommandNumbers.SubscribeControlFunc.HistoryReadRaw)
        {
            // ToList enumerates the input once, but the list holds the caller's objects, so their
            // fields are updated in place and are visible through Datas.
            _datas = entries.ToList();
            var maxLen = driver.Manager.Ability.MaxContextSize;

            AddBytesToCommand((int) flags);
            AddBytesToCommand(start.ToFileTimeUtc());
            AddBytesToCommand(end.ToFileTimeUtc());
            AddBytesToCommand(maxLen);
            AddBytesToCommand(0); // reserved
            // The cast to short wraps counts above 32767.
            AddBytesToCommand((short) _datas.Count);

            foreach (var data in _datas)
            {
                AddBytesToCommand(data.Entry.ItemSubscribtionId);
                AddBytesToCommand(data.ContinuationPoint);
            }
            AddBytesToCommand((short) 0);

            AddCrcToMessage();
            // Zero here, as in the variable-length case of GetVarsForSubscribeCommand, since the
            // reply size depends on how many values come back.
            _replyMessageLength = 0;
        }

        public List<ArchiveItemData> Datas => _datas;

        protected override bool ProcessResult()
        {
            var stream = new MemoryStream(ReplyMessage);
            var br = new BinaryReader(stream);
            // The status byte sits at offset 3 and a non-zero value means the controller reported an error;
            // the 32-bit status code follows it.
            br.BaseStream.Seek(3, SeekOrigin.Begin);
            var status = br.ReadByte();
            if (status != 0)
            {
                return ProcessError($"Ошибка {status}");
            }
            var statusCode = br.ReadUInt32();
            foreach (var data in _datas)
            {
                var id = br.ReadInt32();
                // Any mismatch stops parsing; items already processed keep their new data.
                if (id != data.Entry.ItemSubscribtionId)
                {
                    return ProcessError($"Ответ для {id} вместо {data.Entry.ItemSubscribtionId}");
                }

                data.StatusCode = br.ReadUInt32();
                data.ContinuationPoint = br.ReadBytes(8);
                var valuesCount = br.ReadInt32();
                // Each value needs at least 20 bytes before its data (8 + 4 + 4 + 4), so 200
                // remaining bytes allow at most 10 values. A negative or larger count fails before
                // the array is allocated.
                if (valuesCount < 0 || valuesCount > (stream.Length - stream.Position) / 20)
                {
                    return ProcessError($"Неверное число значений {valuesCount}");
                }
                var values = new ArchiveValue[valuesCount];
                for (var j = 0; j < valuesCount; j++)
                {
                    var val = new ArchiveValue();
                    val.Time = DateTime.FromFileTimeUtc(br.ReadInt64());
                    val.StatusCode = br.ReadUInt32();
                    var pos = br.ReadInt32();
                    var len = br.ReadInt32();
                    val.Value = _session.SubscribeControlDriver.ComplexDataExchangeProtocol.ReadObject(br, len, data.Entry.DataType);
                    values[j] = val;
                }

                data.Values = values;
            }

            return true;
        }
    }
}
