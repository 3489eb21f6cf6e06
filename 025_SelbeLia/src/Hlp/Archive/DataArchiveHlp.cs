using System;
using System.Collections;
using OpcCom.Hda;

namespace SelbeLia.Hlp.Archive
{
    /// <summary>
    /// Layer numbers passed to IArchiveItem.Read and AddRequest as the preferred layer.
    /// </summary>
    public class DataArchiveConst
    {
        public const int LayerRTData = 0;
        public const int LayerRawData = 1;
    }

    /// <summary>
    /// Хелпер для работы с данными архивов
    /// </summary>
    /// <remarks>
    /// Необходимо обязательно вызывать <see cref="Dispose"/> для освобождения ресурсов
    /// </remarks>
    public class DataArchiveHlp : IDisposable
    {
        /// <summary>
        /// Set to null in Dispose, so the ArchiveCommon and DataArchive casts return null after
        /// disposal.
        /// </summary>
        private object _dataArchive;
        /// <summary>
        /// Caches one pin per id; GetPin reuses an existing entry and RemovePin drops it.
        /// </summary>
        Hashtable _pinById = new Hashtable();
        readonly bool _autoDisposed;
        private bool _disposed;
        readonly Server _hdaServer;
        readonly Mode _mode;

        /// <summary>
        /// Leaves the HDA server and archive unset, so pin and archive members fail on an instance
        /// built this way.
        /// </summary>
        public DataArchiveHlp()
        {
            
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="dataArchive">Объект архива</param>
        /// <param name="runtimeMode">Использовать ли runtime mode</param>
        public DataArchiveHlp(object dataArchive, bool runtimeMode)
            : this(dataArchive, runtimeMode, false)
        {

        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="dataArchive">Объект архива</param>
        /// <param name="runtimeMode">Использовать ли runtime mode</param>
        /// <param name="autoDisposed">Активировать авторимовинг</param>
        public DataArchiveHlp(object dataArchive, bool runtimeMode, bool autoDisposed)
        {
            _dataArchive = dataArchive;
            _autoDisposed = autoDisposed;

            _mode = runtimeMode ? Mode.Runtime : Mode.Design;
            // One HDA server wraps this archive and is shared by all of its pins.
            _hdaServer = new Server(dataArchive, false);
        }

        /// <summary>
        /// Получить объект пина для работы с данными канала
        /// </summary>
        /// <param name="id">Id пина</param>
        /// <returns>Хелпер для работы с данными</returns>
        public PinDataArchiveHlp GetPin(int id)
        {
            return GetPin(id, null);
        }

        /// <summary>
        /// Получить объект пина для работы с данными канала
        /// </summary>
        /// <param name="id">Id пина</param>
        /// <param name="itemHandle">Хэндл общего элемента архива</param>
        /// <returns>Хелпер для работы с данными</returns>
        public PinDataArchiveHlp GetPin(int id, IArchiveItemHandle itemHandle)
        {
            CheckForDisposed();
            if (!_pinById.ContainsKey(id))
                _pinById[id] = new PinDataArchiveHlp(this, id, _autoDisposed) { ItemHandle = itemHandle };
            return (PinDataArchiveHlp)_pinById[id];
        }

        private void CheckForDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// Called by a pin while it disposes; removing an id that is not present does nothing.
        /// </summary>
        public void RemovePin(int id)
        {
            _pinById.Remove(id);
        }

        #region Properties
        /// <summary>
        /// Количество активных пинов
        /// </summary>
        public int PinsCount
        {
            get { return _pinById.Count; }
        }

        /// <summary>
        /// Архив
        /// </summary>
        public SelbeLiaLib.IArchiveCommon ArchiveCommon
        {
            get { return (SelbeLiaLib.IArchiveCommon)_dataArchive; }
        }

        public Server HdaServer
        {
            get { return _hdaServer; }
        }

        /// <summary>
        /// Элемент дерева объектов проекта, который использует архив
        /// </summary>
        public SelbeLiaLib.ITreeItem ObjectItem
        {
            get
            {
                CheckForDisposed();
                return (SelbeLiaLib.ITreeItem)ArchiveCommon.ObjectItem;
            }
            set
            {
                CheckForDisposed();

                ArchiveCommon.ObjectItem = value;
            }
        }

        /// <summary>
        /// Максимальный размер архива, Mb
        /// </summary>
        public double MaxSize
        {
            get
            {
                CheckForDisposed();

                return ArchiveCommon.MaxSize;
            }
            set
            {
                CheckForDisposed();

                ArchiveCommon.MaxSize = value;
            }
        }

        /// <summary>
        /// Максимальный период хранения данных
        /// </summary>
        public TimeSpan MaxTime
        {
            get
            {
                CheckForDisposed();

                // The archive keeps the period as fractional days, for example 1.5 means 36 hours.
                return TimeSpan.FromDays(ArchiveCommon.MaxTime);
            }
            set
            {
                CheckForDisposed();

                ArchiveCommon.MaxTime = value.TotalDays;
            }
        }

        /// <summary>
        /// Флаг работы в runtime режиме
        /// </summary>
        public bool RuntimeMode
        {
            set
            {
                CheckForDisposed();

                ArchiveCommon.RuntimeMode = value ? 1 : 0;
            }
        }

        /// <summary>
        /// Архив освобожден
        /// </summary>
        public bool Disposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// Интерфейс <see cref="SelbeLiaLib.IDataArchive"/> архива
        /// </summary>
        public SelbeLiaLib.IDataArchive DataArchive
        {
            get { return (SelbeLiaLib.IDataArchive)_dataArchive; }
        }
        #endregion

        /// <summary>
        /// Освободить ресурсы, связанные с архивом
        /// </summary>
        /// <remarks>
        /// Все активные пины будут удалены
        /// </remarks>
        public void Dispose()
        {
            if (_disposed) return;

            _disposed = true;
            var pins = new ArrayList(_pinById.Values);
            foreach (PinDataArchiveHlp pin in pins)
            {
                // Passing true stops auto-disposed pins from calling this Dispose again.
                pin.Dispose(true);
            }
            if (_pinById.Count > 0)
            {
                _pinById.Clear();
            }
            // Only design mode detaches the tree item; in runtime mode the archive keeps it.
            if (_mode == Mode.Design)
            {
                try
                {
                    ArchiveCommon.ObjectItem = null;
                }
                catch (Exception exception)
                {
                    AlvaVio.Library.TimedTrace.WriteException(false, exception);
                }
            }
            _dataArchive = null;
        }

        private enum Mode
        {
            Design,
            Runtime
        }
    }
}
