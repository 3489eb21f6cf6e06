namespace AlvaVio.Framework.Core.DataModel.Instances.Events
{
    /// <summary>
    /// Действия при прикреплении или открепелении проекта. 
    /// </summary>
    public enum NotifyStoreAction
    {
        /// <summary>
        /// Вызывается при попытке прикрепления проекта к хранилищу.
        /// </summary>
        ProjectAttached,

        /// <summary>
        /// Вызывается при попытке открепления проекта от хранилища.
        /// </summary>
        ProjectDetached,

        /// <summary>
        /// Вызывается при открепления проекта от хранилища.
        /// </summary>
        AfterProjectDetached
    }

}
