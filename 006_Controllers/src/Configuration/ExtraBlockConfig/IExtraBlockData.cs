/*
 * Lets an ExtraBlockData value write its own binary form instead of ToString text.
 */
using System.IO;
using AlvaVio.Library;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public interface IExtraBlockData
    {
        void Write(BinaryWriterHlp writerHlp, BinaryWriter w);
    }
}
