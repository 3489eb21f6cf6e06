namespace AlvaVio.Framework.Tests.ServicesTest.SelbeLia.Scheme.UI
{
	/// <summary>
	///This is a test class for ItemsLineServiceTest and is intended
	///to contain all ItemsLineServiceTest Unit Tests
	///</summary>
	internal class ItemsLineServiceTest		
	{		
		/// <summary>
		/// Holds no tests, and the class is internal with no TestClass attribute, so the runner
		/// finds nothing here.
		/// </summary>
		public ItemsLineServiceTest()
		{			
		}
	}
}
