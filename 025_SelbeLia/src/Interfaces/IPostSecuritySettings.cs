/*
 * Exposes one post's security settings as read-only values: flags for domain use, login, user
 * removal, action logs of other computers, password policy, session end, system access lock,
 * default save folder, default printer and key hooking, plus login attempt and session limits. No
 * setters are declared, so readers cannot change the settings through it.
 */
using static SelbeLia.Hlp.PostsHlp;
using System;

namespace SelbeLia.Interfaces
{
    public interface IPostSecuritySettings
    {
        PostHlp Post { get; }

        bool CanUseDomain { get; }

        bool IsNotAllowLoginSameUsers { get; }
        bool IsNotAllowRemoveLoggedUser { get; }
        bool CanManageActionLogOtherComps { get; }

        bool IsDisablePasswordPolicy { get; }
        bool IsResetPasswordForNewUser { get; }
        bool IsNotAllowChangeOtherUserPassword { get; }
        bool IsEndSessionWhenWorktimeEnd { get; }
        bool IsRequestPasswordWhenSessionEnd { get; }

        /// <summary>
        /// LoginAttemptsCount is unsigned, so it is never negative; the four limits are TimeSpan
        /// values.
        /// </summary>
        uint LoginAttemptsCount { get; }
        TimeSpan LoginLockDuration { get; }

        TimeSpan SessionDuration { get; }
        bool IsLockAfterSessionDuration { get; }
        TimeSpan SessionLockDuration { get; }
        TimeSpan MaxInactivityDuration { get; }

        bool IsLockAccessToSystem { get; }

        bool IsUseDefaultFolderForSave { get; }

        bool IsUseDefaultPrinter { get; }

        bool IsHookKeys { get; }
    }
}
