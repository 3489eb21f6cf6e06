/*
 * States of an item reader request: created, processing, waiting for notifications, completed.
 */
namespace AlvaVio.Framework.Core.Services.Store
{
    public enum ItemReaderRequestState
    {
        Created,
        Processing,
        WaitForNotifications,
        Completed
    }
}
