namespace STtoLua {
    /// <summary>
    /// Генератор уникальных имен для идентификаторов
    /// </summary>
    public static class Identifier {
        /// <summary>
        /// Разделитель для подстановки хэш-функции в формирумыv имя
        /// </summary>
        public const string IdentifierMark = "_";
        /// <summary>
        /// Хэш начинается с 100 (это минимальная длина хэша)
        /// </summary>
        private const int FirstExtendedHash = 100;

        /// <summary>
        /// Получить уникальное имя для идентикатора с хэшем hash
        /// </summary>
        /// <param name="hash"></param>
        /// <returns></returns>
        public static int GetExtendedHash(int hash) {
            // Hashes below 100 are shifted up by 100, so every result is at least 100; e.g. 7
            // becomes 107 and 250 stays 250. A negative hash below -100 still yields a negative
            // result.
            return hash >= FirstExtendedHash
                       ? hash
                       : FirstExtendedHash + hash;
        }
    }
}
