/*
 * Named values written as the Data block. The indexer returns null for unknown names and
 * overwrites on a repeated name. WriteBody writes the entry count, then one record per entry: a
 * leading int with the record's total size, the key string, and then the value. A value that
 * implements IExtraBlockData writes itself; any other value is written as its ToString text.
 */
using System.Collections.Generic;
using System.IO;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public class ExtraBlockData : ExtraBlockBase
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public ExtraBlockData(ControllerConfig config, short version = 1)
            : base(config, ExtraBlockID.Data, version)
        {
        }

        public object this[string name]
        {
            get
            {
                object value;
                if (_data.TryGetValue(name, out value))
                    return value;
                return null;
            }
            set { _data[name] = value; }
        }

        public override void WriteBody(BinaryWriter w)
        {
            w.Write(_data.Count);

            foreach (var data in _data)
            {
                // Size placeholder, patched after the record in the same way as the block header;
                // the size counts these 4 bytes too.
                int startPos = (int)w.BaseStream.Position;
                w.Write((int)0);
                _config.BinaryWriter.Write(w, data.Key, true);
                var extraData = data.Value as IExtraBlockData;
                if (extraData != null)
                    extraData.Write(_config.BinaryWriterUTF8, w);
                else
                {
                    var sValue = data.Value.ToString();
                    _config.BinaryWriter.Write(w, sValue, true);
                }

                int endPos = (int) w.BaseStream.Position;
                w.Seek(startPos, SeekOrigin.Begin);
                w.Write(endPos - startPos);
                w.Seek(endPos, SeekOrigin.Begin);
            }
        }
    }
}
