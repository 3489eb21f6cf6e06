using System.ComponentModel;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Сервис перехода SFC: Ref - шаг, на который выполняется переход.
    /// </summary>
    [Browsable(false)]
    [DisplayName("Сервис перехода SFC")]
    [ServiceDefinition(typeof(RefServiceConfig))]
    public class JumpService : RefService
    {
    }
}
