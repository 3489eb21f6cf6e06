/*
 * Gives the Oracle names for the same archive objects as the SQL Server constants, in the same
 * Common, Data and Events layout. Procedure parameters use an "a_" prefix instead of "@". The
 * event key uses ActiveTime where the SQL Server side has TimeStamp, and the comment column is
 * AckComment. Procedures that read events carry an a_OutCursor parameter. OracleObjectsManager
 * passes the Name constants to its version checks and reads the SelbeLiaProperties Name and Value
 * columns.
 */
namespace SelbeLia.Archive.Common.Oracle
{
    public class OracleConsts
    {
        public class Common
        {
            public class SelbeLiaProjects
            {
                public const string Name = "SelbeLiaProjects";

                public class Columns
                {
                    /// <summary>
                    /// Taken from the Oracle event table's ProjectID column, so both tables name it
                    /// the same way.
                    /// </summary>
                    public const string ProjectID = Events.SelbeLiaEventData.Columns.ProjectID;
                    public const string Name = "Name";
                }
            }

            public class SelbeLiaProperties
            {
                public const string Name = "SelbeLiaProperties";

                /// <summary>
                /// OracleObjectsManager.ReadOneInfo reads Name as the object name and Value as its
                /// version; PropertyID is not read there.
                /// </summary>
                public class Columns
                {
                    public const string PropertyID = "PropertyID";
                    public const string Name = "Name";
                    public const string Value = "Value";
                }
            }

            /// <summary>
            /// Has a Name but no columns or parameters; CheckReadEventFunctionality and
            /// CheckTracingFunctionality include it with their procedures.
            /// </summary>
            public class SelbeLiaCommon
            {
                public const string Name = "SelbeLiaCommon";
            }

            public class SelbeLiaUpdateProject
            {
                public const string Name = "SelbeLiaUpdateProject";

                /// <summary>
                /// The "a_" prefix is part of the parameter name itself, not added when commands
                /// are built.
                /// </summary>
                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string Name = "a_Name";
                }
            }
        }

        public class Data
        {
            /// <summary>
            /// ExternalConfigFile is this name under DBScripts\DataArchive\Oracle.
            /// </summary>
            public const string EmbeddedConfigFile = "DataOracleObjectsConfig.xml";
            public const string ExternalConfigFile = @"DBScripts\DataArchive\Oracle\" + EmbeddedConfigFile;

            /// <summary>
            /// Oracle keeps the archiving code as a package and a package body, so
            /// CheckForDataArchivingFunctionality checks three group names together; the SQL Server
            /// side has two.
            /// </summary>
            public const string SelbeLiaDataArchivingTables = "SelbeLiaDataArchivingTables";
            public const string SelbeLiaDataArchivingPackage = "SelbeLiaDataArchivingPackage";
            public const string SelbeLiaDataArchivingPackageBody = "SelbeLiaDataArchivingPackageBody";
        }

        public class Events
        {
            /// <summary>
            /// Same scheme as Data, under DBScripts\EventsArchive\Oracle.
            /// </summary>
            public const string EmbeddedConfigFile = "EventsOracleObjectsConfig.xml";
            public const string ExternalConfigFile = @"DBScripts\EventsArchive\Oracle\" + EmbeddedConfigFile;

            public class SelbeLiaEventData
            {
                public const string Name = "SelbeLiaEventData";

                public class Columns
                {
                    /// <summary>
                    /// ActiveTime stands where the SQL Server table has TimeStamp; there is no
                    /// TimeStamp column here, and Comment is named AckComment.
                    /// </summary>
                    public const string ProjectID = "ProjectID";
                    public const string ActiveTime = "ActiveTime";
                    public const string RecID = "RecID";
                    public const string CompID = "CompID";
                    public const string SourceID = "SourceID";
                    public const string ObjectID = "ObjectID";
                    public const string Condition = "Condition";
                    public const string Subcondition = "Subcondition";
                    public const string NewState = "NewState";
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
                    public const string AckComment = "AckComment";
                }
            }

            public class SelbeLiaEventChanges
            {
                public const string Name = "SelbeLiaEventChanges";

                /// <summary>
                /// Has TimeChanged where the SQL Server change table has ID.
                /// </summary>
                public class Columns
                {
                    public const string ProjectID = "ProjectID";
                    public const string TimeChanged = "TimeChanged";
                    public const string NewStateChanges = "NewStateChanges";
                    public const string CompID = "CompID";
                }
            }

            public class SelbeLiaEventReadRaw
            {
                public const string Name = "SelbeLiaEventReadRaw";

                /// <summary>
                /// Same inputs as the SQL Server read, with ActiveTime in place of TimeStamp, plus
                /// a_OutCursor.
                /// </summary>
                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string ActiveTime = "a_ActiveTime";
                    public const string RecID = "a_RecID";
                    public const string Inverse = "a_Inverse";
                    public const string Celt = "a_Celt";
                    public const string OutCursor = "a_OutCursor";
                }
            }

            public class SelbeLiaEventUpdate
            {
                public const string Name = "SelbeLiaEventUpdate";

                /// <summary>
                /// Parameter names follow SelbeLiaEventData.Columns one for one with "a_" added: 22
                /// on each side.
                /// </summary>
                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string ActiveTime = "a_ActiveTime";
                    public const string RecID = "a_RecID";
                    public const string CompID = "a_CompID";
                    public const string SourceID = "a_SourceID";
                    public const string ObjectID = "a_ObjectID";
                    public const string Condition = "a_Condition";
                    public const string Subcondition = "a_Subcondition";
                    public const string NewState = "a_NewState";
                    public const string InactiveTime = "a_InactiveTime";
                    public const string AckTime = "a_AckTime";
                    public const string ActorID = "a_ActorID";
                    public const string ActorCompID = "a_ActorCompID";
                    public const string EventType = "a_EventType";
                    public const string Quality = "a_Quality";
                    public const string Message = "a_Message";
                    public const string EventSourceType = "a_EventSourceType";
                    public const string AckRequired = "a_AckRequired";
                    public const string Category = "a_Category";
                    public const string Severity = "a_Severity";
                    public const string Channels = "a_Channels";
                    public const string AckComment = "a_AckComment";
                }
            }

            /// <summary>
            /// CheckTracingFunctionality passes this Name together with SelbeLiaCommon and
            /// SelbeLiaEventGetNewEvents.
            /// </summary>
            public class SelbeLiaEventGetAllActiveEvents
            {
                /// <summary>
                /// Name differs from the constant's class name; the database object is called
                /// SelbeLiaEventGetAllActive.
                /// </summary>
                public const string Name = "SelbeLiaEventGetAllActive";

                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string LastChangingID = "a_LastChangingID";
                    public const string OutCursor = "a_OutCursor";
                }
            }

            /// <summary>
            /// Adds a_CompID to the parameters of GetAllActive; both end with a_OutCursor.
            /// </summary>
            public class SelbeLiaEventGetNewEvents
            {
                public const string Name = "SelbeLiaEventGetNewEvents";

                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string CompID = "a_CompID";
                    public const string LastChangingID = "a_LastChangingID";
                    public const string OutCursor = "a_OutCursor";
                }
            }

            /// <summary>
            /// The four removal procedures have shortened database names ("SelbeLiaEvRem..."), so
            /// any lookup must use Name, not the class name.
            /// </summary>
            public class SelbeLiaEventRemoveDataByTime
            {
                public const string Name = "SelbeLiaEvRemDataByTime";

                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string MinTime = "a_MinTime";
                }
            }

            public class SelbeLiaEventRemoveChangesByTime
            {
                public const string Name = "SelbeLiaEvRemChangesByTime";

                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string MinTime = "a_MinTime";
                }
            }

            /// <summary>
            /// CompID, ActorID and AckTime reuse the update procedure's parameter names; ActiveTime
            /// and RecID also appear in both.
            /// </summary>
            public class SelbeLiaEventAck
            {
                public const string Name = "SelbeLiaEventAck";

                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string ActiveTime = "a_ActiveTime";
                    public const string RecID = "a_RecID";
                    public const string AckComment = "a_AckComment";
                    public const string CompID = SelbeLiaEventUpdate.Parameters.CompID;
                    public const string ActorID = SelbeLiaEventUpdate.Parameters.ActorID;
                    public const string AckTime = SelbeLiaEventUpdate.Parameters.AckTime;
                }
            }

            public class SelbeLiaEventRemoveDataByCount
            {
                public const string Name = "SelbeLiaEvRemDataByCount";

                /// <summary>
                /// Takes a_ValuesCount in place of a_MinTime; each time-based and count-based pair
                /// is checked together by one removal check in OracleObjectsManager.
                /// </summary>
                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string ValuesCount = "a_ValuesCount";
                }
            }

            public class SelbeLiaEventRemoveChangesByCount
            {
                public const string Name = "SelbeLiaEvRemChangesByCount";

                public class Parameters
                {
                    public const string ProjectID = "a_ProjectID";
                    public const string ValuesCount = "a_ValuesCount";
                }
            }
        }
    }
}
