namespace Controllers.RT.Debuging
{
    /// <summary>
    /// Members take values 0 to 3 in order, so reordering changes their numbers.
    /// </summary>
    public enum EDebugerCommand 
    { 
        Check, //!--- Проверить доступность команды дебага
        Run, //!--- Запустить выполнение
        RunTo, //!--- Выполнить до строки        
        Stop //!--- Остановить выполнение
    }
}
