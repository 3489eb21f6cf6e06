/*
 * Models a storage directory tree: a container wraps one directory and hands out cached child
 * containers, file items and folder items by name, so repeated requests for a name return the same
 * object. Items compute their path once from the container directory, a fixed subfolder ("_files"
 * or "_folders") and the item name. Nothing touches the disk until Create, CheckCreated or an
 * Exists check is called.
 */
using System.Collections.Generic;
using System.IO;

namespace SelbeLia.Config
{
    public class StorageContainer
    {
        #region Vars
        private readonly DirectoryInfo _dir;
        /// <summary>
        /// Keys use the default string comparer, so names differing only in case get separate
        /// entries.
        /// </summary>
        private readonly Dictionary<string, FileStorageItem> _files = new Dictionary<string, FileStorageItem>();
        private readonly Dictionary<string, FolderStorageItem> _folders = new Dictionary<string, FolderStorageItem>();
        private readonly Dictionary<string, StorageContainer> _childs = new Dictionary<string, StorageContainer>();
        #endregion

        #region Constructor
        public StorageContainer(string path)
        {
            _dir = new DirectoryInfo(path);
        }
        #endregion

        #region Public methods
        public void CheckCreated()
        {
            // Serialized with GetChild through the lock on this instance; Create below runs
            // without it.
            lock (this)
            {
                if (!Dir.Exists)
                {
                    Dir.Create();
                }
            }
        }

        public DirectoryInfo Dir
        {
            get { return _dir; }
        }

        public bool Exists
        {
            // Queries the file system on every read through Directory.Exists rather than through
            // the Dir object.
            get { return Directory.Exists(_dir.FullName); }
        }

        public StorageContainer GetChild(string name)
        {
            lock (this)
            {
                StorageContainer res;
                if (!_childs.TryGetValue(name, out res))
                {
                    // A child's directory sits directly inside this one, e.g. a container at root
                    // gives GetChild("a") the path root/a; the directory is not created here.
                    _childs.Add(name, res = new StorageContainer(Path.Combine(Dir.FullName, name)));
                }
                return res;
            }
        }

        public void Create()
        {
            _dir.Create();
        }

        public FileStorageItem GetFile(string name)
        {
            // Files and folders use separate dictionaries and locks, so a file and a folder may
            // share a name without clashing.
            lock (_files)
            {
                FileStorageItem res;
                if (!_files.TryGetValue(name, out res))
                {
                    _files.Add(name, res = new FileStorageItem(this, name));
                }
                return res;
            }
        }

        public FolderStorageItem GetFolder(string name)
        {
            lock (_folders)
            {
                FolderStorageItem res;
                if (!_folders.TryGetValue(name, out res))
                {
                    _folders.Add(name, res = new FolderStorageItem(this, name));
                }
                return res;
            }
        }

        #endregion
    }

    public class RootStorageContainer : StorageContainer
    {
        #region Constructor
        public RootStorageContainer(string path) : base(path)
        {
        }
        #endregion
    }

    public class StorageItem
    {
        #region Vars
        private readonly StorageContainer _container;
        private readonly string _name;
        private readonly string _fullPath;
        protected readonly string SubFolder;
        #endregion

        #region Constructor
        public StorageItem(StorageContainer container, string name, string subFolder)
        {
            _container = container;
            _name = name;
            SubFolder = subFolder;
            // Worked path: for a container at root, GetFile("x.dat") gives root/_files/x.dat and
            // GetFolder("d") gives root/_folders/d.
            _fullPath = Path.Combine(Path.Combine(_container.Dir.FullName, SubFolder), name);
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return _name; }
        }

        public StorageContainer Container
        {
            get { return _container; }
        }

        public string FullPath
        {
            get { return _fullPath; }
        }

        /// <summary>
        /// The base check only tests that the container directory exists; subclasses add the test
        /// for the item itself.
        /// </summary>
        public virtual bool Exists
        {
            get { return _container.Exists; }
        }
        #endregion

        #region Public methods
        public virtual void Create()
        {
            _container.Create();
        }
        #endregion
        
    }

    public class FileStorageItem : StorageItem
    {
        #region Constructor
        public FileStorageItem(StorageContainer container, string name)
            : base(container, name, "_files")
        { }
        #endregion

        #region Properties
        public override bool Exists
        {
            get { return base.Exists && File.Exists(FullPath); }
        }
        #endregion
        
        #region Public methods
        /// <summary>
        /// Ensures the container and the _files directory exist; the file itself is not created or
        /// written.
        /// </summary>
        public override void Create()
        {
            base.Create();
            Directory.CreateDirectory(Path.GetDirectoryName(FullPath));
        }
        #endregion
    }

    public class FolderStorageItem : StorageItem
    {
        #region Constructor
        public FolderStorageItem(StorageContainer container, string name)
            : base(container, name, "_folders")
        {
        }
        #endregion

        #region Properties
        public override bool Exists
        {
            get { return base.Exists && Directory.Exists(FullPath); }
        }

        /// <summary>
        /// Returns full paths of files directly in this folder, not in subfolders; the folder must
        /// exist.
        /// </summary>
        public string[] Files
        {
            get
            {
                return Directory.GetFiles(FullPath);
            }
        }
        #endregion

        #region Public methods
        public override void Create()
        {
            base.Create();
            Directory.CreateDirectory(FullPath);
        }

        /// <summary>
        /// Only builds a path inside this folder; it does not check or create anything.
        /// </summary>
        public string GetFilePath(string name)
        {
            return Path.Combine(FullPath, name);
        }
        #endregion
    }
}
