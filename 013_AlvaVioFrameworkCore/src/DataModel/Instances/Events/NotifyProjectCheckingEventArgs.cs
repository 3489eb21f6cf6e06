/*
 * Carries a project check's correct-errors flag and its error list; the list is kept by reference,
 * so handlers that add to it change the caller's list.
 */
using System;
using System.Collections.Generic;

namespace AlvaVio.Framework.Core.DataModel.Instances.Events
{
  public class NotifyProjectCheckingEventArgs : EventArgs
  {
    private readonly bool _correctErrors;
    private readonly List<string> _errors;

    public NotifyProjectCheckingEventArgs(bool correctErrors, List<string> errors)
    {
      _correctErrors = correctErrors;
      _errors = errors;
    }

    public bool CorrectErrors
    {
      get { return _correctErrors; }
    }

    public List<string> Errors
    {
      get { return _errors; }
    }
  }
}
