/*
 * Defines a WCF contract with one operation that receives a ReturnCodeInfo notification.
 */
using System.ServiceModel;
using SoltaRio.Shared.Dtos.Common;

namespace SoltaRio.Shared.Interfaces
{
  [ServiceContract]
  public interface IWcfNotificationService  {
    [OperationContract]
    void NotifyMplcReturnCode(ReturnCodeInfo notification);
  }

}
