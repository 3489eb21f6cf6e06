namespace SelbeLia.Common.Logging
{
    /// <summary>
    /// Per-source logger that writes each message to LogManager straight away, unlike CachedLogger.
    /// </summary>
    public sealed class LoggerHlp
    {
        string _source;
        LogCategories _category;


        //Изначальное состояние
        bool _isEnabledInConfig;

        #region Конструкторы
        public LoggerHlp(string source)
        {
            _source = source;
            // Without a category, the config check is treated as passed, so only
            // LogManager.GlobalEnable decides.
            _isEnabledInConfig = true;
        }

        public LoggerHlp(string source, LogCategories category)
        {
            _source = source;
            _category = category;
            _isEnabledInConfig = LogManager.IsEnabledInConfig(_category);
        }
        #endregion

        public string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public LogCategories Category
        {
            get { return _category; }
            set
            {
                _category = value;
                // The config flag is reread whenever the category changes, so it always matches
                // the current category.
                _isEnabledInConfig = LogManager.IsEnabledInConfig(_category);
            }
        }

        public bool Enabled
        {
            get
            { 
                return CachedEnabled;
            }
        }

        public bool CachedEnabled 
        {
            // The global switch is read on each call, but the config flag only when the category
            // is set.
            get { return _isEnabledInConfig && LogManager.GlobalEnable; }
        }

        /// <summary>
        /// Запись в буфер, ели данная категория включена.
        /// </summary>
        /// <param name="operation">Текущая операция</param>
        /// <param name="message">Запись в лог</param>
        public void TraceIfEnabled(string operation, string message)
        {
            if (CachedEnabled) Trace(operation, message);
        }

        /// <summary>
        /// Запись в буфер, очищая его, если в режиме записи по мере поступления
        /// </summary>
        /// <param name="operation">Текущая операция</param>
        /// <param name="message">Запись в лог</param>
        public void Trace(string operation, string message)
        {
            Trace(_category, operation, message);
        }

        /// <summary>
        /// Запись в буфер, очищая его, если в режиме записи по мере поступления
        /// </summary>
        /// <param name="category">Категория лога</param>
        /// <param name="operation">Текущая операция</param>
        /// <param name="message">Запись в лог</param>
        public void Trace(LogCategories category, string operation, string message)
        {
            // Writes regardless of CachedEnabled; only TraceIfEnabled checks it first.
            LogManager.Write(_source, operation, category, message);
        }

        /// <summary>
        /// Запись в буфер, очищая его, если в режиме записи по мере поступления
        /// </summary>
        /// <param name="operation">Текущая операция</param>
        /// <param name="format">Строка форматирования сообщения, которое будет записано в лог</param>
        /// <param name="args">Параметры форматирования</param>
        public void Trace(string operation, string format, params object[] args)
        {
            Trace(_category, operation, format, args);
        }

        /// <summary>
        /// Запись в буфер, очищая его, если в режиме записи по мере поступления
        /// </summary>
        /// <param name="category">Категория лога</param>
        /// <param name="operation">Текущая операция</param>
        /// <param name="format">Строка форматирования сообщения, которое будет записано в лог</param>
        /// <param name="args">Параметры форматирования</param>
        public void Trace(LogCategories category, string operation, string format, params object[] args)
        {
            // The message is formatted even when the category is off, so costly arguments are
            // still evaluated.
            string message = string.Format(format, args);
            LogManager.Write(_source, operation, category, message);
        }
    }
}
