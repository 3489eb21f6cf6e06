/*
 * Builds lookup tables from the types in the DLLs of a set of directories, so callers can resolve
 * a type by GUID, full name or short name and create instances of it. Init first registers one
 * COM-created factory under three class IDs, then starts a background thread that scans each
 * directory. The scan skips DLLs that an embedded resource lists as not Net and records every type
 * it loads. Every lookup joins that thread first, so it sees a finished scan. After the scan, the
 * GUID-registered types that derive from a base type loaded by name are collected into FbTypes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Serialization;
using AlvaVio.Library;
using SelbeLiaLib;
using SelbeLia.Common;

namespace SelbeLia.Services.ObjectFactory
{
    public class ObjectFactoryService : IObjectFactoryService
    {
        /// <summary>
        /// Created on first read of Instance, since the constructor is private.
        /// </summary>
        private static ObjectFactoryService _instance;
        public static readonly Guid clsidPin = new Guid("55795F2B-E1B1-11D2-95EA-000000000000");
        public static readonly Guid clsidPout = new Guid("A6590624-D3E5-11D3-AA8C-00504E05B4C7");
        public static readonly Guid clsidMultiPin = new Guid("4D6FE862-AAEA-434C-BA28-1B0D716B4445");

        /// <summary>
        /// Holds the three class IDs, all mapped to one factory object; stays empty if
        /// InitComFactories fails.
        /// </summary>
        private readonly Dictionary<Guid, IObjectFactoryService> _comFactories = new Dictionary<Guid, IObjectFactoryService>();
        /// <summary>
        /// Filled by Work; for a GUID or full name that appears twice, the later type overwrites
        /// the earlier.
        /// </summary>
        private readonly Dictionary<Guid, Type> _typeByGuid = new Dictionary<Guid, Type>();
        private readonly Dictionary<string, Type> _typeByName = new Dictionary<string, Type>();
        /// <summary>
        /// Unlike the other tables, keeps the first type found for each simple name.
        /// </summary>
        private readonly Dictionary<string, Type> _typeByShortName = new Dictionary<string, Type>();

        /// <summary>
        /// Empty until a scan completes, and left unchanged if the scan's final step throws.
        /// </summary>
        private Type[] _fbTypes = new Type[0];

        /// <summary>
        /// The running scan thread, or null when no scan is running; Work clears it when it ends.
        /// </summary>
        private Thread _thread;

        #region Interface

        private ObjectFactoryService()
        {
        }

        public Type[] FbTypes
        {
            get
            {
                WaitForWorkThread();
                return _fbTypes;
            }
        }

        public static ObjectFactoryService Instance => _instance ?? (_instance = new ObjectFactoryService());

        public object CreateNetObject(string id)
        {
            // A null args array makes Activator use the parameterless constructor.
            return CreateNetObject(id, null);
        }

        public object CreateNetObject(string id, params object[] args)
        {
            Type type = GetType(id, true);
            object obj = Activator.CreateInstance(type, args);
            return obj;
        }

        public Type GetType(string id, bool throwException)
        {
            WaitForWorkThread();

            Type type;
            // An id starting with '{' is parsed as a GUID; if it is not in the table, the system
            // COM registration is asked for a type. An empty id skips this branch.
            if (id.Length > 0 && id[0]=='{')
            {
                Guid guid = new Guid(id);
                _typeByGuid.TryGetValue(guid, out type);
                if (type == null)
                    type = Type.GetTypeFromCLSID(guid, throwException);
                return type;
            }
            // For "Ns.T, Asm", only "Ns.T" keys the table, while the fallback passes the whole id
            // to Type.GetType.
            string[] items = id.Split(',');
            string fullName = items[0];
            _typeByName.TryGetValue(fullName, out type);

            if (type == null)
                type = Type.GetType(id, throwException);
            return type;
        }

        public Type GetShortType(string id)
        {
            WaitForWorkThread();
            Type type;
            _typeByShortName.TryGetValue(id, out type);
            return type;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The thread is read under the lock ScanDirectory uses to start it, but joined outside
        /// that lock, so the lock is held only briefly.
        /// </summary>
        private void WaitForWorkThread()
        {
            Thread t;
            lock (this)
            {
                t = _thread;
            }
            t?.Join();
        }

        private void InitComFactories()
        {
            try
            {
                IObjectFactoryService factory =
                    (IObjectFactoryService)
                    Activator.CreateInstance(
                        Type.GetTypeFromCLSID(new Guid("8CB9E815-9580-449C-A624-87E4E4F3F0CA")));
                // One factory serves all three IDs; if creation or the cast throws, none are
                // added.
                _comFactories.Add(clsidPin, factory);
                _comFactories.Add(clsidPout, factory);
                _comFactories.Add(clsidMultiPin, factory);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        public object CreateCOMObject(Guid id)
        {
            IObjectFactoryService factory;
            if (_comFactories.TryGetValue(id, out factory))
            {
                try
                {
                    // The "B" format wraps the GUID in braces. If the factory throws, the error is
                    // logged and the code falls through to the system COM registration below.
                    return factory.CreateNetObject(id.ToString("B"));
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                }
            }
            Type type = Type.GetTypeFromCLSID(id, true);
            return Activator.CreateInstance(type);
        }

        public void Init()
        {
            InitComFactories();
            // The scan runs on its own thread, so Init returns before the tables are filled.
            ScanDirectory(AppDomain.CurrentDomain.BaseDirectory, Locations.ProgrammConfigDllPath, Locations.ScadaWorkingDllFolder);
        }

        #endregion

        public class FileDef
        {
            [XmlAttribute]
            public string Name;

            [XmlAttribute]
            public FileType Type;
        }

        public class FileDefs
        {
            [XmlElement("FileDef")]
            public FileDef[] Defs;
        }

        public enum FileType
        {
            Undefined,
            COM,
            Net
        }

        /// <summary>
        /// Built once from an embedded XML resource with lower-cased keys. If loading throws, or a
        /// duplicate name makes Add throw, the partly filled dictionary is kept and never rebuilt.
        /// </summary>
        public static Dictionary<string, FileType> DefaultFileDefs
        {
            get
            {
                if (_defaultFileDefs == null)
                {
                    _defaultFileDefs = new Dictionary<string, FileType>();
                    try
                    {
                        FileDefs defs = XmlSerializerCache.LoadFromResource<FileDefs>("FileDefs.xml");
                        if (defs.Defs != null)
                        {
                            foreach (FileDef def in defs.Defs)
                            {
                                _defaultFileDefs.Add(def.Name.ToLower(), def.Type);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        TimedTrace.WriteException(e);
                    }
                }
                return _defaultFileDefs;
            }
        }
        private static Dictionary<string,FileType> _defaultFileDefs;

        /// <summary>
        /// Looks only in the full-name table and, unlike GetType, has no fallback.
        /// </summary>
        public static Type GetTypeById(string id)
        {
            Instance.WaitForWorkThread();
            Type type;
            Instance._typeByName.TryGetValue(id, out type);
            return type;
        }

        /// <summary>
        /// Waits for any running scan, then starts one under the lock; if another caller started a
        /// scan in between, the loop waits again. The paths are copied into a new list for the
        /// thread.
        /// </summary>
        public void ScanDirectory(params string[] paths)
        {
            bool loop = true;
            while (loop)
            {
                WaitForWorkThread();

                lock (this)
                {
                    if (_thread == null)
                    {
                        _thread = new Thread(Work);
                        _thread.Start(new List<string>(paths));
                        loop = false;
                    }
                }
            }
        }

        private void Work(object param)
        {
            try
            {
                List<string> paths = (List<string>) param;
                foreach (string path in paths)
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    if (di.Exists)
                    {
                        foreach (FileInfo fi in di.GetFiles("*.dll"))
                        {
                            try
                            {
                                FileType type;
                                // DLLs listed with a type other than Net are skipped, while
                                // unlisted DLLs are still loaded.
                                if (DefaultFileDefs.TryGetValue(fi.Name.ToLower(), out type))
                                {
                                    if (type != FileType.Net)
                                        continue;
                                }

                                string file = Path.Combine(path, fi.Name);
                                // An exception from loading or from GetTypes skips the whole file
                                // silently.
                                Assembly a = ApplicationHlp.LoadFromFile(file);
                                foreach (Type t in a.GetTypes())
                                {
                                    GuidAttribute guidAtt =
                                        (GuidAttribute) System.Attribute.GetCustomAttribute(t, typeof (GuidAttribute));
                                    if (guidAtt != null)
                                    {
                                        _typeByGuid[new Guid(guidAtt.Value)] = t;
                                    }

                                    _typeByName[t.FullName] = t;
                                    // Skipping a name already present keeps the first type seen
                                    // for that name.
                                    if (!_typeByShortName.ContainsKey(t.Name))
                                        _typeByShortName[t.Name] = t;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                //get FB
                List<Type> list = new List<Type>();
                // If this base type cannot be loaded, the outer catch logs the error and FbTypes
                // keeps its old value; only types that carry a GUID attribute are tested.
                Type fbType = Type.GetType("FB.FBDesignBase, FB", true);
                foreach (Type t in _typeByGuid.Values)
                {
                    try
                    {
                        if (!t.IsSubclassOf(fbType))
                            continue;
                        list.Add(t);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex, t.FullName);
                    }
                }
                _fbTypes = list.ToArray();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
            finally
            {
                // Cleared in finally, so a waiting ScanDirectory sees no running scan even after a
                // failure.
                _thread = null;
            }
        }
    }
}
