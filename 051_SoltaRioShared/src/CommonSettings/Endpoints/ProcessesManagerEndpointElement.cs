/*
 * Maps one "add" entry of the processes-manager endpoint list in the application configuration to
 * typed properties. Each property reads and writes the base ConfigurationElement indexer under its
 * attribute name and casts the stored object to the property type, so the name in the attribute
 * and the name in the indexer must match. The configuration system fills instances while parsing;
 * ProcessesManagerEndpointsCollection creates them and keys them by Id. The key, value,
 * displayName and id attributes are marked required, and the other attributes fall back to their
 * declared defaults when absent.
 */
using System.Configuration;

namespace SoltaRio.Shared.CommonSettings.Endpoints
{
    public class ProcessesManagerEndpointElement : ConfigurationElement, IProcessFixedSetting
    {
        [ConfigurationProperty("key", IsRequired = true)]
        public string Key
        {
            get
            {
                return (string)this["key"];
            }
            set
            {
                this["key"] = value;
            }
        }

        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get
            {
                return (string)this["value"];
            }
            set
            {
                this["value"] = value;
            }
        }

        [ConfigurationProperty("displayName", IsRequired = true, DefaultValue = "")]
        public string DisplayName
        {
            get
            {
                return (string)this["displayName"];
            }
            set
            {
                this["displayName"] = value;
            }
        }
        [ConfigurationProperty("details", IsRequired = false, DefaultValue = "")]
        public string Details
        {
            get
            {
                return (string)this["details"];
            }
            set
            {
                this["details"] = value;
            }
        }

        /// <summary>
        /// Id is the key ProcessesManagerEndpointsCollection uses to tell entries apart, so it is
        /// the attribute that identifies an endpoint within the list.
        /// </summary>
        [ConfigurationProperty("id", IsRequired = true)]
        public string Id
        {
            get
            {
                return (string)this["id"];
            }
            set
            {
                this["id"] = value;
            }
        }
        /// <summary>
        /// With no basePort attribute the property reads 0, the declared default.
        /// </summary>
        [ConfigurationProperty("basePort", IsRequired = false, DefaultValue = 0)]
        public int BasePort
        {
            get
            {
                return (int)this["basePort"];
            }
            set
            {
                this["basePort"] = value;
            }
        }

        /// <summary>
        /// Declared as int? with a null default, so an entry without baseDebugPort reads null
        /// rather than 0, unlike BasePort.
        /// </summary>
        [ConfigurationProperty("baseDebugPort", IsRequired = false, DefaultValue = null)]
        public int? BaseDebugPort
        {
            get
            {
                return (int?)this["baseDebugPort"];
            }
            set
            {
                this["baseDebugPort"] = value;
            }
        }


        /// <summary>
        /// PreStart, WorkFolder and StopCommand read an empty string when their attributes are
        /// absent.
        /// </summary>
        [ConfigurationProperty("preStart", IsRequired = false, DefaultValue = "")]
        public string PreStart
        {
            get
            {
                return (string)this["preStart"];
            }
            set
            {
                this["preStart"] = value;
            }
        }

        [ConfigurationProperty("workFolder", IsRequired = false, DefaultValue = "")]
        public string WorkFolder
        {
            get
            {
                return (string)this["workFolder"];
            }
            set
            {
                this["workFolder"] = value;
            }
        }

        [ConfigurationProperty("stopCommand", IsRequired = false, DefaultValue = "")]
        public string StopCommand
        {
            get
            {
                return (string)this["stopCommand"];
            }
            set
            {
                this["stopCommand"] = value;
            }
        }

        /// <summary>
        /// Both flags read false unless the entry sets the attribute to true.
        /// </summary>
        [ConfigurationProperty("killAllOption", IsRequired = false, DefaultValue = false)]
        public bool KillAllOption
        {
            get
            {
                return (bool)this["killAllOption"];
            }
            set
            {
                this["killAllOption"] = value;
            }
        }

        [ConfigurationProperty("logOption", IsRequired = false, DefaultValue = false)]
        public bool LogOption
        {
            get
            {
                return (bool)this["logOption"];
            }
            set
            {
                this["logOption"] = value;
            }
        }
    }
}
