/*
 * Event data for a change to a named property, carrying both the old and the new value.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using AlvaVio.Library;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;

namespace AlvaVio.Framework.Core.Services.Visual
{
    public class VisualEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// The property name goes to the base PropertyChangedEventArgs, and both values are stored
        /// as they are, null included.
        /// </summary>
        public VisualEventArgs(string propertyName,
            object oldValue,
            object newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
