/*
 * Handler signature for context change notifications, taking a sender and ContextChangedArgs.
 */
namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    public delegate void ContextChangeHandler(object sender, ContextChangedArgs args);
}
