/*
 * Holds the string names of the two script commands, Run and Check.
 */
using System.Windows.Controls;
using System.Windows;

namespace AlvaVio.Framework.Script.UI.Common
{
    public static class ScriptCommands
    {
        public const string RunCommand = "Run";
        public const string CheckCommand = "Check";
    }
}
