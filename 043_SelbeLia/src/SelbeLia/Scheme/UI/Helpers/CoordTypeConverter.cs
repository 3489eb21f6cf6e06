using SelbeLia.Resources.Localization;
using SelbeLia.View.Types;

namespace SelbeLia.Scheme.UI.Helpers
{
    /// <summary>
    /// Конвертер типа координат (абсолютные, относительные) в локализованные имена и обратно
    /// </summary>
    public class CoordTypeConverter : SelbeLiaLocalizedResourcesEnumConverter<CoordTypes>
    {
    }
}
