/*
 * Handler signature for property grid change notifications with VisualEventArgs.
 */
namespace AlvaVio.Framework.Core.Services.Visual
{
    public delegate void AlvavioPropertyGridChangedEventHandler(object sender, VisualEventArgs e);
}
