using System;
using System.ComponentModel;
using System.Security.Cryptography;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project;

namespace AlvaVio.Framework.UI.Services.Visual.ItemAppearance
{
    /// <summary>
    /// Сервис проекта для отрисовки ресурсов: хеш содержимого ресурса (имена файлов ресурсов в сгенерированном HMI).
    /// </summary>
    [ServiceDefinition(typeof(ServiceBaseConfig))]
    [DisplayName("Сервис отрисовки")]
    public class RendererService : ProjectService
    {
        /// <summary>
        /// Хеш содержимого (MD5, шестнадцатеричная строка)
        /// </summary>
        public string CalculateHash(byte[] value)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(value ?? new byte[0])).Replace("-", "").ToLowerInvariant();
        }
    }
}
