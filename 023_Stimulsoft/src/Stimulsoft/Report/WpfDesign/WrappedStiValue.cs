using Alvavio.PropertyGrid.Props;

namespace Stimulsoft.Report.WpfDesign
{
    /// <summary>
    /// The value of a row of the Stimulsoft-style grid: the wrapped value with its item and
    /// connections, as the framework's grid has it, under the descriptor that made it.
    /// </summary>
    public class WrappedStiValue : AlvavioWrappedPropertyValue
    {
        public WrappedStiValue(StiWrappedPropertyDescriptor descriptor, object component, object value)
            : base(descriptor, component, value)
        {
        }

        public new StiWrappedPropertyDescriptor Descriptor
        {
            get { return (StiWrappedPropertyDescriptor)base.Descriptor; }
        }

        public object _component
        {
            get { return Component; }
        }
    }
}
