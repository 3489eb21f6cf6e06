using AlvaVio.Library;
using SelbeLia.Hlp;

namespace SelbeLia.Services
{
    /// <summary>
    /// Answers another computer's request for the project's global event filters (the journal
    /// filters kept in the system root) with their XML; without a project in the request the
    /// current project's are given.
    /// </summary>
    public class MessageNetFiltersProcessor : IRequestProcessor
    {
        public string Process(IProjectHlp project, string request)
        {
            project = project ?? SelbeLiaHlp.Instance.CurrentProject;
            return XmlSerializerCache.SaveToString(project.SystemTreeRootItem.GlobalEventFilters);
        }
    }
}
