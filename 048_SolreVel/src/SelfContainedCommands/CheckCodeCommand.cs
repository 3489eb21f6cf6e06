/*
 * Runs IWIN32.exe from the folder of the executing assembly with /checkcode, hidden and with its
 * standard output captured. The second output line is parsed as space-separated key=value counters
 * and turned into a JSON object. The third line is kept as it stands and must already be JSON.
 * Both values are combined into a two-element JSON array, which is shown in a JsonView dialog.
 * CanExecute only checks that the executable exists, and the public Execute discards every
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using Melnovio.MVVM;
using SolreVel.View;
using Newtonsoft.Json;

namespace SolreVel.SelfContainedCommands
{
  public class CheckCodeCommand : ICommand
  {
    private IDialogService _dialogService = new DialogService();
    public event EventHandler CanExecuteChanged = delegate { };

    public bool CanExecute(object parameter)
    {
      if (!File.Exists(
        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).TrimEnd('\\') + "\\IWIN32.exe"))
        return false;
      return true;
    }

    public void Execute(object parameter)
    {
      try
      {
        Execute();
      }
      catch (Exception)
      {
      }
    }

    private void Execute()
    {
      var iwin32ExeFilePath =
        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).TrimEnd('\\') + "\\IWIN32.exe";
      if (!File.Exists(iwin32ExeFilePath))
      {
        return;
      }

      var process = new Process();
      process.StartInfo.FileName = iwin32ExeFilePath;
      process.StartInfo.RedirectStandardOutput = true;
      process.StartInfo.UseShellExecute = false;
      process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
      process.StartInfo.CreateNoWindow = true;
      process.StartInfo.Arguments = "/checkcode";
      process.Start();
      // i counts the lines read, starting from zero, so the first output line is skipped.
      UInt32 i = 0;
      var lines = new List<string>();
      while (!process.StandardOutput.EndOfStream)
      {
        var currentLine = process.StandardOutput.ReadLine();
        // For example "a=3 b=5" becomes {"a":3,"b":5}. Tokens without exactly one '=' are skipped.
        // A repeated key or a non-integer value throws, and the public Execute swallows the
        // exception.
        if (i == 1)
        {
          var kvPairs = currentLine.Split(' ');
          var counters = new Dictionary<string, int>();
          foreach (var kvPair in kvPairs)
          {
            var kv = kvPair.Split('=');
            if (kv.Length == 2)
              counters.Add(kv[0], Convert.ToInt32(kv[1]));
          }

          var cs = JsonConvert.SerializeObject(counters);
          lines.Add(cs);
        }

        if (i == 2)
        {
          lines.Add(currentLine);
        }

        i++;
      }
      // The output is read to its end before waiting, so a tool that fills the pipe buffer cannot block.
      process.WaitForExit();

      // This needs at least three output lines, so that lines[0] and lines[1] exist.
      var jv = new JsonView(
        JsonConvert.SerializeObject(new[] {JsonConvert.DeserializeObject(lines[0]), JsonConvert.DeserializeObject(lines[1])}),
        "checkcode");
      _dialogService.ShowDialog<bool>(
        jv,
        (res, x) => { },
        false,
        new Uri("pack://application:,,,/Red.ico", UriKind.RelativeOrAbsolute));
    }
  }
}
