using System;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Arguments of a viewport change: the name of the changed viewport property.
    /// </summary>
    public class ViewportEventArgs : EventArgs
    {
        public ViewportEventArgs(string property)
        {
            Property = property;
        }

        public string Property { get; private set; }
    }
}
