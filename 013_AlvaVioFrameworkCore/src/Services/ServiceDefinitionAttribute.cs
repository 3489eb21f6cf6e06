/*
 * Class-level attribute that gives a service class a settings type, a load order, load conditions
 * and a flag for combining base types; only the settings type is a constructor argument.
 */
using System;

namespace AlvaVio.Framework.Core.Services
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceDefinitionAttribute : Attribute
    {
        public const int DefaultOrderedBase = 10000;

        public Type SettingsType;
        public int LoadOrder;
        public ServiceLoadConditions LoadConditions;
        public bool CombineBaseTypes = true;

        public ServiceDefinitionAttribute(Type settingsType)
        {
            SettingsType = settingsType;
        }
    }
}
