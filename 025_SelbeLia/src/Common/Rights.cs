/*
 * Holds access-right identifiers as GUIDs, grouped by area in nested static classes, plus helpers
 * that connect them to the rest of the code. RightsEnum names only the function-block rights, and
 * GetRightByEnum is the only path from an enum value to its GUID in FB. IsRightUsedForItem uses
 * ERightFlags masks and the EObjectTypeHlp predicates to decide whether a right applies to an item
 * of a given object type.
 */
using System;

using SelbeLiaLib;

namespace SelbeLia.Common
{
	/// <summary>
	/// Each non-zero member has one case in GetRightByEnum that points into Rights.FB. A member
	/// added here without a matching case there makes that method throw.
	/// </summary>
	public enum RightsEnum
	{
		None = 0,
		FBChangeMode = 1,
		FBChangeSettings = 2,
		FBChangeState = 3,
		FBChangeValue = 4,
		FBConfirm = 5,
        FBOpenControlWindow = 6,
	}

	public static class Rights
	{
        #region Метод GetRightByEnum

        /// <summary>
        /// None yields Guid.Empty rather than an exception. Any value outside the listed members
        /// reaches default and throws ArgumentException naming the value, for example (RightsEnum)7
        /// cast from an int.
        /// </summary>
        public static Guid GetRightByEnum(RightsEnum right)
        {
            switch (right)
            {
                case RightsEnum.None:
                    return Guid.Empty;
                case RightsEnum.FBChangeMode:
                    return Rights.FB.ChangeMode;
                case RightsEnum.FBChangeSettings:
                    return Rights.FB.ChangeSettings;
                case RightsEnum.FBChangeState:
                    return Rights.FB.ChangeState;
                case RightsEnum.FBChangeValue:
                    return Rights.FB.ChangeValue;
                case RightsEnum.FBConfirm:
                    return Rights.FB.Confirm;
                case RightsEnum.FBOpenControlWindow:
                    return Rights.FB.OpenControlWindow;
                default:
                    // String concatenation uses the enum's name, or its number when the value has
                    // no name.
                    throw new ArgumentException("Право доступа не найдено : " + right);
            }
        }

        #endregion

        /// <summary>
        /// Returns the same fixed category label for whatever right is passed.
        /// </summary>
        public static string GetRightCategoryByEnum(RightsEnum right)
        {
            return "Исполнительный механизм";
        }

        /// <summary>
        /// The checks run in order and the first match wins. Flags are tested as bit masks, so one
        /// flags value can enable several groups at once.
        /// </summary>
        public static bool IsRightUsedForItem(EObjectType ot, ERightFlags flags)
        {
            // Computer and system-root items accept every right, even when flags is zero.
            if (ot == EObjectType.otComputer || ot == EObjectType.otSystemRoot)
                return true;

            // Example: otEvent with only rfMaskVariable set passes IsVariable but is excluded
            // here, then fails the event check below and ends as false.
            if ((flags & ERightFlags.rfMaskVariable) != 0 && EObjectTypeHlp.IsVariable(ot) && ot != EObjectType.otEvent)
                return true;

            // Events are matched only through their own mask.
            if ((flags & ERightFlags.rfMaskEvent) != 0 && ot == EObjectType.otEvent)
                return true;

            if ((flags & ERightFlags.rfMaskFB) != 0 && EObjectTypeHlp.IsFB(ot))
                return true;

            if ((flags & ERightFlags.rfMaskObject) != 0 && EObjectTypeHlp.IsObject(ot))
                return true;

            // Reached when no mask covers the type, e.g. otGroup with any flags.
            return false;
        }

		#region Список прав Проекта

		/// <summary>
		/// Project-level rights. As in every group here, each GUID is parsed from its string form
		/// once, when the nested class is first used.
		/// </summary>
		public static class Project
		{
            public static Guid Category        = new Guid("{7F2FB873-8633-475b-AB4C-8BC062541885}");
            public static Guid BrowseSystemTree= new Guid("{D82E8E32-3159-41ba-B4D4-02770C631F33}");
            public static Guid ShowProject     = new Guid("{113BEDAB-C314-11d5-8568-008048837C1A}");
            public static Guid BrowseObjectTree= new Guid("{113BED82-C314-11d5-8568-008048837C1A}");
            public static Guid Start           = new Guid("{113BED84-C314-11d5-8568-008048837C1A}");
            public static Guid Stop            = new Guid("{113BED84-C314-11d5-8568-008048837C1A}");
            public static Guid Minimize        = new Guid("{113BED88-C314-11d5-8568-008048837C1A}");
            public static Guid ExportArchive   = new Guid("{C4CE54C7-578F-4177-8681-091558DD8B63}");
            public static Guid RemoteAccess    = new Guid("{E6DEA780-28C7-445e-9D97-4A7F101E068E}");
            public static Guid SystemControl   = new Guid("{C22FA078-6EFA-4124-9826-95B6E0611F1B}");
            public static Guid Export          = new Guid("{FA623BD5-7124-441d-B018-A51FDA0ED413}");
            public static Guid Import          = new Guid("{59E89501-2597-4cc3-ADE7-87571339F975}");
		}

		#endregion
        
        #region Список прав Пользователей

		/// <summary>
		/// Rights for managing users, posts, roles, work times, permissions, sessions and the
		/// action log.
		/// </summary>
		public static class Users
		{
			public static Guid Category				= new Guid("{44EA5CA4-0029-4676-AB67-79B7EFAE89DF}");
			public static Guid ChangeUsers				= new Guid("{91782355-8D25-4808-94ED-9E6A16B08927}");
			public static Guid ChangePosts				= new Guid("{0D4C5183-B652-44A4-A766-2B22A1B56E70}");
			public static Guid ChangeRoles				= new Guid("{DC3D2C53-76AC-41DF-A0BD-296AAD4015F9}");
			public static Guid ChangeWorktimes			= new Guid("{88A55C4F-A0DF-4950-8810-21EED6AD1592}");
			public static Guid ChangePermissions		= new Guid("{14C9CAF7-0E59-4CBF-9EA0-A48BFA8C0536}");
			public static Guid ChangeSecuritySettings	= new Guid("{5DA78730-947E-403D-91DA-30143DA65338}");
			public static Guid ChangeCurrentUserPassword = new Guid("{FCCA38FF-55A5-4616-8B6B-A9A92F0F126C}");
			public static Guid SessionsManagement		= new Guid("{38CD6AF7-218E-4B9B-858B-AF444C9731AC}");
			public static Guid OpenActionLog			= new Guid("{803A90C7-F134-4dd9-87FF-8B98CDB923CE}");
			public static Guid ExportActionLog			= new Guid("{EA1C42FD-AFB9-468A-A402-0C484B173939}");
			public static Guid ClearActionLog			= new Guid("{0F734178-69A0-4960-AA54-87306BD3F248}");
		}
		
		#endregion
        
        #region Список прав переменных

        /// <summary>
        /// Rights on pins and events; this group has no Category entry.
        /// </summary>
        public static class Variables
        {
			public static Guid PinSetValue     = new Guid("{4AFF7B3A-27D9-4689-8E70-553221BA2FB1}");
			public static Guid PinOpenTrend    = new Guid("{8200549D-1017-4321-B6AD-9E14DF1462B8}");
			public static Guid PinOpenTable    = new Guid("{F88B2566-4202-44c2-8F42-956F01DEFE88}");
            public static Guid PinOpenJournal  = new Guid("{7D23953D-ECFB-409c-A71F-20CEAD067F36}");
			public static Guid EventSetValue   = new Guid("{113BEDA3-C314-11D5-8568-008048837C1A}");
            public static Guid EventOpenJournal= new Guid("{7BFCC739-5F30-4285-9C0C-D78CB398F4E9}");
        }
		
		#endregion 

        #region Список прав документов

        /// <summary>
        /// Document rights: open, print and save.
        /// </summary>
        public static class Documents
        {
			public static Guid Open            = new Guid("{959FE4E3-602C-40DC-A705-74BC0BDD1330}");
			public static Guid Print           = new Guid("{1B9F5907-98E8-4463-9652-2F4EA2547D3F}");
			public static Guid Save            = new Guid("{A4CFD085-705A-45A3-BC87-35078BE61C99}");
        }

        #endregion

        #region Список прав для ФБ, которые нет на них GUID'ов

        /// <summary>
        /// Targets of GetRightByEnum; each field matches one RightsEnum member.
        /// </summary>
        public static class FB
        {
            public static Guid ChangeState     = new Guid("{113BEDB0-C314-11D5-8568-008048837C1A}");
            public static Guid ChangeMode      = new Guid("{113BEDB1-C314-11D5-8568-008048837C1A}");
            public static Guid ChangeValue     = new Guid("{113BEDB2-C314-11D5-8568-008048837C1A}");
            public static Guid Confirm         = new Guid("{AD6B2E1D-D611-4981-9ABF-7476359747E2}");
            public static Guid ChangeSettings  = new Guid("{EDDAD7DE-96CF-4E20-A57B-BC62D78409DA}");
            public static Guid OpenControlWindow = new Guid("{A26664D5-C653-4258-BE5C-71A8294F216C}");
        }

        #endregion
        
        #region Список прав Графиков

		/// <summary>
		/// Trend rights, with their own Category identifier.
		/// </summary>
		public static class Trends
		{
			public static Guid Category			= new Guid("{35C23A29-FB31-4b39-9AB2-51EE870D2771}");
			public static Guid ChangeSettings		= new Guid("{5327ED7E-6045-4d5c-B60C-230EB09470EE}");
			public static Guid ChangeLayout		= new Guid("{0E508959-F0AD-4346-A53B-0868BA954503}");
			public static Guid ChangeUI			= new Guid("{EB3667BF-0E73-4930-B88E-DB947A317A4D}");
			public static Guid AddParams			= new Guid("{B575FEF4-8627-4ed7-A37A-38B0E7FDF5B1}");
			public static Guid Rollback			= new Guid("{D5C42ED5-9763-4a06-A8B0-FC4A08F4315D}");
			public static Guid ChangeTemplate  	= new Guid("{C982DB2D-3D10-4FF1-B0E9-F1303D4E4706}");
		}
		
		#endregion
        
        #region Список прав Журналов

		/// <summary>
		/// Journal rights, covering filters, acknowledgement, attached documents and templates.
		/// </summary>
		public static class Journals
		{
			public static Guid Category			= new Guid("{4484CAFF-07E4-432d-9EAD-E1A4201178B0}");
			public static Guid ChangeSettings		= new Guid("{BD41639C-CD7F-420f-842D-1CB15F2CFBAB}");
			public static Guid ChangeUI			= new Guid("{E2E6C296-4C85-446f-906C-230947D9C7DB}");
			public static Guid Rollback			= new Guid("{FB996148-11D2-414b-807F-B614101286B4}");
			public static Guid CustomFilter		= new Guid("{4484CB00-07E4-432d-9EAD-E1A4201178B0}");
			public static Guid UseFilter			= new Guid("{4484CB01-07E4-432d-9EAD-E1A4201178B0}");
			public static Guid Ack					= new Guid("{4484CB02-07E4-432d-9EAD-E1A4201178B0}");
			public static Guid GroupAck			= new Guid("{10D28785-7883-4850-9E3D-8FE769E2D14E}");
			public static Guid AttachedDocuments	= new Guid("{4C6C9616-89C7-4aa5-B818-F50D6C1B1BA9}");
			public static Guid ChangeTemplate  	= new Guid("{793BBCF0-4088-4A60-A115-44DC16552E1D}");
		}
		
		#endregion 
	}
}
