/*
 * An MSTest class whose test methods have empty bodies, plus a helper that runs each given action
 * inside its own try block.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using AlvaVio.Framework.TestBase;
using System.Windows;

namespace AlvaVio.Framework.Tests.WcfDataTransferTests
{
  [TestClass]
  public class WcfCopyPasteTests
  {
    private const string TestingHostId = "TestingHostId";
    static public string ClipboardTextBefore;

    /// <summary>
    /// Runs the actions in the order given, so one action's exception does not stop the remaining
    /// actions.
    /// </summary>
    private void ExpectedException(params Action[] actions)
    {
      foreach (var action in actions)
      {
        try
        {
          action();
          Assert.Fail();
        }
        catch
        {

        }
      }


    }

    [TestMethod]
    public void WcfCopyPasteTest()
    {

    }

    public void CtrlC_Message_should_be_good()
    {
    }
  }
}
