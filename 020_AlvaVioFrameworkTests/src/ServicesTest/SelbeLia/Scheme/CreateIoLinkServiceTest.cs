namespace AlvaVio.Framework.Tests.ServicesTest.SelbeLia.Scheme
{
	/// <summary>
	///This is a test class for CreateIOLinkServiceTest and is intended
	///to contain all CreateIOLinkServiceTest Unit Tests
	///</summary>
	internal class CreateIOLinkServiceTest		
	{
		/// <summary>
		/// Holds no tests, and the class is internal with no TestClass attribute, so the runner
		/// finds nothing here.
		/// </summary>
		public CreateIOLinkServiceTest()
		{			
		}		
	}
}
