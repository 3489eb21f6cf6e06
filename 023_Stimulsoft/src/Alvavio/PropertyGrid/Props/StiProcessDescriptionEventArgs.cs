using System;

namespace Alvavio.PropertyGrid.Props
{
    /// <summary>
    /// Data of a description request: the component type, the property and its description.
    /// </summary>
    public class StiProcessDescriptionEventArgs : EventArgs
    {
        public Type ComponentType { get; private set; }

        public string PropertyName { get; private set; }

        public string Description { get; set; }

        public StiProcessDescriptionEventArgs(Type componentType, string propertyName, string description)
        {
            ComponentType = componentType;
            PropertyName = propertyName;
            Description = description;
        }
    }
}
