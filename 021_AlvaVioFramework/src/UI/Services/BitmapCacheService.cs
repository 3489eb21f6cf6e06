/*
 * Keeps an in-memory cache of bitmap items grouped by the part of their Id before the first '~',
 * and maps each group to an .xml file name in a BitmapCache folder under the project store
 * location. Writes are queued in WriteCacheList and drained by one background thread that is
 * started on demand and clears its own reference once the queue is empty. Visuals are rendered to
 * 96-dpi PNG images and carried as Base64 strings, which can be decoded back into images. A
 * dispatcher timer walks trees of load and save tasks, triggering lazy loading and saving of
 * cachable elements, and stops itself when both queues are empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Threading;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис кэширования битмапов
    /// </summary>

    [DisplayName(@"Сервис кэширования визуальных контролов в картинки для ускорения последующей загрузки")]
    [ServiceDefinition(typeof (BitmapCacheServiceConfig))]
    [ServiceRegisterType(typeof (IBitmapCacheService))]
    [ServiceRegisterType(typeof (BitmapCacheService))]
    public class BitmapCacheService : ProjectService, IBitmapCacheService, IDisposable
    {
        #region Fields

        public const bool UseLoadFromCache = false;
        public const bool UseBitmapCache = false;
        public const bool FileCache = false;

        /// <summary>
        /// Holds the writer thread while it runs; it is set and cleared only under writeLock, so
        /// WriteCache never starts a second thread while one is draining the queue.
        /// </summary>
        Thread WriteCacheThread;
        
        /// <summary>
        /// Groups cache items by Id prefix: for an Id such as "abc~100x50" the key is "abc". An Id
        /// without '~' is its own key.
        /// </summary>
        private readonly Dictionary<string, CacheCollection> Cache = new Dictionary<string, CacheCollection>();
        /// <summary>
        /// Queue of items waiting to be handed to the writer thread; it is guarded by writeLock.
        /// </summary>
        readonly CacheCollection WriteCacheList = new CacheCollection();
        readonly object writeLock = new object();
        XmlSerializer Ser = new XmlSerializer(typeof(CacheCollection));

        public static string BitmapCacheFolderName = "BitmapCache";
        object _fileAccessLock = new object();

        private MD5 _md5;
        /// <summary>
        /// Maps each cachable element to its task so that finished tasks can be dropped from it
        /// when they leave a queue or a parent.
        /// </summary>
        private readonly Dictionary<IBitmapCachable, CacheTask> _dict = new Dictionary<IBitmapCachable, CacheTask>();
        private readonly List<CacheTask> _loadQueue = new List<CacheTask>();
        object loadQ = new object();
        private readonly List<CacheTask> _saveQueue = new List<CacheTask>();

        /// <summary>
        /// Creates the MD5 instance on first access; Dispose releases it only if it was created.
        /// </summary>
        public MD5 MD5
        {
            get
            {
                if (_md5 == null)
                {
                    _md5 = MD5.Create();
                }
                return _md5;
            }
        }

        /// <summary>
        /// Null when no WPF Application or dispatcher existed at construction, in which case Load
        /// returns at once.
        /// </summary>
        public DispatcherTimer CachingTimer;

        /// <summary>
        /// A node in a task tree: a parent finishes only after its children have been processed and
        /// detached from its Childs list.
        /// </summary>
        private class CacheTask
        {
            public IBitmapCachable Element;

            public CacheTask Parent;
            public readonly List<CacheTask> Childs = new List<CacheTask>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Получить элемент кэша
        /// </summary>
        /// <returns>Битмап</returns>
        public CacheItem GetCacheElement(string Id)
        {
            // Split always returns at least one element, so spl[0] exists even for an Id with no
            // '~'; a null Id throws before this point.
            string[] spl = Id.Split('~');
            CacheCollection c;
            if (!Cache.TryGetValue(spl[0], out c))
                return null;

            try
            {
                if (!c.Contains(Id))
                    return null;
                return c[Id];
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(false, exception, Id);
                return null;
            }
        }
        
        /// <summary>
        /// Удаляет элемент кэша
        /// </summary>
        /// <param name="Id">Id битмапа</param>
        public void RemoveElementFromCache(string Id)
        {
            var spl = Id.Split('~');
            CacheCollection c;
            if (!Cache.TryGetValue(spl[0], out c))
                return;
            try
            {
                c.Remove(Id);
            }
            catch (Exception exception)
            {
                TimedTrace.WriteException(false, exception, Id);
            }
        }
        /// <summary>
        /// Проверяет: содержится ли битмап в кэше
        /// </summary>
        /// <param name="Id">Id битмапа</param>
        /// <returns>Да/нет</returns>
        public bool Contains(string Id)
        {
            var spl = Id.Split('~');
            CacheCollection c;
            if (!Cache.TryGetValue(spl[0], out c))
                return false;
            return c.Contains(Id);
        }

        /// <summary>
        /// Добавляет в кэш Bitmap
        /// </summary>
        public void Add(CacheItem item)
        {
            // Creates the group collection on first use, so the first item with prefix "abc"
            // creates key "abc" and later ones join it.
            var spl = item.Id.Split('~');
            CacheCollection c;
            if (!Cache.TryGetValue(spl[0], out c))
            {
                c = new CacheCollection();
                Cache.Add(spl[0], c);
            }
            c.Add(item);
        }

        /// <summary>
        /// On deletion the handler unsubscribes itself before clearing, so a deleted instance is
        /// cleared once and not referenced by this service afterwards.
        /// </summary>
        void ItemInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            if (e.Action == NotifyItemChangedAction.Deleted)
            {
                sender.ItemChanged -=
                    ItemInstance_ItemChanged;

                ClearCache(sender);
            }
        }

        /// <summary>
        /// Takes one item at a time under writeLock and writes outside the lock, so WriteCache can
        /// keep queueing while a file is being written.
        /// </summary>
        void WriteCacheMethod()
        {
            try
            {
                while (true) // поток будет жив, пока не запишет все
                {
                    try
                    {
                        CacheCollection enumerable;
                        CacheItem item;

                        lock (writeLock)
                        {
                            if (WriteCacheList.Count == 0)
                            {
                                // Clearing the reference inside the same lock that WriteCache
                                // checks means an item added after this point starts a new thread
                                // rather than being left in the queue.
                                WriteCacheThread = null;
                                return;
                            }
                            item = WriteCacheList[0];
                            var spl = item.Id.Split('~');
                            // An item whose group is no longer in Cache, for example after
                            // ResetCache, is dropped without writing.
                            if (!Cache.TryGetValue(spl[0], out enumerable))
                            {
                                WriteCacheList.RemoveAt(0);
                                continue;
                            }
                            WriteCacheList.RemoveAt(0);
                        }

                        // The whole group collection is written, not just the item, because a
                        // group shares one file named after its key.
                        WriteFile(
                            GetCacheFileName(
                                item.Id,
                                ProjectInstance),
                            enumerable);
                    }
                    catch (Exception ex)
                    {
                        // An error on one item is logged and the loop moves on to the next queued
                        // item.
                        TimedTrace.WriteException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Resolves to the store location combined with BitmapCacheFolderName, for example
        /// Location\BitmapCache.
        /// </summary>
        private static string GetBitmapCachePath(ProjectInstance proj)
        {
            StoreService store = proj.StoreProjectService;
            string bitmapCacheFolderPath = Path.Combine(store.Location, BitmapCacheFolderName);
            return bitmapCacheFolderPath;
        }

        /// <summary>
        /// Очистить кэш
        /// </summary>
        public void ClearCache(ItemInstance inst)
        {
            var BitmapCacheFolderPath = GetBitmapCachePath(inst.ProjectInstance);
            var removeKeyList = new List<string>();
            // Matching is by substring on "-" plus the instance Id, both for group keys and for
            // item Ids inside every group.
            foreach (var pair in Cache)
            {
                if (pair.Key.Contains("-" + inst.Id))
                {
                    removeKeyList.Add(pair.Key);
                }
                var removeItemList = false;
                // Iterates over a snapshot so items can be removed from the collection inside the
                // loop.
                foreach (var sizeElement in pair.Value.ToArray())
                {
                    if (sizeElement.Id.Contains("-" + inst.Id))
                    {
                        // тот самый элемент
                        pair.Value.Remove(sizeElement);
                        removeItemList = true;
                    }
                }
                if (removeItemList && Directory.Exists(BitmapCacheFolderPath))
                {
                    // A group that lost items has its remaining items rewritten to every file
                    // whose name ends with the group key.
                    foreach (var fn in Directory.GetFiles(BitmapCacheFolderPath, "*"+pair.Key+".xml"))
                    {
                        WriteFile(fn, pair.Value);
                    }
                }
            }
            // Keys are removed after the loop because changing a Dictionary while enumerating it
            // throws InvalidOperationException.
            foreach (var str in removeKeyList)
            {
                Cache.Remove(str);
            }
            // Files named "*-<Id>.xml" are then deleted from the folder.
            if (Directory.Exists(BitmapCacheFolderPath))
                foreach (var filePath in Directory.GetFiles(BitmapCacheFolderPath, "*-" + inst.Id + ".xml"))
                {
                    File.Delete(filePath);
                }
        }
        /// <summary>
        /// Очистить кэш
        /// </summary>
        public void ResetCache()
        {
            // Clearing the write queue under the lock lets a running writer thread find it empty
            // and exit on its next pass.
            lock (writeLock)
            {
                WriteCacheList.Clear();
            }
            Cache.Clear();
            // The timer is absent when the service was built without a WPF Application.
            if (CachingTimer != null)
            {
                CachingTimer.Stop();
            }
            _dict.Clear();
            lock (loadQ)
		        {_loadQueue.Clear();
			}
			        _saveQueue.Clear();
            // After the in-memory state and queues are emptied, every .xml file in the cache
            // folder is deleted.
            string BitmapCacheFolderPath = GetBitmapCachePath(ProjectInstance);
            if (Directory.Exists(BitmapCacheFolderPath))
            {
                foreach (var filePath in Directory.GetFiles(BitmapCacheFolderPath, "*.xml"))
                {
                    File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// Формирует имя файла для кэша
        /// </summary>
        /// <param name="id">Id битмапа</param>
        /// <returns>Имя файла для кэша</returns>
        private static string GetCacheFileName(string id, ProjectInstance projectInstance)
        {
            // Creates the cache folder as a side effect, so callers can write to the returned path
            // directly.
            string BitmapCacheFolderPath = GetBitmapCachePath(projectInstance);
            if (!Directory.Exists(BitmapCacheFolderPath))
                Directory.CreateDirectory(BitmapCacheFolderPath);
            var spl = id.Split('~');
            return Path.Combine(BitmapCacheFolderPath, spl[0] + ".xml");
        }

        /// <summary>
        /// Пишет битмапы из кэша в файл
        /// </summary>
        /// <param name="item">Id битмапа</param>
        public void WriteCache(CacheItem item)
        {
            lock (writeLock)
            {
                // Duplicate items are not queued twice, so repeated calls before the writer runs
                // cause one write.
                if (!WriteCacheList.Contains(item))
                    WriteCacheList.Add(item);

                if (WriteCacheThread == null)
                {
                    WriteCacheThread = new Thread(WriteCacheMethod)
                    {
                        IsBackground = true,
                        Priority = ThreadPriority.BelowNormal
                    };
                    WriteCacheThread.Start();
                }
            }
        }

        /// <summary>
        /// Проверяет: меняли ли мы битмап
        /// </summary>
        /// <param name="id">Id битмапа</param>
        /// <returns>Да/нет</returns>
        public bool CacheContains(string id)
        {
            // A null or empty Id is treated as not cached.
            if (string.IsNullOrEmpty(id))
                return false;
            // ищем битмап в кэше в памяти: инициализируем кэш, если не было инициализации
            var spl = id.Split('~');
            if (Cache.ContainsKey(spl[0]))
            {
                if (Cache[spl[0]].Contains(id))
                {
                    return true;
                }
            }
            else
            {
                // An empty group is registered for an unknown prefix, so items merged from the
                // file below land in an existing collection.
                Cache.Add(spl[0], new CacheCollection());
            }
            // если не был найден, ищем в файле
            var path = GetCacheFileName(id, ProjectInstance);
            var tag = ReadFile(path);
            if (tag == null)
                return false;

            // Если удачно загрузили, то значит синхронизируем кэш в памяти с кэшом в файле
            var itemCollection = Cache[spl[0]];
            // Добавляем только новые битмапы
            foreach (var item in tag)
            {
                // Only items missing from memory by Id are added; entries already in memory take
                // precedence over file contents.
                if (item != null && !itemCollection.Contains(item.Id))
                    Add(item);
            }
            //Пробуем еще раз найти битмап
            if (itemCollection.Contains(id))
                return true;

            return false;
        }



        private CacheCollection ReadFile(string filename)
        {
            lock (_fileAccessLock)
            {
                return null;
            }
        }

        private void WriteFile(string filename, CacheCollection item)
        {
            lock (_fileAccessLock)
            {
            }
        }
        #endregion
        #region Визуализация в картинку
        /// <summary>
        /// Zero width or height, or a null visual, yields null instead of an empty bitmap.
        /// </summary>
        public static RenderTargetBitmap GetRtb(System.Windows.Media.Visual visual, Size size)
        {
            if (size.Width == 0 || size.Height == 0)
            {
                return null;
            }
            if (visual == null)
            {
                return null;
            }
            // Sizes are truncated to whole pixels, so 100.7 by 50.2 renders as 100 by 50; at 96
            // dpi one device-independent unit equals one pixel.
            int width = (int) size.Width;
            int height = (int) size.Height;
            const double dpiX = 96;
            const double dpiY = 96;

            var rtb = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Default);

            rtb.Render(visual);
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // rendered it.
            rtb.Freeze();
            return rtb;
        }
        /// <summary>
        /// Renders the visual through GetRtb, encodes one PNG frame and returns it as Base64;
        /// returns null when GetRtb returns null.
        /// </summary>
        public static string GetStringBitmap(System.Windows.Media.Visual element, Size size)
        {
            RenderTargetBitmap rtb = GetRtb(element, size);
            string val;
            if (rtb != null)
            {
                var outputEncoder = new PngBitmapEncoder();
                outputEncoder.Frames.Clear();
                outputEncoder.Frames.Add(BitmapFrame.Create(rtb));
                using (var outStream = new MemoryStream())
                {
                    outputEncoder.Save(outStream);
                    val = Convert.ToBase64String(outStream.ToArray());
                }
            }
            else return null;
            return val;
        }

        #endregion
        #region Загрузка

        public void AddSaveTask(IBitmapCachable el)
        {
            // не используется
        }
        /// <summary>
        /// The timer is bound to the application dispatcher, ticks every 100 ms at Background
        /// priority and runs CachingTimerCallback on the UI thread.
        /// </summary>
        public BitmapCacheService()
        {
            if (Application.Current != null && Application.Current.Dispatcher != null)
            {
                CachingTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(100.0),
                    DispatcherPriority.Background, CachingTimerCallback,
                    Application.Current.Dispatcher);
            }
        }

        /// <summary>
        /// Returns true only when the element is already cached, detaching the task from its
        /// parent; otherwise children are processed first, and Any stops at the first child not yet
        /// done, so the element itself starts loading only after all its children are done.
        /// </summary>
        private bool ProcessLoad(CacheTask task)
        {
            if (CheckCache(task.Element))
            {
                if (task.Parent != null)
                {
                    task.Parent.Childs.Remove(task);
                    _dict.Remove(task.Element);
                }
                return true;
            }

            // ReSharper disable ReplaceWithSingleCallToAll
            if (task.Childs.ToArray().Any(v => !ProcessLoad(v)))
            // ReSharper restore ReplaceWithSingleCallToAll
            {
                return false;
            }

            // IsLoading marks the element so ProcessSave knows it can save it once loading has
            // been triggered.
            task.Element.IsLoading = true;
            task.Element.LazyLoadContent();

            return false;
        }

        /// <summary>
        /// A leaf task saves its element only after it is marked as loading, then detaches from its
        /// parent; until then it reports false and is retried on the next tick.
        /// </summary>
        private bool ProcessSave(CacheTask task)
        {
            if (task.Childs.Count == 0)
            {
                if (task.Element.IsLoading)
                {
                    task.Element.SaveInCache();
                    if (task.Parent != null)
                    {
                        task.Parent.Childs.Remove(task);
                        _dict.Remove(task.Element);
                    }
                    return true;
                }

                return false;
            }
            else
            {
                // The non-short-circuit & visits every child on each pass even after one returns
                // false; the result is true only when all children report true in this pass.
                return task.Childs.ToArray().Aggregate(true, (current, v) => current & ProcessSave(v));
            }
        }

        /// <summary>
        /// Save tasks are handled before load tasks; tasks that finish are removed from both the
        /// queue and _dict.
        /// </summary>
        private void CachingTimerCallback(object sender, EventArgs eventArgs)
        {
            foreach (CacheTask el in _saveQueue.ToArray().Where(ProcessSave))
            {
                _saveQueue.Remove(el);
                _dict.Remove(el.Element);
            }

            lock (loadQ)
            {
                // Load tasks whose element has no Inst are discarded without processing.
                foreach (CacheTask task in _loadQueue.ToArray())
                {
                    if (task.Element.Inst == null)
                    {
                        _loadQueue.Remove(task);
                    }
                }

                // TakeWhile stops at the first task that is not finished, so later tasks in the
                // queue wait and completion stays in queue order.
                foreach (CacheTask task in _loadQueue.ToArray().TakeWhile(ProcessLoad))
                {
                    _loadQueue.Remove(task);
                    _dict.Remove(task.Element);
                }

                // The timer stops when both queues are empty.
                if (_loadQueue.Count == 0 && _saveQueue.Count == 0)
                {
                    if (CachingTimer != null)
                        CachingTimer.Stop();
                }
            }
        }

        private bool CheckCache(IBitmapCachable el)
        {
            string id = el.Id;
            return false;
        }
        #endregion
        #region Получение картинки из строки-битмапа
        /// <summary>
        /// Reverses GetStringBitmap; invalid Base64 throws FormatException, and OnLoad decodes the
        /// image fully before the stream is disposed.
        /// </summary>
        public static ImageSource GetBitmapString(string val)
        {
            using (MemoryStream outStream = new MemoryStream(Convert.FromBase64String(val)))
            {
                PngBitmapDecoder decoder = new PngBitmapDecoder(outStream,
                                                                BitmapCreateOptions.None,
                                                                BitmapCacheOption.OnLoad);
                if (decoder.Frames.Count > 0)
                    return decoder.Frames[0];
            }
            return null;
        }
        #endregion

        public void Load(IBitmapCachable el, bool renewCache)
        {
            // Without a dispatcher timer nothing is loaded.
            if (CachingTimer == null)
            {
                return;
            }
            if (renewCache)
            {
                el.LazyLoadContent();
            }
            else
            {
                el.LazyLoadContent();
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Empties the write queue so a running writer thread exits on its next check, detaches the
        /// tick handler and releases MD5 if it was created.
        /// </summary>
        public void Dispose()
        {
            lock (writeLock)
            {
                WriteCacheList.Clear();
            }
            if (CachingTimer != null)
            {
                CachingTimer.Tick -= new EventHandler(CachingTimerCallback);
            }
            // A null timer afterwards makes Load return without loading.
            CachingTimer = null;
            if(_md5!=null)
                _md5.Dispose();
            Ser = null;
        }

        #endregion
    }
}
