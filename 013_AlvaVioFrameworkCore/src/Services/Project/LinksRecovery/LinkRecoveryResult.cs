namespace AlvaVio.Framework.Core.Services.Project.LinksRecovery
{
    /// <summary>
    /// Outcome of recovering one link.
    /// </summary>
    public enum LinkRecoveryResult
    {
        SeeminglyRecovered,    // Ссылка показалась восстановленной
        NotPossible,    // Невозможно использовать
        Error
    }
}
