namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Logging
{
    /// <summary>
    /// Этот логгер является общим для всех mscent процессов, поэтому в сообщение должна быть включена информация о процессе
    /// </summary>
    public interface ICommonLogger
    {
        /// <summary>
        /// One log shared by all processes, so each line must name the process that wrote it.
        /// </summary>
        void Write(string line);
    }
}
