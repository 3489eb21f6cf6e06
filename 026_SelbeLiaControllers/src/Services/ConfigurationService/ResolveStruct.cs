/*
 * Holds a resolved value and its identifier, both untyped and publicly writable.
 */
namespace SelbeLia.Controllers.Services.ConfigurationService
{
	public class ResolveStruct
	{
		public object Result;
		public object ResultID;

		public ResolveStruct(object res, object id)
		{
			Result = res;
			ResultID = id;
		}
	}
}
