// Stand-in for Stimulsoft's base services (Stimulsoft.Base), not served: the engine's service registry
// (StiConfig.Services, holding the stock adapters and the SQL database until the program adds its own),
// the licence key holder (no key is made or checked here), the JSON save mode, the custom exception
// provider, the designer icon attribute, component ids and the lookup of serialized type names.
using System;
using System.Collections.Generic;
using System.Linq;
using Stimulsoft.Base.Services;
using Stimulsoft.Report.DataAdapterService;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Base
{
    public enum StiJsonSaveMode
    {
        Report,
        Document
    }

    public enum StiComponentId
    {
        StiSqlDatabase,
        StiXmlDatabase,
        StiJsonDatabase,
        StiTextDatabase,
        StiCsvDatabase
    }

    public interface IStiCustomExceptionProvider
    {
        void Show(Exception exception);
    }

    public static class StiExceptionProvider
    {
        public static IStiCustomExceptionProvider CustomExceptionProvider { get; set; }
    }

    public static class StiLicense
    {
        /// <summary>
        /// The licence key the program sets; the stand-in keeps it and checks nothing.
        /// </summary>
        public static string Key { get; set; }
    }

    public class StiServiceContainer
    {
        private readonly List<StiService> services = new List<StiService>();

        public void Add(StiService service)
        {
            services.Add(service);
        }

        /// <summary>
        /// The registered services of the type (or derived from it), in the order they were added.
        /// </summary>
        public List<StiService> GetServices(Type type)
        {
            return services.Where(type.IsInstanceOfType).ToList();
        }
    }

    public static class StiConfig
    {
        public static StiServiceContainer Services { get; } = CreateStock();

        private static StiServiceContainer CreateStock()
        {
            var container = new StiServiceContainer();
            container.Add(new StiVirtualAdapterService());
            container.Add(new StiCsvAdapterService());
            container.Add(new StiCrossTabAdapterService());
            container.Add(new StiSqlAdapterService());
            container.Add(new StiSqlDatabase());
            return container;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StiDesignerIconAttribute : Attribute
    {
        public StiDesignerIconAttribute(Type type, string resourceName)
        {
            Type = type;
            ResourceName = resourceName;
        }

        public Type Type { get; }

        public string ResourceName { get; }
    }

    public static class StiTypeFinder
    {
        /// <summary>
        /// The type of a full name, looked up in the loaded assemblies; null when none holds it.
        /// </summary>
        public static Type GetType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
                return null;
            var type = Type.GetType(fullName, false);
            if (type != null)
                return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null)
                    return type;
            }
            return null;
        }
    }
}
