/*
 * Holds a project name, a node name and two string-to-string dictionaries, all initialised to
 * empty values so a new instance has no nulls.
 */
using System.Collections.Generic;

namespace SelbeLia.Controllers.Services.ConfigurationService.ProjInfo
{
    public class ProjInfo
    {
        public string ProjectName { get; set; } = string.Empty;

        public string NodeName { get; set; } = string.Empty;

        public Dictionary<string, string> VersionEditsInfo { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> OptionsParametersInfo { get; set; } = new Dictionary<string, string>();
    }
}
