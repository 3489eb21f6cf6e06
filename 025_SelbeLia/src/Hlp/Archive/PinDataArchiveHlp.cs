using System;
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Types;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using Opc.Hda;

namespace SelbeLia.Hlp.Archive
{
    /// <summary>
    /// Хелпер для работы с данными, которые хранятся в архиве
    /// </summary>
    /// <remarks>
    /// Требуется обязательно вызывать <see cref="Dispose"/> для освобождения ресурсов.
    /// </remarks>
    public class PinDataArchiveHlp : IDisposable
    {
        /// <summary>
        /// Set by DataArchiveHlp.GetPin only when that call creates the pin.
        /// </summary>
        public IArchiveItemHandle ItemHandle;
        readonly int _id;
        readonly bool _autoDisposed;
        private readonly IArchiveItem _archiveItem;
        readonly DataArchiveHlp _dataArchive;
        Opc.ItemIdentifier[] _serverItem;
        private bool _disposed;
        private bool _firstInsert = true;
        /// <summary>
        /// Used by Read and AddRequest in the in-memory case when no timeout is given.
        /// </summary>
        private TimeSpan _readTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Конструктор для канала, использующего данные в оперативной памяти
        /// </summary>
        /// <param name="archiveItem"></param>
        public PinDataArchiveHlp(IArchiveItem archiveItem)
        {
            _archiveItem = archiveItem;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="dataArchive">Архив, в котором доступен канал</param>
        /// <param name="id">Id канала в архиве</param>
        /// <param name="autoDisposed">Автоматически освобождать пин при освобождении архива, если не осталось других пинов</param>
        public PinDataArchiveHlp(DataArchiveHlp dataArchive, int id, bool autoDisposed)
        {
            _id = id;
            _autoDisposed = autoDisposed;
            _dataArchive = dataArchive;
            // The HDA item name is "#" followed by the channel id, for example "#42" for id 42.
            var item = new Opc.ItemIdentifier(string.Format("#{0}", id));
            _serverItem = _dataArchive.HdaServer.CreateItems(new[] { item });
        }

        #region Properties
        /// <summary>
        /// Элемент архива для пинов, использующих данные в оперативной памяти
        /// </summary>
        public IArchiveItem ArchiveItem
        {
            get { return _archiveItem; }
        }

        /// <summary>
        /// Архив, в котором доступен канал
        /// </summary>
        public DataArchiveHlp Archive
        {
            get
            {
                if(_archiveItem != null)
                    throw new InvalidOperationException("Используется ArchiveItem");
                return _dataArchive;
            }
        }

        /// <summary>
        /// Освобожден ли объект пина
        /// </summary>
        public bool Disposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// Время последнего сообщения из архива
        /// </summary>
        public DateTime LastItemTime
        {
            get
            {
                if (_archiveItem != null)
                {
                    return _archiveItem.LastTime;
                }
                // This value arrives as a FILETIME and is converted to UTC.
                return this.Archive.DataArchive.get_LastItemTime(_id).FILETIMEToDateTimeUtc();
            }
        }

        /// <summary>
        /// Время первого сообщения в архиве
        /// </summary>
        public DateTime FirstItemTime
        {
            get
            {
                if (_archiveItem != null)
                {
                    return _archiveItem.FirstTime;
                }
                var res = this.Archive.DataArchive.get_FirstItemTime(_id);
                // An OLE date of 0 means there is no data and gives DateTime.MinValue; any other
                // value is read as local time and converted to UTC.
                return res.ToOADatePrecise() == 0 ? DateTime.MinValue : DateTime.SpecifyKind(res, DateTimeKind.Local).ToUniversalTime();
            }
        }

        /// <summary>
        /// Таймаут чтения данных
        /// </summary>
        public TimeSpan ReadTimeout
        {
            get { return _readTimeout; }
            set { _readTimeout = value; }
        }
        #endregion

        /// <summary>
        /// Прочитать данные из архива
        /// </summary>
        /// <param name="startTime">Начальное время выборки</param>
        /// <param name="endTime">Конечное время выборки</param>
        /// <returns>Массив данных</returns>
        public PinValue[] Read(DateTime startTime, DateTime endTime)
        {
            return Read(startTime, endTime, false);
        }

        /// <summary>
        /// Прочитать данные из архива
        /// </summary>
        /// <param name="startTime">Начальное время выборки</param>
        /// <param name="endTime">Конечное время выборки</param>
        /// <param name="includeBounds">Включать ли время границы выборки в результат</param>
        /// <returns>Массив данных</returns>
        public PinValue[] Read(DateTime startTime, DateTime endTime, bool includeBounds)
        {
            return Read(startTime, endTime, 0, includeBounds);
        }

        /// <summary>
        /// Прочитать данные из архива
        /// </summary>
        /// <param name="startTime">Начальное время выборки</param>
        /// <param name="endTime">Конечное время выборки</param>
        /// <param name="maxValues">Максимально возвращаемое значений, 0 - считывать все</param>
        /// <param name="includeBounds">Включать ли время границы выборки в результат</param>
        /// <returns>Массив данных</returns>
        public PinValue[] Read(DateTime startTime, DateTime endTime, int maxValues, bool includeBounds)
        {
            if (_archiveItem != null)
            {
                return _archiveItem.Read(new Interval(startTime, endTime), includeBounds, maxValues, DataArchiveConst.LayerRTData, true, ReadTimeout);
            }
            CheckForDisposed();

            ItemValueCollection values = this.Archive.HdaServer.ReadRaw(new Opc.Hda.Time(startTime), new Opc.Hda.Time(endTime), maxValues, includeBounds, _serverItem)[0];
            PinValue[] res = new PinValue[values.Count];
            for (int i = 0; i < res.Length; i++)
            {
                ItemValue val = values[i];
                res[i] = new PinValue(val.Value, new PinQuality((ushort)val.Quality.GetCode()),
                                      val.Timestamp);
            }

            return res;
        }

        /// <summary>
        /// Прочитать данные из архива
        /// </summary>
        /// <param name="startTime">Начальное время выборки</param>
        /// <param name="endTime">Конечное время выборки</param>
        /// <param name="maxValues">Максимально возвращаемое значений, 0 - считывать все</param>
        /// <param name="includeBounds">Включать ли время границы выборки в результат</param>
        /// <param name="prefferedLayer">см. <see cref="IArchiveItem.Read"/></param>
        /// <param name="scanOtherLayers">см. <see cref="IArchiveItem.Read"/></param>
        /// <param name="timeOut">Таймаут чтения данных</param>
        /// <returns>Массив данных</returns>
        public PinValue[] Read(DateTime startTime, DateTime endTime, int maxValues, bool includeBounds, int prefferedLayer, bool scanOtherLayers, TimeSpan timeOut)
        {
            // This overload works only with an in-memory item.
            if (_archiveItem == null)
                throw new NotSupportedException();
            return _archiveItem.Read(new Interval(startTime, endTime), includeBounds, maxValues, prefferedLayer, scanOtherLayers, timeOut);
        }

        /// <summary>
        /// Запрос данных из других архивов
        /// </summary>
        /// <param name="period">Будет считан период данных +-period относительно текущего времени, <see cref="TimeSpan.Zero"/> = весь период</param>
        public void RequestData(TimeSpan period)
        {
            // Does nothing when there is no in-memory item.
            if (_archiveItem == null)
                return;
            _archiveItem.RequestData(period);
        }
        
        /// <summary>
        /// Добавить запрос на получение данных при их отсутствии локально
        /// </summary>
        /// <param name="startTime">Начальное время выборки</param>
        /// <param name="endTime">Конечное время выборки</param>
        /// <param name="includeBounds">Включать ли время границы выборки в результат</param>
        /// <returns>Запрос создан</returns>
        public bool AddRequest(DateTime startTime, DateTime endTime, bool includeBounds)
        {
            // Always returns true when there is no in-memory item, since no request is needed
            // there.
            return _archiveItem == null || _archiveItem.AddRequest(new Interval(startTime, endTime), includeBounds, DataArchiveConst.LayerRTData, true, ReadTimeout);
        }

        /// <summary>
        /// Добавить запрос на получение данных при их отсутствии локально
        /// </summary>
        /// <param name="startTime">Начальное время выборки</param>
        /// <param name="endTime">Конечное время выборки</param>
        /// <param name="includeBounds">Включать ли время границы выборки в результат</param>
        /// <param name="prefferedLayer">см. <see cref="IArchiveItem.Read"/></param>
        /// <param name="scanOtherLayers">см. <see cref="IArchiveItem.Read"/></param>
        /// <param name="timeOut">Таймаут запроса</param>
        /// <returns>Запрос создан</returns>
        public bool AddRequest(DateTime startTime, DateTime endTime, bool includeBounds, int prefferedLayer, bool scanOtherLayers, TimeSpan timeOut)
        {
            return _archiveItem == null || _archiveItem.AddRequest(new Interval(startTime, endTime), includeBounds, prefferedLayer, scanOtherLayers, timeOut);
        }

        /// <summary>
        /// Добавить массив значений в конец архива
        /// </summary>
        /// <param name="pinValues">Массив значений</param>
        /// <remarks>
        /// <para>После добавления данных будет вызван метод <see cref="IDataArchive.SetItemWriteMode(int,SelbeLiaLib.EDataArchiveWriteMode,double,double,uint)"/>
        /// с аргументом <see cref="EDataArchiveWriteMode.arcKeepCurVal"/>.</para>
        /// </remarks>
        public void Add(PinValue[] pinValues)
        {
            if (_archiveItem != null)
            {
                _archiveItem.WriteToEnd(pinValues);
                return;
            }
            CheckForDisposed();
            var coll = new ItemValueCollection(_serverItem[0]);
            foreach (PinValue value in pinValues)
            {
                var item = new Opc.Hda.ItemValue
                               {
                                   Quality =
                                       new Opc.Da.Quality
                                           ((short)value.Quality.AllQualityBits),
                                   Timestamp = value.Time,
                                   Value = value.Value
                               };
                coll.Add(item);
            }

            #region [DEV-17925] Ошибка при сохранении Hda-данных (архива аналоговых сигналов) в случае переполнения, не описанного в конфигураторе проекта

            //добавление значений в архив напрямую через массив хендлов может приводить
            //к переполнению архива, так как вместо внутреннего Id канала в архиве записывается 0
            var serverItem = _serverItem[0];
            // The handle is swapped for the channel id only for the duration of Insert. If Insert
            // throws, the original handle is still restored in the finally block.
            var serverHandle = serverItem.ServerHandle;
            serverItem.ServerHandle = _id;

            // Only the first Add switches to keep-current-value mode; a second Add on this pin
            // does not set the mode again.
            if (_firstInsert)
            {
                _firstInsert = false;
                //если мы не поставим для первого обращения режим KeepCurValue
                //то будет объявлен переход архива не онлайн, что грозит переходом каналов с 
                //типом записи Change на запись при добавлении как при объявлении старта проекта
                //подробнее тут: DataArchive::get_WriteMode
                SetItemWriteMode(EDataArchiveWriteMode.arcKeepCurVal, 0, 0, 0);
            }

            //внутрь метода грузятся только значения с типом записи WrCyclic и со значением, не равным 0
            //для остальных типов записи кидаем исключение, но проверку его наличия можно не делать
            try
            {
                this.Archive.HdaServer.Insert(new [] {coll}, false);
            }
            finally
            {
                serverItem.ServerHandle = serverHandle;
            }

            #endregion [DEV-17925] Ошибка при сохранении Hda-данных (архива аналоговых сигналов) в случае переполнения, не описанного в конфигураторе проекта
        }

        /// <summary>
        /// Записать значение в конец архива
        /// </summary>
        /// <param name="value">Записываемое в архив значение</param>
        public void Write(PinValue value)
        {
            if (_archiveItem == null)
                throw new NotSupportedException();
            _archiveItem.Write(value);
        }

        /// <summary>
        /// Works only for pins backed by the archive; the in-memory case throws.
        /// </summary>
        public void SetItemWriteMode(EDataArchiveWriteMode mode, double deadband, double param, uint flags)
        {
            if (_archiveItem != null)
                throw new NotImplementedException();
            this.Archive.DataArchive.SetItemWriteMode(_id, mode, deadband, param, flags);
        }

        /// <summary>
        /// Reads aggregate 2 over the whole interval and divides it by 1000, so a raw value of 5000
        /// gives 5. Returns 0 for in-memory pins or when there is no result.
        /// </summary>
        public double CalculculateIntegral(DateTime startTime, DateTime endTime)
        {
            if (_archiveItem != null)
                return 0;
            CheckForDisposed();
            var itemProcessed = new Opc.Hda.Item(_serverItem[0]);
            itemProcessed.AggregateID = 2;
            var result = this.Archive.HdaServer.ReadProcessed(new Opc.Hda.Time(startTime), new Opc.Hda.Time(endTime), 0, new[] { itemProcessed });
            if (result.Length < 1)
                return 0;
            if (result[0].Count < 1)
                return 0;
            // Unboxes the value, which throws InvalidCastException if it is not a boxed double.
            return (double)result[0][0].Value / 1000.0;
        }

        private void CheckForDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// dataArchiveDisposing is true when the owning archive is disposing; it stops the pin from
        /// disposing that archive again.
        /// </summary>
        public void Dispose(bool dataArchiveDisposing)
        {
            if (_disposed) return;
            _disposed = true;
            // In-memory pins hold no HDA items, so marking them disposed is enough.
            if (_archiveItem != null)
                return;
            try
            {
                this.Archive.HdaServer.ReleaseItems(_serverItem);
            }
            catch (Exception exception)
            {
                AlvaVio.Library.TimedTrace.WriteException(false, exception);
            }
            _serverItem = null;
            _dataArchive.RemovePin(_id);
            if (dataArchiveDisposing) return;
            //если архив не был уже освобожден и данный пин под автоосвобождением
            //и в архиве больше нет пинов, то освободить и его
            if (_autoDisposed && _dataArchive.PinsCount == 0)
            {
                _dataArchive.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(false);
        }
    }
}
