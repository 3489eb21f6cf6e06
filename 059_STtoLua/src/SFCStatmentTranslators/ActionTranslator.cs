/*
 * Emits each SFC action as a Lua function stored on self, with the translated action statement as
 * its body, and emits calls to it. DeclareField writes straight into the shared file structure and
 * returns empty text. Invoke returns the call text for the caller to place.
 */
using TranslatorST.Auxiliary;
using static TranslatorST.Settings;
using TranslatorST.SFC;
using TranslatorST.Statement;

namespace STtoLua.SFCStatmentTranslators
{
	public class ActionTranslator : ISFCStatementTranslator
	{
		//Префикс для действия
		//Свойства
		public static string ActionPrefix => "A";

		private Action Action { get; }

		public ActionTranslator(Action action)
		{
			this.Action = action;
		}

		#region Свойства

		//Методы
		public string DeclareField()
		{
			FileStructure.Append(ActionName + "= function () ");
			// The statement translator appends its own output, so it must run between the header
			// and the closing end.
			this.Action.Statement.StatementTranslator.Translate();
			FileStructure.Append(" end ");
			return string.Empty;
		}

		public string InitField()
		{
			return string.Empty;
		}

		/// <summary>
		/// The name is the action name passed through Transliter.Translite, prefixed with "self."
		/// and ActionPrefix.
		/// </summary>
		protected string ActionName => "self." + ActionTranslator.ActionPrefix + Transliter.Translite(this.Action.Name);

		public string Invoke()
		{
			return ActionName + "(); ";
		}

		protected FileStructure FileStructure => LuaSettings.GetTranslationSettings.CurrentCodeGenerator.FileStructure;
		#endregion
	}
}
