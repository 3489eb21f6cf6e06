/*
 * Base for the extra blocks appended to a controller's binary configuration. Each block carries an
 * id, a version and the owning ControllerConfig that subclasses read from. WriteBinaryConfig
 * writes a fixed header, calls the overridable WriteBody, then seeks back to patch the header's
 * length field, so the target stream must support seeking.
 */
using System;
using System.IO;
using AlvaVio.Library;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public class ExtraBlockBase
    {
        public enum ExtraBlockID : short
        {
            ParamsID = 1,
            FbByTasksIDs,
            LuaLib,
            Props,
            Data
        }

        private readonly ExtraBlockID _id;

        private short _version;
        protected readonly ControllerConfig _config;

        public ExtraBlockBase(ControllerConfig config, ExtraBlockID id, short version)
        {
            _id = id;
            _version = version;
            _config = config;
        }

        public ExtraBlockID Id
        {
            get { return _id; }
        }

        public short Version
        {
            get { return _version; }
            set
            {
                _version = value;
            }
        }

        public virtual void WriteBody(BinaryWriter w)
        {

        }

        public void WriteBinaryConfig(BinaryWriter w)
        {
            int startPos = (int)w.BaseStream.Position;
            w.Write((int) 0);//Длина
            w.Write((short) Id);//Идентификатор блока
            w.Write(_version); //Версия конфига блока
            //Резерв
            w.Write(new byte[16]);
            
            WriteBody(w);

            // The length includes the 24-byte header (4 for length, 2 for id, 2 for version, 16
            // reserved), so an empty body gives 24.
            int curPos = (int)w.BaseStream.Position;
            w.Seek(startPos, SeekOrigin.Begin);
            w.Write(curPos - startPos);
            w.Seek(curPos, SeekOrigin.Begin);
        }
    }
}
