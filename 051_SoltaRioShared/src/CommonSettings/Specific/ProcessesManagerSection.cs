/*
 * Custom configuration section with one child element, ProcessesManagerEndpoints, whose entries
 * are written as add elements and parsed into ProcessesManagerEndpointElement objects.
 */
using System.Configuration;
using SoltaRio.Shared.CommonSettings.Endpoints;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class ProcessesManagerSection: ConfigurationSection
    {
        public const string SectionName = "ProcessesManagerSection";
        const string EndpointCollectionName = "ProcessesManagerEndpoints";

        [ConfigurationProperty(EndpointCollectionName)]
        [ConfigurationCollection(typeof(ProcessesManagerEndpointsCollection), AddItemName = "add")]
        public ProcessesManagerEndpointsCollection ProcessesManagerEndpoints
        {
            // The indexer returns the collection parsed by the configuration system, cast to the
            // typed collection.
            get { return (ProcessesManagerEndpointsCollection)this[EndpointCollectionName]; }
        }
    }
}
