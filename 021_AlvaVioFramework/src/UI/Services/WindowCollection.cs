/*
 * Declares an observable collection of WPF windows, so anything bound to it is notified when
 * windows are added or removed. It adds no members of its own.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Windows;
using AlvaVio.Library.Persistence;
using System.Collections.ObjectModel;
using System.Windows;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Properties;

namespace AlvaVio.Framework.UI.Services
{
    #region Window Collection

    public class WindowCollection : ObservableCollection<Window>
    {
    }

    #endregion
}
