/*
 * Configuration collection of processes-manager endpoints that can also be enumerated as typed
 * elements.
 */
using System.Collections.Generic;
using System.Configuration;
using SoltaRio.Shared.CommonSettings.Endpoints;

namespace SoltaRio.Shared.CommonSettings.Specific
{
    public class ProcessesManagerEndpointsCollection: ConfigurationElementCollection, IEnumerable<ProcessesManagerEndpointElement>
    {
        readonly List<ProcessesManagerEndpointElement> _elements;

        public ProcessesManagerEndpointsCollection()
        {
            _elements = new List<ProcessesManagerEndpointElement>();
        }

        /// <summary>
        /// The configuration system calls this for each element it parses. Because every created
        /// element is kept in _elements, the typed enumerator below returns them in creation order.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            var element = new ProcessesManagerEndpointElement();
            _elements.Add(element);
            return element;
        }

        /// <summary>
        /// Entries are keyed by their Id attribute.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ProcessesManagerEndpointElement)element).Id;
        }

        IEnumerator<ProcessesManagerEndpointElement> IEnumerable<ProcessesManagerEndpointElement>.GetEnumerator()
        {
            return _elements.GetEnumerator();
        }
    }

}
