using System;
using System.IO;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop.WinAPI;

namespace AlvaVio.Library.Persistence
{
#pragma warning disable 618
    /// <summary>
    /// Объект COM, хранящий свое состояние в потоке (IPersistStreamInit) в виде XML своих
    /// открытых полей и свойств (PersistStreamWorker); наследники уточняют InitObject,
    /// OnLoadComplete и OnSaveStarting.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public abstract class PersistStreamImpl : IPersistStreamInit
    {
        /// <summary>
        /// Состояние изменено после последнего сохранения.
        /// </summary>
        [NonSerialized]
        protected bool _dirty;

        /// <summary>
        /// Начальное состояние нового объекта.
        /// </summary>
        protected virtual void InitObject()
        {
        }

        protected virtual void OnLoadComplete()
        {
        }

        protected virtual void OnSaveStarting()
        {
        }

        void IPersistStreamInit.GetClassID(out Guid pClassID)
        {
            pClassID = GetType().GUID;
        }

        int IPersistStreamInit.IsDirty()
        {
            return _dirty ? 0 : 1;
        }

        void IPersistStreamInit.Load(UCOMIStream pStm)
        {
            var data = new MemoryStream();
            var buffer = new byte[4096];
            var readPtr = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                while (true)
                {
                    pStm.Read(buffer, buffer.Length, readPtr);
                    var read = Marshal.ReadInt32(readPtr);
                    if (read <= 0)
                        break;
                    data.Write(buffer, 0, read);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(readPtr);
            }
            data.Position = 0;
            PersistStreamWorker.GetWorkerForObject(this).Load(data);
            _dirty = false;
            OnLoadComplete();
        }

        void IPersistStreamInit.Save(UCOMIStream pStm, bool fClearDirty)
        {
            var data = SaveData();
            pStm.Write(data, data.Length, IntPtr.Zero);
            if (fClearDirty)
                _dirty = false;
        }

        void IPersistStreamInit.GetSizeMax(out long pCbSize)
        {
            pCbSize = SaveData().Length;
        }

        void IPersistStreamInit.InitNew()
        {
            InitObject();
            _dirty = false;
        }

        private byte[] SaveData()
        {
            OnSaveStarting();
            using (var data = new MemoryStream())
            {
                PersistStreamWorker.GetWorkerForObject(this).Save(data);
                return data.ToArray();
            }
        }
    }
#pragma warning restore 618
}
