/*
 * Delegate receiving a VisualInstance together with ViewportEventArgs.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual
{
    public delegate void ViewportEventHandler(VisualInstance inst, ViewportEventArgs args);
}
