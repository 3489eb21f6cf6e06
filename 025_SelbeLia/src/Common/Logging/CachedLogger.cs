using System;
using System.Text;

namespace SelbeLia.Common.Logging
{
    /// <summary>
    /// Специальный класс для всё опять влияющего кэширования 
    /// значений конфигурации LogManager'а, для упорядочивания и ускорения логгирования в пределах одной активности.
    /// 
    /// * cached = признак того, что установки менеджера переносятся в кэш для текущего объекта
    /// </summary>
    public sealed class CachedLogger : IDisposable
    {
        /// <summary>
        /// Once set, CachedEnabled turns false and later Trace calls and a second Dispose do
        /// nothing.
        /// </summary>
        private bool _disposed;

        private LogCategories _category;
        private StringBuilder _message;
        private bool _writeEmpty;

        private bool _enabled;

        private string _operation;
        private string _source;

        #region Конструкторы

        /// <summary>
        /// Создать экземпляр кэширующего логгера.
        /// Категория лога берётся по умолчанию, из основного логгера.
        /// </summary>
        /// <param name="operation"> Операция, которую мы выполняем или протоколируем. </param>
        /// <param name="logger"> Основной логгер для текущей активности. </param>
        public CachedLogger(string operation, LoggerHlp logger)
            : this(operation, logger, true)
        {
        }

        /// <summary>
        /// Создать экземпляр кэширующего логгера.
        /// </summary>
        /// <param name="category"> Категория протоколируемого события. </param>
        /// <param name="operation"> Операция, которую мы выполняем или протоколируем. </param>
        /// <param name="logger"> Основной логгер для текущей активности. </param>
        public CachedLogger(LogCategories category, string operation, LoggerHlp logger)
            : this(category, operation, logger, true)
        {
        }

        /// <summary>
        /// Создать экземпляр кэширующего логгера.
        /// Категория лога берётся по умолчанию, из основного логгера. 
        /// Позволяет задать, будет ли что-то записано при удалении объекта, даже если ни одного сообщения записано не было.
        /// </summary>
        /// <param name="operation"> Операция, которую мы выполняем или протоколируем. </param>
        /// <param name="logger"> Основной логгер для текущей активности. </param>
        /// <param name="writeEmpty"> Признак того, что нужно записывать или нет пустой лог. </param>
        public CachedLogger(string operation, LoggerHlp logger, bool writeEmpty)
            : this(logger.Category, operation, logger, writeEmpty)
        {
        }

        /// <summary>
        /// Создать экземпляр кэширующего логгера.
        /// Позволяет задать, будет ли что-то записано при удалении объекта, даже если ни одного сообщения записано не было.
        /// </summary>
        /// <param name="category"> Категория протоколируемого события. </param>
        /// <param name="operation"> Операция, которую мы выполняем или протоколируем. </param>
        /// <param name="logger"> Основной логгер для текущей активности. </param>
        /// <param name="writeEmpty"> Признак того, что нужно записывать или нет пустой лог. </param>
        public CachedLogger(LogCategories category, string operation, LoggerHlp logger, bool writeEmpty)
            : this(category, operation, logger.Source, writeEmpty, category != logger.Category ? LogManager.IsEnabled(category) : logger.CachedEnabled)
        {
        }

        /// <summary>
        /// Создать экземпляр кэширующего логгера.
        /// Позволяет задать, будет ли что-то записано при удалении объекта, даже если ни одного сообщения записано не было.
        /// </summary>
        /// <param name="category"> Категория протоколируемого события. </param>
        /// <param name="operation"> Операция, которую мы выполняем или протоколируем. </param>
        /// <param name="source"> Источник протоколируемого события. </param>
        /// <param name="writeEmpty"> Признак того, что нужно записывать или нет пустой лог. </param>
        public CachedLogger(LogCategories category, string operation, string source, bool writeEmpty)
            : this(category, operation, source, writeEmpty, LogManager.IsEnabled(category))
        {
        }

        /// <summary>
        /// Создать экземпляр кэширующего логгера. 
        /// Позволяет задать, будет ли что-то записано при удалении объекта, даже если ни одного сообщения записано не было. 
        /// А также позволяет задать дополнительный, общий для всех активностей, ключ включения категории.
        /// </summary>
        /// <param name="category"> Категория протоколируемого события. </param>
        /// <param name="operation"> Операция, которую мы выполняем или протоколируем. </param>
        /// <param name="source"> Источник протоколируемого события. </param>
        /// <param name="writeEmpty"> Признак того, что нужно записывать или нет пустой лог. </param>
        /// <param name="enabled"> Признак того, что категория разрешена. Служит привлечению дополнительного ключа (например, глабального) к условию LogManager.IsEnabled(category).</param>
        public CachedLogger(LogCategories category, string operation, string source, bool writeEmpty, bool enabled)
        {
            _source = source;

            _enabled = enabled;

            _writeEmpty = writeEmpty;
            _category = category;

            _operation = operation;
            _message = new StringBuilder();
        }

        #endregion

        /// <summary>
        /// Закэшированная проверка, разрешена ли текущая категория.
        /// </summary>
        public bool CachedEnabled
        {
            get { return !_disposed && _enabled; }
        }

        /// <summary>
        /// Категория, закэшированная в объекте логгера.
        /// </summary>
        public LogCategories CachedCategory
        {
            get { return _category; }
        }

        /// <summary>
        /// Сообщение, которое будет записано в лог.
        /// </summary>
        /// <param name="message"> Сообщение, которое будет записано в лог. </param>
        public void Trace(string message)
        {
            // Each message goes on its own tab-indented line, so the whole block is written as one
            // entry under the operation.
            if (CachedEnabled)
                _message = _message.Append(Environment.NewLine + "\t" + message);
        }

        /// <summary>
        /// Сообщение, которое будет записано в лог.
        /// </summary>
        /// <param name="format"> Строка форматирования для сообщения, которое будет записано в лог. </param>
        /// <param name="args"> Параметры форматирования. </param>
        public void Trace(string format, params object[] args)
        {
            // Formatting happens even when logging is off, and a bad format string throws.
            Trace(string.Format(format, args));
        }

        /// <summary>
        /// Запись в общий лог всего, что было накоплено (не путать с LogManager.Flush()!).
        /// </summary>
        public void Dispose()
        {
            // All collected lines are written as a single LogManager.Write on dispose, so nothing
            // reaches the log until then.
            if (CachedEnabled) 
            {
                string message = _message.ToString();
                // Releasing the buffer after reading it; Trace cannot reach it later because
                // dispose turns CachedEnabled off.
                _message = null;

                // With writeEmpty false, an operation that traced nothing leaves no entry at all.
                if (!_writeEmpty && string.Equals(message, string.Empty))
                {
                    _disposed = true;
                    return;
                }

                LogManager.Write(_source, _operation, _category, message);
            }

            _disposed = true;
        }

    }
}
