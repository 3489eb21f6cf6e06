namespace SelbeLia.Controls
{
  /// <summary>
  /// Делегат для подписки на событие об изменении состояния синхронизации настроек
  /// </summary>
  public delegate void SettingsSyncStateHandler(object sender, SettingsSyncStateEventArgs e);
  /// <summary>
  /// Делегат для подписки на событие об изменении состояния проверки версии настроек
  /// </summary>
  public delegate void SettingsVersionStateHandler(object sender, SettingsVersionStateEventArgs e);
  /// <summary>
  /// Возможное состояние синхронизации настроек с БД
  /// </summary>
  public enum SyncStateType
  {
    /// <summary>
    /// None is the initial state, before any operation has run.
    /// </summary>
    None,
    /// <summary>
    /// Скачиваю из БД настроек
    /// </summary>
    Loading,
    /// <summary>
    /// Ошибка скачивания настроек из БД
    /// </summary>
    LoadingFailed,
    /// <summary>
    /// Завершены скачивание и загрузка из БД настроек
    /// </summary>
    Loaded,
    /// <summary>
    /// Выполняется сохранение настроек в БД
    /// </summary>
    Saving,
    /// <summary>
    /// Ошибка сохранения настроек в БД
    /// </summary>
    SavingFailed,
    /// <summary>
    /// Настройки сохранены в БД
    /// </summary>
    Saved,
    /// <summary>
    /// Выполняется удаление настроек из БД
    /// </summary>
    Deleting,
    /// <summary>
    /// Ошибка удаления настроек из БД
    /// </summary>
    DeletingFailed,
    /// <summary>
    /// Настройки удалены из БД
    /// </summary>
    Deleted,
    /// <summary>
    /// Цикл синхронизации настроек
    /// </summary>
    Synchronizing,
    /// <summary>
    /// Ошибки во время цикла синхронизации на стадии загрузки настроек
    /// </summary>
    SynchronizingLoadFailed,
    /// <summary>
    /// Ошибки во время цикла синхронизации на стадии удаления настроек
    /// </summary>
    SynchronizingDeleteFailed,
    /// <summary>
    /// Синхронизация успешно завершена
    /// </summary>
    Synchronized,
    /// <summary>
    /// Потеряно соединение с БД
    /// </summary>
    ConnectionFailed,
    /// <summary>
    /// Соединение с БД восстановлено
    /// </summary>
    ConnectionRestored
  }
  /// <summary>
  /// Возможное состояние проверки версии настроек
  /// </summary>
  public enum VersionStateType
  {
    /// <summary>
    /// None is the initial state, before any check has run.
    /// </summary>
    None,
    /// <summary>
    /// Идет проверка версии на сервере
    /// </summary>
    Checking,
    /// <summary>
    /// Ошибка при проверке версии на сервере
    /// </summary>
    CheckingFailed,
    /// <summary>
    /// Проверка версии закончена
    /// </summary>
    Checked,
    /// <summary>
    /// Обновление текущей версии
    /// </summary>
    Updating,
    /// <summary>
    /// Ошибка обновления текущей версии
    /// </summary>
    UpdatingFailed,
    /// <summary>
    /// Версия обновлена
    /// </summary>
    Updated,
    /// <summary>
    /// Надо обновить настройки
    /// </summary>
    AutoUpdated,
    /// <summary>
    /// Connection states repeat the last two members of SyncStateType but have different numbers in
    /// this enum.
    /// </summary>
    ConnectionFailed,
    ConnectionRestored
  }
}
