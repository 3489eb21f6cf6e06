/*
 * Class attribute that may be applied several times, each use recording one type in RegisterType.
 */
using System;

namespace AlvaVio.Framework.Core.Services
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ServiceRegisterTypeAttribute : Attribute
    {
        public Type RegisterType;

        public ServiceRegisterTypeAttribute(Type registerType)
        {
            RegisterType = registerType;
        }
    }
}
