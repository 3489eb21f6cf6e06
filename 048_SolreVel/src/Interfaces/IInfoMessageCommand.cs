namespace SolreVel.Interfaces
{
    /// <summary>
    /// Показывает сообщение в окне процессов
    /// </summary>
    public interface IInfoMessageCommand
    {
        void ShowMessage(string message);
    }
}
