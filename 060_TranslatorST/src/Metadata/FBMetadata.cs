/*
 * Declares plain data holders for translator metadata: function block and variable descriptions,
 * task parameters and their connections, and tree nodes for folders, variables and reports. UID
 * identifies an item by task number, item id, type hash and path. Its equality and hashing use
 * exactly those four values, so UIDs can serve as dictionary keys. Several UID members carry
 * XmlAttribute so they are written as XML attributes, and members marked XmlIgnore are left out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TranslatorST.Metadata
{
    public class FBMetadata
    {
        public List<VarMetadata> VarMetadata;
        public string Name { get; set; }
        
        public int HashCode { get; set; }
        
        public FBMetadata()
        {
            VarMetadata = new List<VarMetadata>();
        }
    }

    public class ParameterConnection
    {
        public UID Target;
        public ConnectionDirection Direction;
    }

    public class TaskMetadata
    {
        public List<TaskParameter> Parameters = new List<TaskParameter>();
    }

    public class TaskParameter
    {
        public UID ID;
        public ParameterConnection[] Connections;

        public override string ToString()
        {
            return ID.ToString();
        }
    }
    
    public class UIDType
    {
        public const string MasterPLC = "MasterPLC";
        public const string Inner = "Inner";
        public const string SVG = "SVG";
        public const string ScreenTask = "ScreenTask";
        public const string ScreenProtocolTask = "ScreenProtocolTask";
    }

    /// <summary>
    /// Owner and UIDType are not part of equality, so two UIDs from different owners with matching
    /// id, task, type hash and path compare equal.
    /// </summary>
    public class UID
    {
        public const char PathDelimiter = '.';

        private int _taskNumber;
        [XmlAttribute]
        public long ItemID;

        private string _path;

        [XmlIgnore]
        public IType DataType;

        [XmlAttribute]
        public int TaskNumber { get { return _taskNumber; } set { _taskNumber = value; } }

        [XmlAttribute]
        public uint TypeHash { get { return (DataType == null) ? 0 : DataType.TypeHash; } set { throw new System.NotImplementedException(); } }

        [XmlAttribute]
        public string Path { get { return _path; } set { _path = value; } }
        
        [XmlAttribute]
        public string STType { get { if (DataType != null) return DataType.Name; else return ""; } set { throw new System.NotImplementedException(); } }
        
        private string _uidType;
        [XmlAttribute]
        public string UIDType { get { return _uidType; } set { _uidType = value; } }

        private UID _owner;
        public UID Owner { get { return _owner; } set { _owner = value; } }

        public UID()
        {
        }

        public UID(int taskNumber, long itemID)
            : this(taskNumber, itemID, null)
        {
        }

        public UID(int taskNumber, long itemID, string path, string uidType = null, IType dataType = null)
        {
            _taskNumber = taskNumber;
            ItemID = itemID;
            _path = path;
            _uidType = uidType;
            DataType = dataType;
        }

        public bool Equals(UID other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // TypeHash is derived from DataType, so two UIDs that differ only in data type are
            // unequal. Path uses static object.Equals, so two null paths match.
            return other.TaskNumber == TaskNumber && other.ItemID == ItemID && other.TypeHash == TypeHash && Equals(other.Path, Path);
        }

        /// <summary>
        /// Looser than Equals: task number, item id and type are ignored.
        /// </summary>
        public bool IsPathEqual(UID other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Equals(other.Path, Path);
        }
        
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // An exact type check, so an instance of a class derived from UID never equals a plain
            // UID.
            if (obj.GetType() != typeof(UID))
                return false;
            return Equals((UID)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same four values that Equals compares, keeping equal UIDs on equal
                // hashes. Overflow wraps inside the unchecked block instead of throwing.
                var hashCode = TaskNumber.GetHashCode();
                hashCode = (hashCode * 397) ^ ItemID.GetHashCode();
                hashCode = (hashCode * 397) ^ TypeHash.GetHashCode();
                hashCode = (hashCode * 397) ^ (Path != null ? Path.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return $"[{UIDType} Id={ItemID} Path={Path}]";
        }

        #region clone
        public UID Clone()
        {
            // A shallow copy, so the clone shares the same DataType and Owner objects with the
            // original.
            return (UID)this.MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Examples: ("A","B") gives "A.B", ("A",null) gives "A", ("","B") gives "B". When path1 is
        /// empty, path2 is returned unchanged, even when it is null or empty.
        /// </summary>
        public static string CombinePath(string path1, string path2)
        {
            if (!string.IsNullOrEmpty(path1))
            {
                if (!string.IsNullOrEmpty(path2))
                    return path1 + PathDelimiter + path2;
                else
                    return path1;
            }
            else
                return path2;
        }
    }

    public class VarMetadata
    {
        public int HashCode { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public bool Retain { get; set; }

        public string CustomMetadata { get; set; }

        [XmlIgnore]
        public object Value { get; set; }

        public TranslatorST.Var.AccessEnum Access { get; set; }
    }

    /// <summary>
    /// Tree node. Children are listed in Childs and the parent is reachable only through ParentID
    /// from outside, because the Parent getter is protected.
    /// </summary>
    public class VMBaseInfo
    {
        private VMBaseInfo _parent;

        public const int ExternalParamTaskIdx = -1;

        public VMBaseInfo Parent { protected get { return _parent; } set { _parent = value; } }

        public string Name;

        public long ID;

        /// <summary>
        /// 0 when the node has no parent.
        /// </summary>
        public long ParentID { get { return Parent == null ? 0 : Parent.ID; } }

        public string Type;

        public List<VMBaseInfo> Childs = new List<VMBaseInfo>();

        public int TaskIdx;
    }

    public class VMFolderInfo : VMBaseInfo
    {
        /// <summary>
        /// ID of archive (if exist) to determine is it folder archived or not
        /// </summary>
        public int ArchiveID;

        public int EventsArchiveID;
    }

    public class VMVariableInfo : VMFolderInfo
    {
        public string STType;

        /// <summary>
        /// When false, ArchiveSourceId is expected to be 0 and ArchiveSourcePath is unused.
        /// </summary>
        public bool IsArchived;

        /// <summary>
        /// ID of variable on which variable is archived if IsArchived = true, else 0/
        /// </summary>
        public long ArchiveSourceId;
        /// <summary>
        /// Path of variable on which variable is archived if IsArchived = true
        /// </summary>
        public string ArchiveSourcePath;

        /// <summary>
        /// Value : 0 - Read by default, 1 - Writing
        /// </summary>
        public int Access;

        public string ScaleName;
    }

    public class VMReportInfo : VMBaseInfo
    {
        public string FileName;
        public long ObjectId;
    }
    
    public class VMInfoTypes
    {
        public const string StructType = "Struct";
        public const string ArrayType = "Array";
        public const string VariableType = "Variable";
        public const string ReportType = "Report";
        public const string FolderType = "Folder";
        public const string ObjectInstanceType = "ObjectInstance";
        public const string ControllerType = "Controller";
    }
}
