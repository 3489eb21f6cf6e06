/*
 * Two empty request types; TypedValueRequest derives from BaseRequest.
 */
namespace SelbeLia.Controllers.Adapters.Requests
{
    public class BaseRequest
    {
    }

    public class TypedValueRequest: BaseRequest
    {
    }
}
