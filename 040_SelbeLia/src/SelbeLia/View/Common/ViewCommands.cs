/*
 * Holds the names of view commands as compile-time string constants.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.View.Common
{
    /// <summary>
    /// Because these are const, each value is copied into the code that uses it. Changing one means
    /// the callers must be rebuilt to see the new string.
    /// </summary>
    public class ViewCommands
    {
        public const string PreviewCommand = "Preview";
        public const string InsertVarControlCommand = "InsertVarControl";
        public const string InsertPenCommand = "InsertPen";
        public const string DeletePenCommand = "DeletePen";
        public const string InsertFrameCommand = "InsertFrame";
        public const string InsertOpenWindowControlCommand = "InsertOpenWindowControl";
        public const string InsertOpenNewWindowControlCommand = "InsertOpenNewWindowControl";
        public const string InsertCallPOUControlCommand = "InsertCallPOUControl";
        public const string ImportCommand = "Import";
        public const string MoveToStyleCommand = "MoveToStyle";
        public const string IncapsulateConnectionsCommand = "IncapsulateConnections";
    }
}
