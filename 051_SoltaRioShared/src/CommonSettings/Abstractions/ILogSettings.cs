/*
 * Read-only contract for the log folder path, service name and application folder.
 */
namespace SoltaRio.Shared.CommonSettings.Abstractions
{
    public interface ILogSettings
    {
        string FolderRelativePath { get; }
        string ServiceName { get; }

        string AppFolderPath { get; }
    }
}
