/*
 * Holds the SQL Server names the archive uses: tables, their columns, stored procedures and
 * procedure parameters, grouped into Common, Data and Events. Each procedure's Parameters class
 * repeats column names with the "@" prefix that SQL Server parameters carry, so command-building
 * code takes both from one place. Some constants are defined as references to others, so the pair
 * stays equal if the source string changes.
 */
namespace SelbeLia.Archive.Common
{
    public class MyConsts
    {
        /// <summary>
        /// Objects shared by data and event archiving: the project table, the property table and
        /// the project update procedure with its ProjectID and Name parameters.
        /// </summary>
        public class Common
        {
            public class SelbeLiaProjects
            {
                public const string Name = "SelbeLiaProjects";

                public class Columns
                {
                    /// <summary>
                    /// Defined as the event table's ProjectID column, so the project table and the
                    /// event table always use the same column name.
                    /// </summary>
                    public const string ProjectID = Events.SelbeLiaEventData.Columns.ProjectID;
                    public const string Name = "Name";
                }
            }

            /// <summary>
            /// Name/Value rows; OracleObjectsManager reads the Oracle counterpart's Name column as
            /// an object name and its Value column as that object's version.
            /// </summary>
            public class SelbeLiaProperties
            {
                public const string Name = "SelbeLiaProperties";

                public class Columns
                {
                    public const string PropertyID = "PropertyID";
                    public const string Name = "Name";
                    public const string Value = "Value";
                }
            }

            public class SelbeLiaUpdateProject
            {
                public const string Name = "SelbeLiaUpdateProject";

                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string Name = "@Name";
                }
            }
        }

        /// <summary>
        /// Data has only config file names and group names, with no per-procedure Parameters
        /// classes.
        /// </summary>
        public class Data
        {
            /// <summary>
            /// ExternalConfigFile is built from this constant, so the two cannot drift: it becomes
            /// "DBScripts\DataArchive\MSSQL\DataMSSQLObjectsConfig.xml", a relative path with
            /// backslash separators.
            /// </summary>
            public const string EmbeddedConfigFile = "DataMSSQLObjectsConfig.xml";
            public const string ExternalConfigFile = @"DBScripts\DataArchive\MSSQL\" + EmbeddedConfigFile;

            /// <summary>
            /// Data archiving has no nested class per object; these two strings name the tables and
            /// the procedures as whole groups.
            /// </summary>
            public const string SelbeLiaDataArchivingTables = "SelbeLiaDataArchivingTables";
            public const string SelbeLiaDataArchivingProceduries = "SelbeLiaDataArchivingProceduries";
        }

        public class Events
        {
            /// <summary>
            /// Same scheme as Data: ExternalConfigFile ends in EmbeddedConfigFile, under
            /// DBScripts\EventsArchive\MSSQL.
            /// </summary>
            public const string EmbeddedConfigFile = "EventsMSSQLObjectsConfig.xml";
            public const string ExternalConfigFile = @"DBScripts\EventsArchive\MSSQL\" + EmbeddedConfigFile;

            /// <summary>
            /// Every column here has a parameter of the same name with "@" added in
            /// SelbeLiaEventUpdate.Parameters, so the two lists must change together.
            /// </summary>
            public class SelbeLiaEventData
            {
                public const string Name = "SelbeLiaEventData";

                public class Columns
                {
                    public const string ProjectID = "ProjectID";
                    public const string TimeStamp = "TimeStamp";
                    public const string RecID = "RecID";
                    public const string CompID = "CompID";
                    public const string SourceID = "SourceID";
                    public const string ObjectID = "ObjectID";
                    public const string Condition = "Condition";
                    public const string Subcondition = "Subcondition";
                    public const string NewState = "NewState";
                    public const string ActiveTime = "ActiveTime";
                    public const string InactiveTime = "InactiveTime";
                    public const string AckTime = "AckTime";
                    public const string ActorID = "ActorID";
                    public const string ActorCompID = "ActorCompID";
                    public const string EventType = "EventType";
                    public const string Quality = "Quality";
                    public const string Message = "Message";
                    public const string EventSourceType = "EventSourceType";
                    public const string AckRequired = "AckRequired";
                    public const string Category = "Category";
                    public const string Severity = "Severity";
                    public const string Channels = "Channels";
                    public const string Comment = "Comment";
                }
            }

            /// <summary>
            /// Change rows carry ProjectID, ID, NewStateChanges and CompID; the two read procedures
            /// below take a LastChangingID parameter.
            /// </summary>
            public class SelbeLiaEventChanges
            {
                public const string Name = "SelbeLiaEventChanges";

                public class Columns
                {
                    public const string ProjectID = "ProjectID";
                    public const string ID = "ID";
                    public const string NewStateChanges = "NewStateChanges";
                    public const string CompID = "CompID";
                }
            }

            /// <summary>
            /// Parameters of the raw read: ProjectID, a TimeStamp and RecID pair, Inverse and Celt.
            /// </summary>
            public class SelbeLiaEventReadRaw
            {
                public const string Name = "SelbeLiaEventReadRaw";

                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string TimeStamp = "@TimeStamp";
                    public const string RecID = "@RecID";
                    public const string Inverse = "@Inverse";
                    public const string Celt = "@Celt";
                }
            }

            /// <summary>
            /// Update takes every event column as a parameter, one for one with
            /// SelbeLiaEventData.Columns plus the "@" prefix.
            /// </summary>
            public class SelbeLiaEventUpdate
            {
                public const string Name = "SelbeLiaEventUpdate";

                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string TimeStamp = "@TimeStamp";
                    public const string RecID = "@RecID";
                    public const string CompID = "@CompID";
                    public const string SourceID = "@SourceID";
                    public const string ObjectID = "@ObjectID";
                    public const string Condition = "@Condition";
                    public const string Subcondition = "@Subcondition";
                    public const string NewState = "@NewState";
                    public const string ActiveTime = "@ActiveTime";
                    public const string InactiveTime = "@InactiveTime";
                    public const string AckTime = "@AckTime";
                    public const string ActorID = "@ActorID";
                    public const string ActorCompID = "@ActorCompID";
                    public const string EventType = "@EventType";
                    public const string Quality = "@Quality";
                    public const string Message = "@Message";
                    public const string EventSourceType = "@EventSourceType";
                    public const string AckRequired = "@AckRequired";
                    public const string Category = "@Category";
                    public const string Severity = "@Severity";
                    public const string Channels = "@Channels";
                    public const string Comment = "@Comment";
                }
            }

            /// <summary>
            /// Unlike update and ack, this procedure and GetNewEvents take LastChangingID;
            /// GetNewEvents adds CompID.
            /// </summary>
            public class SelbeLiaEventGetAllActiveEvents
            {
                public const string Name = "SelbeLiaEventGetAllActiveEvents";
                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string LastChangingID = "@LastChangingID";
                }
            }

            public class SelbeLiaEventGetNewEvents
            {
                public const string Name = "SelbeLiaEventGetNewEvents";
                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string CompID = "@CompID";
                    public const string LastChangingID = "@LastChangingID";
                }
            }

            /// <summary>
            /// Index names only; they have no columns or parameters here.
            /// </summary>
            public class SelbeLiaEventDataIndex
            {
                public const string Name = "SelbeLiaEventDataIndex";
            }

            public class SelbeLiaEventChangesIndex
            {
                public const string Name = "SelbeLiaEventChangesIndex";
            }

            /// <summary>
            /// The two time-based removal procedures share the same two parameters, ProjectID and
            /// MinTime, and differ only in Name.
            /// </summary>
            public class SelbeLiaEventRemoveDataByTime
            {
                public const string Name = "SelbeLiaEventRemoveDataByTime";
                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string MinTime = "@MinTime";
                }
            }

            public class SelbeLiaEventRemoveChangesByTime
            {
                public const string Name = "SelbeLiaEventRemoveChangesByTime";
                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string MinTime = "@MinTime";
                }
            }

            /// <summary>
            /// CompID, ActorID and AckTime are taken from SelbeLiaEventUpdate.Parameters, so
            /// acknowledge and update always bind those values under the same parameter names.
            /// </summary>
            public class SelbeLiaEventAck
            {
                public const string Name = "SelbeLiaEventAck";
                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string TimeStamp = "@TimeStamp";
                    public const string RecID = "@RecID";
                    public const string Comment = "@Comment";
                    public const string CompID = SelbeLiaEventUpdate.Parameters.CompID;
                    public const string ActorID = SelbeLiaEventUpdate.Parameters.ActorID;
                    public const string AckTime = SelbeLiaEventUpdate.Parameters.AckTime;
                }
            }

            /// <summary>
            /// Count-based removal mirrors the time-based pair, with ValuesCount in place of
            /// MinTime.
            /// </summary>
            public class SelbeLiaEventRemoveDataByCount
            {
                public const string Name = "SelbeLiaEventRemoveDataByCount";
                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string ValuesCount = "@ValuesCount";
                }
            }

            public class SelbeLiaEventRemoveChangesByCount
            {
                public const string Name = "SelbeLiaEventRemoveChangesByCount";
                public class Parameters
                {
                    public const string ProjectID = "@ProjectID";
                    public const string ValuesCount = "@ValuesCount";
                }
            }
        }
    }
}
