/*
 * Tracks what a program needs from a controller and compares it with what the controller reports.
 * Callers record needs through SetUseFeature, AddFeatureParameter and the subtype helpers, which
 * accumulate into instance state. CheckProgramFeatures then checks each parameter and option
 * listed in the shared Settings description against a ControllerFeaturesData and builds one error
 * text. Settings is read from an embedded XML resource on first use and cached for all instances.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Controllers.RT.Commands;
using AlvaVio.Library;
using AlvaVio.Library.Collections;

namespace Controllers.RT.ControllerFeatures
{
    public class ControllerFeaturesManager
    {
        /// <summary>
        /// Static cache, filled by the Settings getter on first access.
        /// </summary>
        private static PersistControllerFeatures _settings;
        private FeatureOptions _usedFeatures = 0;

        public void SetUseFeature(FeatureOptions feature)
        {
            _usedFeatures |= feature;
        }

        public FeatureOptions UsedFeatures => _usedFeatures;

        public void AddFeatureParameter(FeatureParameters fp, int value)
        {
            int count;
            if(!_usedParameters.TryGetValue(fp, out count))
                _usedParameters.Add(fp, value);
            else
                _usedParameters[fp] = count + value;
        }

        public bool CheckProgramFeatures(ControllerFeaturesData controllerFeatures, ref string error)
        {
            var sb = new StringBuilder();

            var availableFeatures = controllerFeatures.availableFeatures;

            // Only parameters described in Settings are checked, so a used parameter missing from
            // Settings is never reported.
            foreach (var pair in Settings.Parameters)
            {
                int programValue;
                if (UsedParameters.TryGetValue(pair.Parameter, out programValue))
                {
                    int controllerValue = controllerFeatures.GetParameter(pair.Parameter);
                    if (programValue > controllerValue)
                    {
                        // A controller value of 0 means the parameter is absent, so a
                        // not-supported message is written instead of a limit overrun.
                        if (controllerValue == 0)
                            sb.AppendFormat("Недоступна поддержка : {0}; ", pair.Name);
                        else
                            sb.AppendFormat("Превышено ограничение для {0} : Доступное - {1}, Требуемое - {2}; ", pair.Name, controllerValue, programValue);
                    }
                }
            }

            // An option fails when its mask shares a bit with the used features but none with the
            // controller's available bits.
            var u = Settings.Features.Where(feature => ((uint)_usedFeatures & feature.IntMask) != 0 && (availableFeatures & feature.IntMask) == 0);
            if (u.FirstOrDefault() != null)
                sb.Append($"Недоступны опции : {u.GetArrayString()}");

            if (sb.Length > 0)
            {
                error = sb.ToString();
                return false;
            }

            return true;
        }

        public static PersistControllerFeatures Settings
        {
            get { return _settings ?? (_settings = XmlSerializerCache.LoadFromResource<PersistControllerFeatures>("ControllerFeatures.xml")); }
        }

        public int[] UsedFeatureParamsArray
        {
            get
            {
                if (UsedParameters.Count == 0)
                    return new int[0];

                // The array is indexed by parameter value and unused slots stay 0; used keys 2 and
                // 5 give length 6.
                int[] result = new int[1 + (int)UsedParameters.Keys.Max()];
                foreach (var pair in UsedParameters)
                    result[(int) pair.Key] = pair.Value;

                return result;
            }
        }


        Dictionary<FeatureParameters, int> _usedParameters = new Dictionary<FeatureParameters, int>();
        [XmlIgnore]
        public Dictionary<FeatureParameters, int> UsedParameters => _usedParameters;

        public string[] UsedParametersXmlData => _usedParameters.Select((pair) => $"{pair.Key.ToString()} : {pair.Value}").ToArray();

        public FeatureParameters GetFeautureParamBySubtype(string subType)
        {
            if (subType == null)
                return 0;
            // Returns 0 for a null or unknown subtype, which the Add methods below treat as
            // nothing to record.
            return Settings.Parameters.FirstOrDefault(p => p.Subtype == subType)?.Parameter ?? 0;
        }

        public void AddPLCModule(string subType)
        {
            // Matches on ModuleSubtype rather than Subtype, and always counts one module.
            var pm = Settings.Parameters.FirstOrDefault(p => p.ModuleSubtype == subType);
            var pc = pm?.Parameter ?? 0;
            if (pc != 0)
            {
                AddFeatureParameter(pc, 1);
            }
        }

        public void AddPLCFeautureBySubtype(string subType, int count = 1)
        {
            var pc = GetFeautureParamBySubtype(subType);
            if (pc != 0)
            {
                AddFeatureParameter(pc, count);
            }
        }
    }
}
