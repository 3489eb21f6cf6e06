/*
 * Carries a text parameter and optional removed items to resume handlers.
 */
namespace AlvaVio.Library
{
	public class ResumeEventArgs
	{
		public ResumeEventArgs(string param)
		{
			Parameter = param;
		}

		#region Свойства

		public string Parameter { get; set; }

		public object RemovedItems;
		#endregion
	}
}
