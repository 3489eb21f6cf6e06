/*
 * Signs a file by running signtool.exe with a certificate picked by thumbprint plus timestamping,
 * prints the exit code to the console, and throws if the file is absent or signing fails.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace WixSetupLibrary.Sign
{
  public class SignBase
  {
    /// <summary>
    /// Thumbprint given to signtool's /sha1 option to choose the certificate in the "my" store.
    /// </summary>
    const string Sha1HashValue = "7a99cbd3750c7e8ee86b51ae0cc805581fb780b3";

    /// <summary>
    /// Подписание файла
    /// </summary>
    /// <param name="filename"></param>
    public static void SignFile(string filename)
    {
      FileSystemInfo fileInfo = new FileInfo(filename);

      if (!fileInfo.Exists)
        throw new Exception("No file " + fileInfo.FullName);

      var process = new Process()
      {
        StartInfo =
        {
          WorkingDirectory = @"C:\Program Files\Microsoft SDKs\Windows\v6.0A\Bin",
          FileName = "signtool.exe",
          Arguments = "sign /s my /sha1 " + Sha1HashValue +
                      " /t http://timestamp.verisign.com/scripts/timstamp.dll \"" + filename + "\"",
          CreateNoWindow = true
        }
      };

      process.Start();

      // Waits at most 300000 ms, five minutes, before the exit code is read.
      process.WaitForExit(300000);

      System.Console.WriteLine
      (string.Concat(new object[] {
         "Sign exit code = ",
         process.ExitCode,
         " for file ",
         fileInfo.Name,
         " "})
      );

      // Any nonzero signtool exit code is treated as failure.
      if (process.ExitCode != 0)
        throw new Exception("Ошибка подписания файла " + fileInfo.Name + " с кодом " + process.ExitCode);
    }
  }
}
