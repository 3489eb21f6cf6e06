using System.ComponentModel;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Сервис индикатора действия SFC: Ref - переменная-индикатор действия.
    /// </summary>
    [Browsable(false)]
    [DisplayName("Сервис индикатора действия SFC")]
    [ServiceDefinition(typeof(RefServiceConfig))]
    public class IndicatorService : RefService
    {
    }
}
