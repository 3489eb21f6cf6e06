/*
 * Writes one scan of an SFC network into the shared file structure in four passes. First every
 * step is invoked, then every transition. Next Deactivating is called on every step, and finally
 * Activating on every step.
 */
using TranslatorST.Auxiliary;
using static TranslatorST.Settings;
using TranslatorST.SFC;
using TranslatorST.Statement;

namespace STtoLua.SFCStatmentTranslators
{
	public class SFCNetworkTranslator : IStatementTranslator
	{
		private SFCNetwork SFCNetwork { get; }

		public SFCNetworkTranslator(SFCNetwork sfcNetwork)
		{
			this.SFCNetwork = sfcNetwork;
		}

		#region Свойства

		protected FileStructure FileStructure => LuaSettings.GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion

		#region IStatementTranslator

		public string Translate()
		{
			foreach (var step in this.SFCNetwork.Steps.Values)
			{
				FileStructure.Append(step.SFCStatementTranslator.Invoke());
			}

			foreach (var transition in this.SFCNetwork.Transitions)
				FileStructure.Append(transition.SFCStatementTranslator.Invoke());
			// Deactivating and Activating run only after every transition has been invoked. Every
			// deactivation is emitted before any activation.
			foreach (var step in this.SFCNetwork.Steps.Values)
			{
				FileStructure.Append(StepTranslator.TranslateName(step) + ":Deactivating(); ");
			}
			foreach (var step in this.SFCNetwork.Steps.Values)
			{
				FileStructure.Append(StepTranslator.TranslateName(step) + ":Activating(); ");
			}
			return string.Empty;
		}

		#endregion
	}
}
