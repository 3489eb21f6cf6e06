/*
 * Exposes the program mode, feature flags and numeric feature parameters read from the native
 * vvtimer library through P/Invoke, plus edition and capability checks built from them. Each
 * native call is wrapped so that a throw yields a neutral answer: Unregistered mode, an inactive
 * feature or parameter 0. The mode and the security-settings flag are cached in static fields
 * after their first read; the other properties query the library on each access. Process serves
 * any public static property by name, so adding such a property makes it answerable as a request.
 */
using System;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.SelbeLia;
using SelbeLia.Hlp;
using SelbeLia.Resources;
using SelbeLia.RT;
using SelbeLia.Services;
using SelbeLiaLib;

namespace SelbeLia.Config
{
    public class ProgramFeatures : IRequestProcessor
    {
        private static EProgramMode? _mode;

        [DllImport("vvtimer")]
        private static extern int HasFeature(int feature);

        [DllImport("vvtimer")]
        private static extern uint GetFeatureParameter(int parameter);

        [DllImport("vvtimer")]
        private static extern int GetProgramMode();

        private static bool? _isActiveSecuritySettings;

        public static EProgramMode ProgramMode
        {
            get
            {
                try
                {
                    // The mode is cached only after GetProgramMode returns; if it throws, nothing
                    // is cached and the next access calls the library again.
                    if (_mode == null)
                        _mode = (EProgramMode) GetProgramMode();
                    return _mode.Value;
                }
                catch
                {
                    return EProgramMode.ProgramMode_Unregistered;
                }
            }
        }

        public static bool IsFeatureActive(EProgramFeature feature)
        {
            try
            {
                // Any nonzero native result counts as active.
                return HasFeature((int)feature) != 0;
            }
            catch
            {
                return false;
            }
        }

        public static uint GetFeatureParameter(EFeatureParameter parameter)
        {
            try
            {
                return GetFeatureParameter((int) parameter);
            }
            catch
            {
                return 0;
            }
        }

        public static uint GuardantKeyType
        {
            get { return GetFeatureParameter(EFeatureParameter.fpGuardantKeyType); }
        }

        public static uint TimeLeft
        {
            get { return GetFeatureParameter(EFeatureParameter.fpTimeLeft); }
        }


        public static bool IsDemoVersion
        {
            get
            {
                // A VersionTimerDemo feature overrides pfDemoVersion: with both active the result
                // is false.
                if (IsFeatureActive(EProgramFeature.VersionTimerDemo))
                    return false;
                return IsFeatureActive(EProgramFeature.pfDemoVersion);
            }
        }

        public static bool IsProVersion
        {
            get { return IsFeatureActive(EProgramFeature.VersionPro); }
        }

        public static bool UseArchiveServerOrClient
        {
            get
            {
                return IsFeatureActive(EProgramFeature.pfUseArchiveServer) || UseArchiveClient;
            }
        }

        public static bool UseArchiveClient
        {
            get
            {
                return IsFeatureActive(EProgramFeature.pfUseArchiveClient) ||
                       IsFeatureActive(EProgramFeature.pfNetClient) ||
                       IsFeatureActive(EProgramFeature.NetClientLocal);
            }
        }
        
        public static bool UseNewTrend
        {
            get 
            { 
                return MSSettings.UseSelbeLia30 || IsFeatureActive(EProgramFeature.OPC);
            } 
        }

        public static bool UseNewReport
        {
            get
            {
                return MSSettings.UseSelbeLia30 || IsFeatureActive(EProgramFeature.EmbededDatabase);
            }
        }

        public static bool IsRTLimitedVersion
        {
            get { return IsFeatureActive(EProgramFeature.RTLimitedVersion); }
        }

        public static bool UseDatabaseOrArchiveServerOrArchiveClient
        {
            get
            {
                // Builds on UseArchiveServerOrClient, which already includes the three client
                // flags, so any one of nine feature flags makes this true.
                return UseArchiveServerOrClient ||
                       IsFeatureActive(EProgramFeature.BDExternal) ||
                       IsFeatureActive(EProgramFeature.MixedArchive) ||
                       IsFeatureActive(EProgramFeature.SQLArchive) ||
                       IsFeatureActive(EProgramFeature.InnerDataBase) ||
                       IsFeatureActive(EProgramFeature.DatabaseArchive);
            }
        }

        public static bool RestrictionOnlyNetClient
        {
            get { return IsFeatureActive(EProgramFeature.pfNetClient) || IsFeatureActive(EProgramFeature.NetClientLocal); }
        }

        public static bool IsInternalVersion
        {
            get { return IsFeatureActive(EProgramFeature.pfInternal); }
        }

        public static uint SystemCode
        {
            get { return GetFeatureParameter(EFeatureParameter.fpSystemCode); }
        }

        public static bool IsActiveSecuritySettings
        {
            get
            {
                // Evaluated once and kept for the process lifetime in a static field, so later
                // changes in the protection parameter or feature are not seen; true when the
                // protection type parameter is nonzero or ProgramProtection is active.
                return (_isActiveSecuritySettings ?? (_isActiveSecuritySettings = (GetFeatureParameter(EFeatureParameter.EFP_ProtectionType) != 0 ||
                        IsFeatureActive(EProgramFeature.ProgramProtection)))).Value;
            }
        }

        public static bool IsActiveSecurity
        {
            get
            {
                // Unlike IsActiveSecuritySettings this is not cached: with a nonzero protection
                // type the answer comes from the runtime IMSInfoManager service and is false when
                // no RTManager instance or service exists; otherwise it falls back to the
                // ProgramProtection feature.
                if (GetFeatureParameter(SelbeLiaLib.EFeatureParameter.EFP_ProtectionType) != 0)
                {
                    if (!RTManager.HasInstance)
                        return false;
                    var im = RTManager.Instance.GetService<IMSInfoManager>();
                    return im != null && im.IsActiveSecurity;
                }

                return IsFeatureActive(EProgramFeature.ProgramProtection);
            }
        }

        public string Process(IProjectHlp project, string request)
        {
            // Looks up a public static property whose name equals the request, case-sensitively;
            // for example "IsProVersion" returns "True" or "False" and "TimeLeft" a decimal
            // number, while a null value becomes an empty string.
            var prop = typeof(ProgramFeatures).GetProperty(request,
                System.Reflection.BindingFlags.Static |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.GetProperty);

            if (prop != null)
                return (prop.GetValue(null, null) ?? "").ToString();

            // Names that match no such property, including instance or non-public members, end
            // here.
            throw new NotSupportedException("Запрос не поддерживается : " + request);
        }

    }
}
