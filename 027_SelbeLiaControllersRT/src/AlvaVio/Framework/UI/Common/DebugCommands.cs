/*
 * Two classes that only hold public string constants: DebugCommands names five value-debugging
 * commands and ProjectSessionCommands names eight project session commands, each constant's value
 * matching its name without the Command or Commmand suffix.
 */
using System.Windows;

namespace AlvaVio.Framework.UI.Common
{
  public class DebugCommands
  {
    public const string FixValuesCommand = "FixValues";
    public const string UnFixValuesCommand = "UnFixValues";
    public const string AddToWatchCommand = "AddToWatch";
    public const string SetTrueCommand = "SetTrue";
    public const string SetFalseCommand = "SetFalse";
  }

  /// <summary>
  /// Constant names end in Commmand with three m's, so any reference must use that exact spelling.
  /// </summary>
  public class ProjectSessionCommands
  {
    public const string CheckProjectConfigCommmand = "CheckProjectConfig";
    public const string ConnectProjectWithLoadCommmand = "ConnectProjectWithLoad";
    public const string ConnectProjectWithoutLoadCommmand = "ConnectProjectWithoutLoad";
    public const string ConnectProjectEmulateCommmand = "ConnectProjectEmulate";
    public const string DisconnectProjectCommmand = "DisconnectProject";
    public const string DownloadProjectConfigCommmand = "DownloadProjectConfig";
    public const string ExecuteTaskCycleCommmand = "ExecuteTaskCycle";
    public const string DiagnosticCommmand = "Diagnostic";
  }

}
