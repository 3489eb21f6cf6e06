/*
 * Handler signature for visual instance events, taking the instance and VisualEventArgs.
 */
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Visual
{
    public delegate void VisualEventHandler(VisualInstance inst, VisualEventArgs args);
}
