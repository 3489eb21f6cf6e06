/*
 * Writes the LuaLib block body as an int length followed by that many bytes, both taken from a
 * new, empty MemoryStream, so the length is 0 and no bytes follow.
 */
using System.IO;
using AlvaVio.Library;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public class LuaLibraryExtraBlockBase : ExtraBlockBase
    {
        public LuaLibraryExtraBlockBase(ControllerConfig config) 
            : base(config, ExtraBlockID.LuaLib, 1)
        {
        }

        public override void WriteBody(BinaryWriter w)
        {
            var data = new MemoryStream();

            w.Write((int) data.Length);
            w.Write(data.ToArray());
        }

    }
}
