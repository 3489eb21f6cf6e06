/*
 * Compares the database objects described in a configuration with the names and versions recorded
 * in the database, and brings the database up to date by running each object's scripts. Init loads
 * the XML configuration, from an external file or an embedded resource, into a map keyed by object
 * name. Derived classes supply the database reads and the script execution. Differences are built
 * as DifferenceInfo pairs of the configured side and the recorded side, sorted by each object's
 * position in the configuration. Their Remove method calls back into RunScripts, and
 * RecreateObjectsMode decides whether VersionIsCorrectOrCreateBy may create missing or changed
 * objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using AlvaVio.Library;
using AlvaVio.Library.Collections;
using SelbeLia.Common;
using SelbeLia.Hlp;

namespace SelbeLia.Archive.Common.ObjectManager
{
    public abstract class DBObjectManager
    {
        private ObjectsManagerConfig _config;
        /// <summary>
        /// Keyed by object name. If a name appears twice in the configuration, the later entry
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<string, ObjectInfo> _infoByName = new Dictionary<string, ObjectInfo>();

        protected string _configFile;
        protected Type _typeForResource;
        protected string _externalConfigFile;

        /// <summary>
        /// Read only by VersionIsCorrectOrCreateBy; the Update methods ignore it.
        /// </summary>
        public RecreateObjectsMode RecreateObjectsMode;

        protected abstract ObjectInDBInfo GetInfoFromDBBy(string name);
        protected abstract List<ObjectInDBInfo> GetAllInfoFromDB();
        public abstract void RunScripts(DifferenceInfo difference);

        /// <summary>
        /// Looks for the file in the project's config folder, then the working config folder, then
        /// the program config folder. Returns the first path that exists, or an empty string if
        /// none of them has the file.
        /// </summary>
        public static string GetExternalConfigFilePath(IProjectHlp project, string file)
        {
            string filePath1 = Path.Combine(project.ConfigLocation, file);

            if (File.Exists(filePath1))
            {
                return filePath1;
            }

            string filePath2 = Path.Combine(Locations.ScadaWorkingConfigFolder, file);

            if (File.Exists(filePath2))
            {
                return filePath2;
            }

            string filePath3 = Path.Combine(Locations.ProgramConfigPath, file);

            if (File.Exists(filePath3))
            {
                return filePath3;
            }

            return string.Empty;
        }

        protected virtual void Init()
        {
            _config = ObjectsManagerConfig.New(Config);

            // A configuration with no Object elements leaves the map empty. Every database entry
            // then shows up as a database-only difference.
            if (_config.Objects == null)
            {
                return;
            }

            for (int i = 0; i < _config.Objects.Length; i++)
            {
                ObjectInfo info = _config.Objects[i];
                // Index is the position in the configuration and sets the sort order of
                // differences. If an external config file is set, its folder is where script files
                // are looked up first.
                info.Init(TypeForResource, i, string.IsNullOrEmpty(_externalConfigFile) ? null : Path.GetDirectoryName(_externalConfigFile));
                _infoByName[info.Name] = info;
            }
        }

        protected virtual string ConfigFile
        {
            get { return _configFile; }
        }

        protected virtual string Config
        {
            get
            {
                // An external file that is set and exists takes priority. Read errors are traced,
                // and the code then falls back to the embedded resource instead of failing.
                try
                {
                    if (!string.IsNullOrEmpty(_externalConfigFile) && File.Exists(_externalConfigFile))
                    {
                        using (StreamReader reader = new StreamReader(_externalConfigFile))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
                catch (Exception exception)
                {
                    TimedTrace.WriteException(exception);
                }

                // The resource name is resolved within the namespace of TypeForResource. If no
                // such resource exists, the stream is null and the StreamReader constructor
                // throws.
                using (StreamReader reader = new StreamReader(TypeForResource.Assembly.GetManifestResourceStream(TypeForResource, ConfigFile)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        protected virtual Type TypeForResource
        {
            // Without an explicit type, resources are looked up in the assembly and namespace of
            // the runtime class, which may be a derived class.
            get { return _typeForResource ?? GetType(); }
        }

        protected virtual string GetInfoFromDBScript(string name)
        {
            // Plain text substitution of the {name} placeholder in the configured template.
            return _config.GetInfoFromDBScript.Replace("{name}", name);
        }
        
        protected virtual string AllInfoFromDBScript
        {
            get { return _config.GetAllInfoFromDBScript; }
        }

        protected virtual string UpdateInfoInDBScript(DifferenceInfo difference)
        {
            // Version comes from the configured side when one is present, so this records the
            // version the scripts have just built.
            return _config.UpdateInfoInDBScript.Replace("{name}", difference.Name).Replace("{value}", difference.Version);
        }

        protected virtual string InitDBScript
        {
            get { return _config.InitDBScript; }
        }

        public DifferenceInfo GetDifferencesBy(string name)
        {
            ObjectInDBInfo infoInDB = GetInfoFromDBBy(name);
            ObjectInfo infoInScada;
            // A name missing from the configuration leaves infoInScada null, which gives a
            // difference whose Exists is false.
            _infoByName.TryGetValue(name, out infoInScada);

            return DifferenceInfo.New(infoInScada, infoInDB, this);
        }

        public List<DifferenceInfo> GetAllDifferences()
        {
            List<DifferenceInfo> result = new List<DifferenceInfo>();
            SynchroResults<ObjectInfo, ObjectInDBInfo> synchro = Synchronizer.Synchronize(
                _infoByName.Values,
                GetAllInfoFromDB(),
                delegate(ObjectInfo info, ObjectInDBInfo dbInfo)
                {
                    return info.Name == dbInfo.Name;
                });
            // Configured objects absent from the database are always kept. Paired objects are kept
            // only when their versions differ, and database-only entries are always kept.
            foreach (ObjectInfo info in synchro.Lefts)
            {
                result.Add(DifferenceInfo.New(info, null, this));
            }
            foreach (Pair<ObjectInfo, ObjectInDBInfo> pair in synchro.Boths)
            {
                DifferenceInfo difference = DifferenceInfo.New(pair.First, pair.Second, this);
                if (difference.Exists)
                {
                    result.Add(difference);
                }
            }
            foreach (ObjectInDBInfo dbInfo in synchro.Rights)
            {
                result.Add(DifferenceInfo.New(null, dbInfo, this));
            }
            // Sorting by configuration position makes scripts run in configuration order.
            // Database-only entries have Index 0 and sort alongside the first configured object,
            // and List.Sort does not preserve the order of equal keys.
            result.Sort(delegate(DifferenceInfo d1, DifferenceInfo d2)
                        {
                            return d1.Index - d2.Index;
                        });

            return result;
        }

        public bool VersionIsCorrectOrCreateBy(params string[] names)
        {
            // A null list of names, like an empty one, counts as correct.
            if (names == null)
            {
                return true;
            }
            
            // Each name is looked up separately, one database query per name.
            List<DifferenceInfo> differences = new List<string>(names).ConvertAll(name => GetDifferencesBy(name));
            differences.Sort(delegate(DifferenceInfo d1, DifferenceInfo d2)
                             {
                                 return d1.Index - d2.Index;
                             });

            bool result = true;

            foreach (DifferenceInfo difference in differences)
            {
                if (!difference.Exists)
                {
                    continue;
                }

                // With NotCreate, the first real difference ends the check before any script runs.
                if (RecreateObjectsMode == RecreateObjectsMode.NotCreate)
                {
                    return false;
                }

                // && binds tighter than ||. Missing objects are created in any mode other than
                // NotCreate, while objects with a different version are recreated only in
                // ReCreateDifferent. In other modes a version mismatch makes the result false, but
                // the loop still creates the remaining missing objects. Example: if A is missing
                // and B has version 2 configured against 1 recorded, in another mode A's scripts
                // run and the method returns false.
                if (difference.OnlyInScada || difference.DifferentVersions && RecreateObjectsMode == RecreateObjectsMode.ReCreateDifferent)
                {
                    try
                    {
                        difference.Remove();
                    }
                    catch (Exception e)
                    {
                        // Script failures are traced and fail the check, so a failed creation
                        // does not count as success here.
                        TimedTrace.WriteException(false, e);
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        public bool HasErrorInTables
        {
            get
            {
                // Each call reads the database afresh. Database-only entries have Type Unknown, so
                // they never count here.
                foreach (DifferenceInfo difference in GetAllDifferences())
                {
                    if (difference.Type == ObjectType.Table)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool HasErrorInProceduries
        {
            get
            {
                foreach (DifferenceInfo difference in GetAllDifferences())
                {
                    if (difference.Type == ObjectType.StoredProcedure)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public void UpdateTablesIfNeed(bool forceRecreate)
        {
            // With forceRecreate, every configured object is treated as missing from the database,
            // so all of its scripts run regardless of the recorded versions. This forced list
            // follows the map's enumeration order, not Index.
            foreach (DifferenceInfo difference in (forceRecreate
                                                       ? _infoByName.Values.Select(info => DifferenceInfo.New(info, null, this)).ToList()
                                                       : GetAllDifferences()).
                FindAll(diff => diff.Type == ObjectType.Table))
            {
                difference.Remove();
            }
        }

        public void UpateProceduriesIfNeed(bool forceRecreate)
        {
            foreach (DifferenceInfo difference in (forceRecreate
                                                       ? _infoByName.Values.Select(info => DifferenceInfo.New(info, null, this)).ToList()
                                                       : GetAllDifferences()).
                FindAll(diff => diff.Type == ObjectType.StoredProcedure))
            {
                difference.Remove();
            }
        }

        public void UpdateAll(bool forceRecreate)
        {
            // Database-only differences have no configured side, so their Remove does nothing.
            foreach (DifferenceInfo difference in (forceRecreate
                                                       ? _infoByName.Values.Select(info => DifferenceInfo.New(info, null, this)).ToList()
                                                       : GetAllDifferences()))
            {
                difference.Remove();
            }
        }
    }
}
