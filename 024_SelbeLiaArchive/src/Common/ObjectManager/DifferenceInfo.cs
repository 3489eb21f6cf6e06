/*
 * Pairs an object's configured description with its recorded database entry, either of which may
 * be null, and works out from them whether the database needs changes. It keeps the manager that
 * built it so that Remove can run the object's scripts through that manager.
 */
using System;
using System.Xml.Serialization;

using AlvaVio.Library;

namespace SelbeLia.Archive.Common.ObjectManager
{
    public class DifferenceInfo
    {
        private ObjectInfo _scadaInfo;
        private ObjectInDBInfo _dbInfo;

        private DBObjectManager _manager;
        
        private DifferenceInfo() { }
        public static DifferenceInfo New(ObjectInfo scadaInfo, ObjectInDBInfo dbInfo, DBObjectManager manager)
        {
            DifferenceInfo result = new DifferenceInfo();
            result.Init(scadaInfo, dbInfo, manager);

            return result;
        }

        public void Init(ObjectInfo scadaInfo, ObjectInDBInfo dbInfo, DBObjectManager manager)
        {
            _scadaInfo = scadaInfo;
            _dbInfo = dbInfo;
            _manager = manager;

            // Both sides must describe the same name, compared case-sensitively. A mismatched pair
            // throws.
            if (_scadaInfo != null && _dbInfo != null && !String.Equals(scadaInfo.Name, dbInfo.Name))
            {
                throw new Exception("if (_scadaInfo != null && _dbInfo != null && !String.Equals(scadaInfo.Name, dbInfo.Name))");
            }
        }

        public string[] Scripts
        {
            get
            {
                // A database-only entry has no scripts.
                if (_scadaInfo == null)
                {
                    return new string[0];
                }

                return _scadaInfo.Scripts;
            }
        }

        public string Name
        {
            get
            {
                // Name and Version prefer the configured side. With neither side present, they are
                // empty strings.
                if (_scadaInfo != null)
                {
                    return _scadaInfo.Name;
                }

                if (_dbInfo != null)
                {
                    return _dbInfo.Name;
                }

                return String.Empty;
            }
        }

        public string Version
        {
            get
            {
                if (_scadaInfo != null)
                {
                    return _scadaInfo.Version;
                }

                if (_dbInfo != null)
                {
                    return _dbInfo.Version;
                }

                return String.Empty;
            }
        }

        public int Index
        {
            get
            {
                // Database-only entries get Index 0, the same as the first configured object.
                if (_scadaInfo == null)
                {
                    return 0;
                }

                return _scadaInfo.Index;
            }
        }

        public bool Exists
        {
            get
            {
                // Database-only entries never count as a difference.
                return OnlyInScada || DifferentVersions;
            }
        }

        public bool DifferentVersions
        {
            get
            {
                // Uses an ordinal, case-sensitive comparison; two null versions count as equal.
                return _scadaInfo != null && _dbInfo != null && !String.Equals(_scadaInfo.Version, _dbInfo.Version); 
            }
        }

        public bool OnlyInScada
        {
            get
            {
                return _scadaInfo != null && _dbInfo == null;
            }
        }

        public ObjectType Type
        {
            get
            {
                if (_scadaInfo == null)
                {
                    return ObjectType.Unknown;
                }

                return _scadaInfo.Type;
            }
        }

        /// <summary>
        /// Despite its name, this creates the object: it runs the configured scripts and records
        /// the version through the manager. With no configured side it does nothing.
        /// </summary>
        public void Remove()
        {
            if (_scadaInfo == null)
            {
                return;
            }
            
            _manager.RunScripts(this);
        }
    }
}
