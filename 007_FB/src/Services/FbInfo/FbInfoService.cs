using System;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Services;

namespace FB.Services.FbInfo
{
    /// <summary>
    /// Сведения о классе ФБ: по CLSID класса (запрос) возвращает его конфигурацию
    /// (карту пинов, события, права) в виде XML.
    /// </summary>
    public class FbInfoService : IRequestProcessor
    {
        public string Process(IProjectHlp project, string request)
        {
            var config = FBsConfigCache.Instance.GetFBConfig(new Guid(request.Trim()));
            return XmlSerializerCache.SaveToString(config);
        }
    }
}
