/*
 * String constants naming commands, in two groups: link-creation commands whose values all start
 * with the CreateIOLinkService prefix, and POU editing and navigation commands. Only the string
 * values matter to anything that matches on them, so changing a value changes the key callers
 * compare against even though the constant name stays the same.
 */
namespace SelbeLia.Scheme.Common
{
    /// <summary>
    /// Every value here is a dotted name under CreateIOLinkService, one for each link or converter
    /// operation.
    /// </summary>
    public class LinkCommands
    {
        public const string IOSetLink = "CreateIOLinkService.SetLink";
        public const string CreateInputAndSetLink = "CreateIOLinkService.CreateInputAndSetLink";
        public const string CreateOutputAndSetLink = "CreateIOLinkService.CreateOutputAndSetLink";
        public const string CreateInOutAndSetLink = "CreateIOLinkService.CreateInOutAndSetLink";
        public const string CreateLocalAndSetLink = "CreateIOLinkService.CreateLocalAndSetLink";
        public const string EditConverter = "CreateIOLinkService.EditConverter";
    }

    /// <summary>
    /// A mix of bare command names and dotted ones under CreateRefService, Connections and
    /// SelbeLia.Program; bare names have no prefix to keep them apart from other bare names.
    /// </summary>
    public class POUCommands
    {
        public const string CompileCommand = "Compile";
        public const string TreeToSTCommand = "TreeToST";
        public const string STToTreeCommand = "STToTree";
        public const string GotoLineCommand = "GotoLine";
        public const string GotoPosCommand = "GotoPos";
        public const string RefSetLink = "CreateRefService.SetLink";
        public const string ShowConnectionLineCommand = "Connections.ShowConnectionLine";
        public const string ShowConnectionRefCommand = "Connections.ShowConnectionRef";
        public const string AddAndOpenConditionCommand = "AddAndOpenCondition";
        public const string AddAndOpenActionCommand = "AddAndOpenAction";
        public const string AddConditionCommand = "AddCondition";
        public const string AddActionCommand = "AddAction";
        public const string EditConditionCommand = "EditCondition";
        public const string EditActionCommand = "EditAction";
        public const string ProgramImportCommand = "SelbeLia.Program.Import";
        
    }
}
