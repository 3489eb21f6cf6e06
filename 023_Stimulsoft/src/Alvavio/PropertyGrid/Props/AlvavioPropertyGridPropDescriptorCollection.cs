using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// The descriptors of a row, one for each selected object.
    /// </summary>
    public class AlvavioPropertyGridPropDescriptorCollection : ObservableCollection<PropertyDescriptor>
    {
        public AlvavioPropertyGridPropDescriptorCollection()
        {
        }

        public AlvavioPropertyGridPropDescriptorCollection(IEnumerable<PropertyDescriptor> collection)
            : base(collection)
        {
        }
    }
}
