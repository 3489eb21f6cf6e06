namespace SoltaRio.Managers
{
    /// <summary>
    /// A general contract for managers
    /// </summary>
    public interface IManager
    {
        /// <summary>
        /// Signals start
        /// </summary>
        void Start();

        /// <summary>
        /// Signals stop
        /// </summary>
        void Stop();

        /// <summary>
        /// Signals restart
        /// </summary>
        void Restart();

        /// <summary>
        /// Signals pause
        /// </summary>
        void Pause();

        /// <summary>
        /// Signals continue
        /// </summary>
        void Continue();
    }
}
