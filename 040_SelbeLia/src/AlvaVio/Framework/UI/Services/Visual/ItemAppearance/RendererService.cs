using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project;

namespace AlvaVio.Framework.UI.Services.Visual.ItemAppearance
{
    /// <summary>
    /// Сервис проекта для отрисовки ресурсов: хеш содержимого ресурса (имена файлов ресурсов в сгенерированном HMI),
    /// запоминаемый для содержимого до очистки кеша.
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
            value = value ?? new byte[0];
            lock (_lock)
            {
                string hash;
                if (_hashes.TryGetValue(value, out hash))
                    return hash;
                using (var md5 = MD5.Create())
                    hash = BitConverter.ToString(md5.ComputeHash(value)).Replace("-", "").ToLowerInvariant();
                _hashes.Add(value, hash);
                return hash;
            }
        }

        /// <summary>
        /// Очистка кеша отрисовки
        /// </summary>
        public void ClearCache()
        {
            lock (_lock)
                _hashes = new ConditionalWeakTable<byte[], string>();
        }

        private ConditionalWeakTable<byte[], string> _hashes = new ConditionalWeakTable<byte[], string>();
        private readonly object _lock = new object();
    }
}
