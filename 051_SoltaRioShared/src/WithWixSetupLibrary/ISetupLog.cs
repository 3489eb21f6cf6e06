/*
 * Logging abstraction that lets setup code write single text lines and exceptions.
 */
using System;

namespace SoltaRio.Shared.WithWixSetupLibrary {
  public interface ISetupLog {
    void WriteLine(string line);

    void WriteException(Exception e);
  }
}
