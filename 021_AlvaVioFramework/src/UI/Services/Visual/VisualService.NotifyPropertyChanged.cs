/*
 * Declares the handler signature for object-change notifications, with the sender typed as
 * InstanceBase and NotifyObjectChangedEventEventArgs carrying the event data.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

using AlvaVio.Library;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Controls;

namespace AlvaVio.Framework.UI.Services.Visual
{
    public delegate void NotifyObjectChangedEventHandler(InstanceBase sender, NotifyObjectChangedEventEventArgs e);
}
