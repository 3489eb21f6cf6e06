// Stand-in for the native runtime's COM activation (CoCreateInstance of the .NET classes that the
// runtime support layer registers for COM): the runtime creates the project helper and the runtime
// manager by their CLSIDs. Here a small table plays the registry's part (CLSID -> class and assembly,
// as regasm writes them under InprocServer32).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RuntimeHost.StandIn
{
    public static class HostClassFactory
    {
        /// <summary>The helper the runtime creates for each opened project.</summary>
        public static readonly Guid ProjectHlpClsid = new Guid("10270F3A-D816-4Ed4-A223-FCC98DED8869");

        /// <summary>The runtime manager the runtime creates for each runtime session.</summary>
        public static readonly Guid RTManagerClsid = new Guid("AC3A182A-A3F4-4d8a-9A81-777CC001FE73");

        private static readonly Dictionary<Guid, string> Registered = new Dictionary<Guid, string>
        {
            { ProjectHlpClsid, "SelbeLia.Hlp.IProjectHlp, SelbeLia.Common" },
            { RTManagerClsid, "SelbeLia.RT.RTManager, SelbeLia.Common" },
        };

        public static object Create(Guid clsid)
        {
            Type type = null;
            if (Registered.TryGetValue(clsid, out var typeName))
                type = Type.GetType(typeName, false);
            // REGDB_E_CLASSNOTREG, as CoCreateInstance answers for a class that is not registered.
            if (type == null || type.GUID != clsid)
                throw new COMException("Class not registered: " + clsid.ToString("B"), unchecked((int)0x80040154));
            return Activator.CreateInstance(type);
        }
    }
}
