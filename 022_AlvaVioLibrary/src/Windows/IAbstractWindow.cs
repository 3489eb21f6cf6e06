using System;

namespace AlvaVio.Library.Windows 
{
    /// <summary>
    /// Для управления окнами приложения
    /// </summary>
    public interface IAbstractWindow
    {
        /// <summary>
        /// Уникальный идентификатор окна
        /// </summary>
        object SourceID {get;}

    #region Aspects

        /// <summary>
        /// Окно запускаемое во время исполнения
        /// </summary>
        bool RuntimeWindow { get; }
        
        /// <summary>
        /// Окно запускаемое во время проектирования
        /// </summary>
        bool DesignWindow { get; }
        
        /// <summary>
        /// True when only one instance of this window may be open at a time.
        /// </summary>
        bool SingletonWindow {get;}

        /// <summary>
        /// Возвращает (когда окно запущено из среды проектирования),
        /// не является ли оно самодостаточным окном (не связанным с деревом окон)
        /// (например, окно добавления материала)
        /// </summary>
        bool DialogWindowInDesign { get; }

    #endregion

        /// <summary>
        /// Закрывает окно
        /// </summary>
        void Close();

        /// <summary>
        /// Runs the action on the window's UI thread and waits for it to finish.
        /// </summary>
        void Invoke(Action method);

        /// <summary>
        /// Queues the action on the window's UI thread without waiting for it to run.
        /// </summary>
        void BeginInvoke(Action method);
    }
}
